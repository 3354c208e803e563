/*
 * Builds one ranking row from a parsed JSON dictionary: name, score, rank, level, a leader card,
 * and the stat levels and attack style held in a BaseMigy. A null dictionary leaves every default
 * in place, and each key is applied only when it is present and non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseRankData
{
	public string nickName = string.Empty;
	public int score = 0;
	public int rank = 0;
	public int level = 0;
	/// <summary>
	/// Stays null when no leader_cd is sent; RankData passes it on to UserCard as is.
	/// </summary>
	public BaseCard LeaderCard;
	private string leader_cd;
	public BaseMigy Migy = new BaseMigy();

	public BaseRankData(Dictionary<string, object> dict)
	{
		if (dict == null)
			return;

		if (dict.ContainsKey("leader_cd") && dict["leader_cd"] != null)
        {
			leader_cd = (string)dict["leader_cd"];
			LeaderCard = new BaseCard(leader_cd);
		}
		
		if (dict.ContainsKey("best_score") && dict["best_score"] != null)
        {
			score = int.Parse((string)dict["best_score"]);
		}
		if (dict.ContainsKey("nickname") && dict["nickname"] != null)
        {
			nickName = (string)dict["nickname"];
		}
		if (dict.ContainsKey("ranking") && dict["ranking"] != null)
        {
			// This is the 1-based rank that BaseRank sorts by and that RankingInitializer turns
			// into a display slot by subtracting one.
			rank = int.Parse((string)dict["ranking"]);
		}
		if (dict.ContainsKey("level") && dict["level"] != null)
        {
			level = int.Parse((string)dict["level"]);
		}

		if (dict.ContainsKey("str_lv") && dict["str_lv"] != null)
        {
			Migy.str_lv = int.Parse((string)dict["str_lv"]);
		}
		if (dict.ContainsKey("vit_lv") && dict["vit_lv"] != null)
        {
			Migy.vit_lv = int.Parse((string)dict["vit_lv"]);
		}
		if (dict.ContainsKey("agi_lv") && dict["agi_lv"] != null)
        {
			Migy.agi_lv = int.Parse((string)dict["agi_lv"]);
		}
		if (dict.ContainsKey("dex_lv") && dict["dex_lv"] != null)
        {
			Migy.dex_lv = int.Parse((string)dict["dex_lv"]);
		}
		if (dict.ContainsKey("int_lv") && dict["int_lv"] != null)
        {
			Migy._int_lv = int.Parse((string)dict["int_lv"]);
		}
		if (dict.ContainsKey("luk_lv") && dict["luk_lv"] != null)
        {
			Migy.luk_lv = int.Parse((string)dict["luk_lv"]);
		}
		if (dict.ContainsKey("atk_type") && dict["atk_type"] != null)
        {
			// The numeric string is cast straight to the enum, so its value must match the
			// underlying numbering of AttackController.AttackStyle.
			Migy.AttackStyle = (AttackController.AttackStyle)(int.Parse((string)dict["atk_type"]));
		}
	}
}
