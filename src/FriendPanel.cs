using UnityEngine;

/// <summary>
/// One friend or helper in the Friend scene's list (shown by the FriendData beside it), with the
/// button that takes them along.
/// </summary>
public class FriendPanel : MonoBehaviour
{
	public UISprite SelectButton;

	BaseFriend friend;

	public BaseFriend Friend
	{
		set
		{
			friend = value;
			GetComponent<FriendData>().Friend = value;
		}
	}

	/// <summary>
	/// The select button: the run goes with this friend as its helper, on to the battle cards.
	/// </summary>
	void SelectButtonClick()
	{
		KjSoundMaster.Decide();
		KjUser.Friend = friend;
		ScreenTransition.LoadLevel("GamePrev");
	}
}
