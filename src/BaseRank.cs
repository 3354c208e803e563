/*
 * Parses a weekly ranking response into the player's own best stats plus a list of ranked entries
 * sorted by rank ascending. Each stat is read only when its key is present and non-null, so
 * missing fields stay at zero.
 */
using System;
using Prime31;
using System.Collections.Generic;

public class BaseRank
{
	public int weeklyScore;
	public int deleteEnemy;
	public int bestCombo;
	public int bestDistance;
	public int cardNum;
	public List<BaseRankData> list = new List<BaseRankData>();

	public static BaseRank JsonToObject(string json)
	{
		BaseRank rank = new BaseRank();
		Dictionary<string, object> dict = json.dictionaryFromJson();
		if (dict.ContainsKey("entry"))
		{
			Dictionary<string, object> entryDict = dict["entry"] as Dictionary<string, object>;

			if (entryDict.ContainsKey("best_score") && entryDict["best_score"] != null)
			{
				// The values must arrive as JSON strings: a numeric value fails the string cast,
				// and a non-numeric string makes int.Parse throw.
				rank.weeklyScore = int.Parse((string)entryDict["best_score"]);
			}
			if (entryDict.ContainsKey("best_kills") && entryDict["best_kills"] != null)
			{
				rank.deleteEnemy = int.Parse((string)entryDict["best_kills"]);
			}
			if (entryDict.ContainsKey("best_combos") && entryDict["best_combos"] != null)
			{
				rank.bestCombo = int.Parse((string)entryDict["best_combos"]);
			}
			if (entryDict.ContainsKey("best_distance") && entryDict["best_distance"] != null)
			{
				rank.bestDistance = int.Parse((string)entryDict["best_distance"]);
			}
			if (entryDict.ContainsKey("best_card_num") && entryDict["best_card_num"] != null)
			{
				rank.cardNum = int.Parse((string)entryDict["best_card_num"]);
			}
			if (entryDict.ContainsKey("ranking") && entryDict["ranking"] != null)
			{
				List<object> rankList = entryDict["ranking"] as List<object>;

				if (rankList != null){
					foreach (var raw in rankList)
					{
						Dictionary<string, object> rankInfo = raw as Dictionary<string, object>;
						BaseRankData data = new BaseRankData(rankInfo);
						rank.list.Add(data);
					} 

					// The subtraction comparer sorts ascending by rank, so entries arriving as
					// ranks 3, 1, 2 end up as 1, 2, 3.
					rank.list.Sort((f1, f2) => { return f1.rank - f2.rank; });
				}else{
					UnityEngine.Debug.Log("rankList is null");
					// A ranking value that is not a list still returns the parsed stats, with an
					// empty list.
					return rank;
				}
			}
		}

		return rank;
	}
}
