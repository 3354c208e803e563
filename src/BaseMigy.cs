using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's Migi: its attack type and the levels of its six abilities, as the server sends
/// them under "migy".
/// </summary>
public class BaseMigy
{
	public int str_lv;
	public int vit_lv;
	public int agi_lv;
	public int dex_lv;
	public int _int_lv;
	public int luk_lv;

	// The attack type's number (0 near, 1 ranged, 2 separated).
	int atk_type;

	public AttackController.AttackStyle AttackStyle
	{
		get { return (AttackController.AttackStyle)atk_type; }
		set { atk_type = (int)value; }
	}

	/// <summary>
	/// The attack type's sprite: MigyTypeSprite lists the sprites in the types' order.
	/// </summary>
	public string AttackStyleImage
	{
		get { return ((MigyTypeSprite)atk_type).ToString(); }
	}

	/// <summary>
	/// The six abilities' levels: strength, vitality, agility, dexterity, intelligence, luck.
	/// </summary>
	public int[] Levels
	{
		get { return new int[] { str_lv, vit_lv, agi_lv, dex_lv, _int_lv, luk_lv }; }
	}

	/// <summary>
	/// The attack type's name, as the battle screen says it.
	/// </summary>
	public string GetAttackStyleName()
	{
		switch (AttackStyle)
		{
		case AttackController.AttackStyle.RANGED:
			return Localization.instance.Get("BattleScreen_InfoWindow_MiddleRange");
		case AttackController.AttackStyle.SEPARATED:
			return Localization.instance.Get("BattleScreen_InfoWindow_LongRange");
		default:
			return Localization.instance.Get("BattleScreen_InfoWindow_ShortRange");
		}
	}

	/// <summary>
	/// How strong Migi fights: the damage of its attack type and the hit points of its vitality,
	/// as a run gives them.
	/// </summary>
	public int GetFightPoint()
	{
		return PlayerCharacteristics.GetNaturalDamageFromCharacs(str_lv, agi_lv, _int_lv, AttackStyle) + PlayerCharacteristics.GetHPFromVIT(vit_lv);
	}

	/// <summary>
	/// One of Migi's pictures (one for each attack type, named as their sprites), at random.
	/// </summary>
	public static Texture GetRandomTexture()
	{
		int type = UnityEngine.Random.Range(0, Enum.GetValues(typeof(MigyTypeSprite)).Length);
		return AssetLoader.LoadAsset<Texture>("Textures_Game/" + (MigyTypeSprite)type, true);
	}

	public static BaseMigy DictToObject(Dictionary<string, object> dict)
	{
		if (dict == null)
		{
			return null;
		}
		BaseMigy migy = new BaseMigy();
		migy.atk_type = JsonHelper.GetInt(dict, "atk_type");
		migy.str_lv = JsonHelper.GetInt(dict, "str_lv");
		migy.vit_lv = JsonHelper.GetInt(dict, "vit_lv");
		migy.agi_lv = JsonHelper.GetInt(dict, "agi_lv");
		migy.dex_lv = JsonHelper.GetInt(dict, "dex_lv");
		migy._int_lv = JsonHelper.GetInt(dict, "int_lv");
		migy.luk_lv = JsonHelper.GetInt(dict, "luk_lv");
		return migy;
	}
}
