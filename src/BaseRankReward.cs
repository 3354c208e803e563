/*
 * Parses the weekly reward response into the week's start and end dates and one BaseRewardData per
 * reward tier. When result is false, the object comes back with default dates and an empty list.
 */
using System;
using System.Collections.Generic;
using Prime31;

public class BaseRankReward
{
	public DateTime start_dt;
	public DateTime end_dt;
	public List<BaseRewardData> list = new List<BaseRewardData>();
	
	public static BaseRankReward JsonToObject(string json)
	{
		BaseRankReward rank = new BaseRankReward();
		Dictionary<string, object> dict = json.dictionaryFromJson();

		if ((bool)dict["result"])
		{
			Dictionary<string, object> entryDict = dict["entry"] as Dictionary<string, object>;
			List<object> RewardList = entryDict["rewards"] as List<object>;
		    
			// Convert.ToDateTime parses the string using the current culture's date format rules.
			rank.start_dt = Convert.ToDateTime(entryDict["week_start_dt"].ToString());
			rank.end_dt = Convert.ToDateTime(entryDict["week_end_dt"].ToString());

			foreach (var raw in RewardList)
			{
				Dictionary<string, object> rewardInfo = raw as Dictionary<string, object>; 
				BaseRewardData data = new BaseRewardData(rewardInfo);
				rank.list.Add(data);
			}
		}
		
		return rank;
	}
}
