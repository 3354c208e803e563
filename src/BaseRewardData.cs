/*
 * Turns one reward tier from JSON into its rank bounds, kept as strings, and the RewardItem
 * entries given for that range. Each RewardItem also keeps its item id and count as strings, which
 * stay empty when a key is absent or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseRewardData /* rewards */
{
	public string rankStart = string.Empty;
	public string rankEnd = string.Empty;
	public List<RewardItem> ItemsList = new List<RewardItem>();

	public BaseRewardData(Dictionary<string, object> dict)
	{
		if (dict == null)
			return;

		// The items key is required: it is indexed directly and its list is iterated with no
		// check, so every tier must carry an items array.
		List<object> rankItemsList = dict["items"] as List<object>;

		if (dict.ContainsKey("rank_start") && dict["rank_start"] != null)
        {
			rankStart = dict["rank_start"].ToString();
		}
		if (dict.ContainsKey("rank_end") && dict["rank_end"] != null)
        {
			rankEnd = dict["rank_end"].ToString();
		}
		
		foreach (var raw in rankItemsList)
		{
			Dictionary<string, object> rewardInfo = raw as Dictionary<string, object>;
			RewardItem itemData = new RewardItem(rewardInfo);
			ItemsList.Add(itemData);
		}
	}
}

public class RewardItem
{
	public string itemID = string.Empty;
	public string itemCount = string.Empty;

	public RewardItem(Dictionary<string, object> dict)
	{
		if (dict == null)
			return;

		if (dict.ContainsKey("item_id") && dict["item_id"] != null)
        {
			itemID = dict["item_id"].ToString();
		}
		if (dict.ContainsKey("count") && dict["count"] != null)
        {
			itemCount = dict["count"].ToString();
		}
	}
}
