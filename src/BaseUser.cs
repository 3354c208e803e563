using System.Collections.Generic;
using Prime31;

/// <summary>
/// The player's own state as the game server sends it (game/load.php and the save replies).
/// </summary>
public class BaseUser
{
	public string Name;
	public int plv;
	public int pexp;
	public int sta;
	public int max_sta;
	public int money;
	public int submoney;
	public int submoney2;
	public int max_cards;
	public int max_friends;
	public int tutorial;
	public int message_count;
	public int friend_invitaions;
	public int slot_count;
	public int best_score_weekly;
	public int best_kills;
	public int best_distance;
	public int best_combos;
	public int best_card_num;
	public BaseCard LeaderCard;
	public BaseMigy Migy;

	/// <summary>
	/// Reads the user from the reply's "entry" object, or from the top level when there is none.
	/// Fields the reply does not carry stay zero. Null when the reply is not JSON or says false.
	/// </summary>
	public static BaseUser JsonToObject(string json)
	{
		Dictionary<string, object> dict = json.dictionaryFromJson();
		if (dict == null || dict.ContainsKey("result") && !JsonHelper.GetBool(dict, "result"))
		{
			return null;
		}
		if (dict.ContainsKey("entry") && dict["entry"] is Dictionary<string, object>)
		{
			dict = dict["entry"] as Dictionary<string, object>;
		}

		BaseUser user = new BaseUser();
		user.Name = JsonHelper.GetString(dict, "name") ?? JsonHelper.GetString(dict, "nickname");
		user.plv = JsonHelper.GetInt(dict, "plv");
		user.pexp = JsonHelper.GetInt(dict, "pexp");
		user.sta = JsonHelper.GetInt(dict, "sta");
		user.max_sta = JsonHelper.GetInt(dict, "max_sta");
		user.money = JsonHelper.GetInt(dict, "money");
		user.submoney = JsonHelper.GetInt(dict, "submoney");
		user.submoney2 = JsonHelper.GetInt(dict, "submoney2");
		user.max_cards = JsonHelper.GetInt(dict, "max_cards");
		user.max_friends = JsonHelper.GetInt(dict, "max_friends");
		user.tutorial = JsonHelper.GetInt(dict, "tutorial");
		user.message_count = JsonHelper.GetInt(dict, "message_count");
		user.friend_invitaions = JsonHelper.GetInt(dict, "friend_invitaions");
		user.slot_count = JsonHelper.GetInt(dict, "slot_count");
		user.best_score_weekly = JsonHelper.GetInt(dict, "best_score_weekly");
		user.best_kills = JsonHelper.GetInt(dict, "best_kills");
		user.best_distance = JsonHelper.GetInt(dict, "best_distance");
		user.best_combos = JsonHelper.GetInt(dict, "best_combos");
		user.best_card_num = JsonHelper.GetInt(dict, "best_card_num");
		user.LeaderCard = BaseCard.DictToObject(JsonHelper.GetDict(dict, "leader_card"));
		user.Migy = BaseMigy.DictToObject(JsonHelper.GetDict(dict, "migy"));
		return user;
	}
}
