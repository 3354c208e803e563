using UnityEngine;

/// <summary>
/// The card detail popup: the card drawn large with its name, level and texts. It scales in when
/// shown; the close button hides it.
/// </summary>
public class CardDetail : MonoBehaviour
{
	public UserCard CardView;
	public UITweener Tweener;
	public CardDetailDialog CardDetailDialog;

	public BaseCard Card
	{
		get { return CardView.Card; }
		set { CardView.Card = value; }
	}

	// NGUI handler.
	void CloseButtonClick()
	{
		KjSoundMaster.CloseMenu();
		gameObject.SetActive(false);
	}
}
