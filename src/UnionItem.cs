using UnityEngine;

/// <summary>
/// Shows a reward that is a card or an item: its image and name. Null clears it.
/// </summary>
public class UnionItem : MonoBehaviour
{
	public UISprite Image;
	public UILabel NameLabel;
	// The atlas of the item images; cards bring their own.
	public UIAtlas ItemAtlas;

	BaseUnionItem item;

	public BaseUnionItem Item
	{
		get { return item; }
		set
		{
			item = value;
			if (item == null || item.UnionItemType == UnionItemType.None)
			{
				Image.gameObject.SetActive(false);
				NameLabel.text = string.Empty;
				return;
			}
			Image.gameObject.SetActive(true);
			if (item.UnionItemType == UnionItemType.Card)
			{
				Image.atlas = item.Card.Atlas;
				Image.spriteName = item.Card.image;
				NameLabel.text = item.Card.name_jp;
			}
			else
			{
				Image.atlas = ItemAtlas;
				Image.spriteName = item.Item.image;
				NameLabel.text = item.Item.title;
			}
		}
	}
}
