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

	/// <summary>
	/// Reads the user from the reply's "entry" object, or from the top level when there is none.
	/// Fields the reply does not carry stay zero.
	/// </summary>
	public static BaseUser JsonToObject(string json)
	{
		Dictionary<string, object> dict = json.dictionaryFromJson();
		if (dict.ContainsKey("entry") && dict["entry"] is Dictionary<string, object>)
		{
			dict = dict["entry"] as Dictionary<string, object>;
		}

		BaseUser user = new BaseUser();
		user.Name = GetString(dict, "name") ?? GetString(dict, "nickname");
		user.plv = GetInt(dict, "plv");
		user.pexp = GetInt(dict, "pexp");
		user.sta = GetInt(dict, "sta");
		user.max_sta = GetInt(dict, "max_sta");
		user.money = GetInt(dict, "money");
		user.submoney = GetInt(dict, "submoney");
		user.submoney2 = GetInt(dict, "submoney2");
		user.max_cards = GetInt(dict, "max_cards");
		user.max_friends = GetInt(dict, "max_friends");
		user.tutorial = GetInt(dict, "tutorial");
		user.message_count = GetInt(dict, "message_count");
		user.friend_invitaions = GetInt(dict, "friend_invitaions");
		user.slot_count = GetInt(dict, "slot_count");
		user.best_score_weekly = GetInt(dict, "best_score_weekly");
		user.best_kills = GetInt(dict, "best_kills");
		user.best_distance = GetInt(dict, "best_distance");
		user.best_combos = GetInt(dict, "best_combos");
		user.best_card_num = GetInt(dict, "best_card_num");
		return user;
	}

	private static string GetString(Dictionary<string, object> dict, string key)
	{
		return dict.ContainsKey(key) && dict[key] != null ? dict[key].ToString() : null;
	}

	private static int GetInt(Dictionary<string, object> dict, string key)
	{
		int value = 0;
		string text = GetString(dict, key);
		if (text != null)
		{
			double number;
			if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
			{
				value = (int)number;
			}
		}
		return value;
	}
}
