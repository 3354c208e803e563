using System.Collections.Generic;

/// <summary>
/// One login bonus: a count of an item or card. Its text is the gift's name and count.
/// </summary>
public class BaseBonus
{
	public int count;
	public bool IsToday;
	public bool Checked;

	BaseUnionItem gift;

	public string SpriteName
	{
		get { return gift.UnionItemType == UnionItemType.Card ? gift.Card.image : gift.Item != null ? gift.Item.image : null; }
	}

	public static BaseBonus DictToObject(Dictionary<string, object> dict)
	{
		BaseBonus bonus = new BaseBonus();
		bonus.gift = new BaseUnionItem(JsonHelper.GetString(dict, "item_id") ?? string.Empty);
		bonus.count = JsonHelper.GetInt(dict, "count");
		return bonus;
	}

	public override string ToString()
	{
		return gift.GetCountText(count);
	}
}
