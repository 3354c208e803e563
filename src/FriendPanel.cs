using UnityEngine;

/// <summary>
/// One friend or helper in the Friend scene's list, with the button that takes them along.
/// </summary>
public class FriendPanel : MonoBehaviour
{
	public UISprite SelectButton;
}
