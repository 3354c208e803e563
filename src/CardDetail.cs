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

	/// <summary>
	/// The card's sprites: its image, its attribute background (the large one when big) and its
	/// rarity pin, as the card tile names them.
	/// </summary>
	public static void GetCardSpritenames(BaseCard card, bool big, out string iconSprite, out string bgSprite, out string rarityPin)
	{
		iconSprite = card.image;
		bgSprite = ((UserCard.AttrSpriteNames)card.cd_type).ToString() + (big ? "_2" : string.Empty);
		rarityPin = ((UserCard.RareSpriteNames)card.rare).ToString();
	}

	// NGUI handler.
	void CloseButtonClick()
	{
		KjSoundMaster.CloseMenu();
		gameObject.SetActive(false);
	}
}
