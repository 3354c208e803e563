using System.Collections.Generic;

/// <summary>
/// A kind of treasure box the player holds (tcard/getUserTCards.php): its rarity, which the slot is
/// started with, the shards it costs to start a slot, and how many the player has.
/// </summary>
public class BaseTCard
{
	// The box kinds in the reply's order, by rarity (the slots' pictures a, b and c).
	public enum TCardType
	{
		A,
		B,
		C,
	}

	public int Rare;
	public int Cost;
	public int Count;

	/// <summary>
	/// The boxes of the reply's entry list; none when the reply failed.
	/// </summary>
	public static List<BaseTCard> JsonToList(string json)
	{
		List<BaseTCard> cards = new List<BaseTCard>();
		foreach (Dictionary<string, object> dict in JsonHelper.GetEntryList(json))
		{
			BaseTCard card = new BaseTCard();
			card.Rare = JsonHelper.GetInt(dict, "rare");
			card.Cost = JsonHelper.GetInt(dict, "cost");
			card.Count = JsonHelper.GetInt(dict, "count");
			cards.Add(card);
		}
		return cards;
	}
}
