using UnityEngine;

/// <summary>
/// One battle card of GamePrev, with the button that keeps it through a shuffle.
/// </summary>
public class ShuffleCard : MonoBehaviour
{
	public KeepButton KeepButton;
	public UserCard UserCard;

	// The card shown; null shows an empty place.
	public BaseCard Card
	{
		get { return UserCard.Card; }
		set { UserCard.Card = value; }
	}
}
