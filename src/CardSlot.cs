/*
 * Holds one slot's state, built from a map of string keys to string values.
 */
using System.Collections.Generic;

public class CardSlot
{
	public class Slot
	{
		public int slotID;
		public int slotStatus;

		public int cost;	//開放にかかるお金
		public int remain;	//タイマーの残り日数
		public string now;	//サーバの時間
		public string startTime;	//開始した時間
		public string endTime;		//終了(ガチャ取得)出来る時間
		public int skipCost;		//SkipSlotにかかるお金
		public int rare;//スロット開始したレアリティ

		public Slot()
		{ }

		public Slot(Dictionary<string, string> attribute)
		{
			// slot_id is required, so a missing key or non-numeric text throws. Other keys are
			// optional and default to -99 for status, 0 for numbers and an empty string for times.
			// A key that is present but non-numeric also throws.
			slotID = int.Parse(attribute["slot_id"]);
			slotStatus = attribute.ContainsKey("status") ? int.Parse(attribute["status"]) : -99;

			cost = attribute.ContainsKey("cost") ? int.Parse(attribute["cost"]) : 0;
			remain = attribute.ContainsKey("remain") ? int.Parse(attribute["remain"]) : 0;

			now = attribute.ContainsKey("now") ? attribute["now"] : string.Empty;
			startTime = attribute.ContainsKey("start_time") ? attribute["start_time"] : string.Empty;
			endTime = attribute.ContainsKey("end_time") ? attribute["end_time"] : string.Empty;

			skipCost = attribute.ContainsKey("skip_cost") ? int.Parse(attribute["skip_cost"]) : 0;

			rare = attribute.ContainsKey("rare") ? int.Parse(attribute["rare"]) : 0;
		}
	}
}
