using UnityEngine;

/// <summary>
/// One battle card of GamePrev, with the button that keeps it through a shuffle.
/// </summary>
public class ShuffleCard : MonoBehaviour
{
	public KeepButton KeepButton;
}
