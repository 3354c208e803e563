using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card: its master data from KjUser.Cards (keyed by card_id, "cr_...") and, for an owned card,
/// what the server keeps of the player's copy (card_uniq_id, lv, protected, new).
/// </summary>
public class BaseCard
{
	// The atlas the card images are in, and its texture.
	const string CardAtlasPath = "Atlases/Card/CardAtlas";
	const string CardTexturePath = "Atlases/Card/CardAtlasTexture";

	public string card_id;
	public string name_jp;
	public string desc_jp;
	public string shortDesc;
	// The card's sprite in the card atlas.
	public string image;
	// The card it evolves into, or empty.
	public string evo = string.Empty;
	public int rare;
	public CardType cd_type;

	public int card_uniq_id;
	public int lv = 1;
	public bool isprotected;
	public bool newcard;
	// First time the player has this card (a draw result).
	public bool firstget;
	// Chosen in a card list.
	public bool isselected;
	// A battle card's skill: its targets (BattleCardManager.CardTarget) with their rates in
	// percent, the attack style it is for, and its effect and recast times in seconds.
	public Dictionary<int, int> TargetRates = new Dictionary<int, int>();
	public int atk_type;
	public float effect_time;
	public float recast_time;

	public BaseCard(string cardId)
	{
		card_id = cardId;
		Dictionary<string, string> master;
		if (cardId == null || KjUser.Cards == null || !KjUser.Cards.TryGetValue(cardId, out master))
		{
			return;
		}
		name_jp = Value(master, "name_jp");
		desc_jp = Value(master, "desc_jp");
		shortDesc = Value(master, "shortDesc");
		image = Value(master, "image");
		evo = Value(master, "evo") ?? string.Empty;
		int.TryParse(Value(master, "rare"), out rare);
		int type;
		int.TryParse(Value(master, "cd_type"), out type);
		cd_type = (CardType)type;
		foreach (string pair in (Value(master, "targets") ?? string.Empty).Split(','))
		{
			string[] parts = pair.Split(':');
			int target;
			int rate;
			if (parts.Length == 2 && int.TryParse(parts[0], out target) && int.TryParse(parts[1], out rate))
			{
				TargetRates[target] = rate;
			}
		}
		int.TryParse(Value(master, "atk_type"), out atk_type);
		float.TryParse(Value(master, "effect_time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out effect_time);
		float.TryParse(Value(master, "recast_time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out recast_time);
	}

	public UIAtlas Atlas
	{
		get { return AssetLoader.GetAtlas(CardAtlasPath, CardTexturePath); }
	}

	/// <summary>
	/// An owned card as the server sends it; null for no card.
	/// </summary>
	public static BaseCard DictToObject(Dictionary<string, object> dict)
	{
		if (dict == null)
		{
			return null;
		}
		BaseCard card = new BaseCard(JsonHelper.GetString(dict, "card_id"));
		card.card_uniq_id = JsonHelper.GetInt(dict, "card_uniq_id");
		if (dict.ContainsKey("lv"))
		{
			card.lv = JsonHelper.GetInt(dict, "lv");
		}
		card.isprotected = JsonHelper.GetBool(dict, "protected");
		card.newcard = JsonHelper.GetBool(dict, "new");
		card.firstget = JsonHelper.GetBool(dict, "firstget");
		return card;
	}

	public static List<BaseCard> ParseList(List<object> list)
	{
		List<BaseCard> cards = new List<BaseCard>();
		if (list != null)
		{
			foreach (object item in list)
			{
				BaseCard card = DictToObject(item as Dictionary<string, object>);
				if (card != null)
				{
					cards.Add(card);
				}
			}
		}
		return cards;
	}

	/// <summary>
	/// The view's name, as the language file has it under the view's own name.
	/// </summary>
	public static string GetViewTypeName(CardViewType vtype)
	{
		return Localization.instance.Get(vtype.ToString());
	}

	static string Value(Dictionary<string, string> master, string key)
	{
		string value;
		return master.TryGetValue(key, out value) ? value : null;
	}
}
