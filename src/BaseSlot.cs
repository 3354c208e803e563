using System.Collections.Generic;

/// <summary>
/// A treasure-box slot (tcard/checkSlots.php): its CARD_STATUS, the crystals that buy it, the
/// seconds left on its box, the crystals that skip them, and the rarity of the box in it.
/// </summary>
public class BaseSlot
{
	public int slot_id;
	public int status;
	public int cost;
	public float remain;
	public int skip_cost;
	public int rare;

	/// <summary>
	/// The slots of the reply's entry list; none when the reply failed.
	/// </summary>
	public static List<BaseSlot> JsonToList(string json)
	{
		List<BaseSlot> slots = new List<BaseSlot>();
		foreach (Dictionary<string, object> dict in JsonHelper.GetEntryList(json))
		{
			BaseSlot slot = new BaseSlot();
			slot.slot_id = JsonHelper.GetInt(dict, "slot_id");
			slot.status = JsonHelper.GetInt(dict, "status");
			slot.cost = JsonHelper.GetInt(dict, "cost");
			slot.remain = JsonHelper.GetFloat(dict, "remain");
			slot.skip_cost = JsonHelper.GetInt(dict, "skip_cost");
			slot.rare = JsonHelper.GetInt(dict, "rare");
			slots.Add(slot);
		}
		return slots;
	}
}
