using System;
using System.Collections.Generic;

/// <summary>
/// The bonuses of the battle cards: each card's targets with their rates (percent) count while
/// its skill is in use; which skill a card gives, and which attack style may use it.
/// </summary>
public static class BattleCardManager
{
	public enum CardTarget
	{
		None,
		STR,
		AGI,
		INT,
		DEX,
		VIT,
		LUK,
		AttackUp,
		AttackUpPoint,
		AttackUpInJump,
		ComboAtkBonus,
		DexUpPoint,
		LukUpPoint,
		MaxHPUp,
		MaxHPUpPoint,
		DefUpAgainstEnemy,
		DefUpAgainstObstacles,
		Regen,
		RescueFromHPDeath,
		MagnetEffect,
		AtkSpeedUp,
		IgnorePublic,
		// Longer power-up items.
		ItemDurationUp,
		// The attack style for the skill's time.
		SwitchToShort,
		SwitchToMiddle,
		SwitchToLong,
	}

	// Which attack style a card's skill is for.
	public enum CardAtkTypes
	{
		Any,
		Near,
		Ranged,
		Separated,
	}

	// The skills in use, of the players still in the scene.
	public static List<ASkill> ActiveSkills = new List<ASkill>();

	static IEnumerable<ASkill> Active()
	{
		ActiveSkills.RemoveAll(skill => skill.Player == null);
		return ActiveSkills.FindAll(skill => skill.IsInUse);
	}

	/// <summary>
	/// The target's bonus of the skills in use, as a share (rate 25 is 0.25).
	/// </summary>
	public static float GetBonusRate(CardTarget target)
	{
		float rate = 0f;
		foreach (ASkill skill in Active())
		{
			int percent;
			if (skill.CardInfos.TargetRates.TryGetValue((int)target, out percent))
			{
				rate += percent / 100f;
			}
		}
		return rate;
	}

	/// <summary>
	/// How many skills in use have the target.
	/// </summary>
	public static int GetCardCount(CardTarget target)
	{
		int count = 0;
		foreach (ASkill skill in Active())
		{
			if (skill.CardInfos.TargetRates.ContainsKey((int)target))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The extra time a power-up item lasts, as a share of its time.
	/// </summary>
	public static float GetBonusDurationFromId(string itemId)
	{
		return itemId != null && itemId.StartsWith("it_0000", StringComparison.Ordinal) ? GetBonusRate(CardTarget.ItemDurationUp) : 0f;
	}

	/// <summary>
	/// The card's first target; None for no card or a card without targets.
	/// </summary>
	public static CardTarget GetEffectFromCard(BaseCard card)
	{
		if (card == null)
		{
			return CardTarget.None;
		}
		foreach (int target in card.TargetRates.Keys)
		{
			return (CardTarget)target;
		}
		return CardTarget.None;
	}

	public static CardAtkTypes GetAtkTypeFromCard(BaseCard card)
	{
		return card != null ? (CardAtkTypes)card.atk_type : CardAtkTypes.Any;
	}

	public static bool CanUseCard(CardAtkTypes type, AttackController.AttackStyle style)
	{
		switch (type)
		{
		case CardAtkTypes.Near:
			return style == AttackController.AttackStyle.NEAR;
		case CardAtkTypes.Ranged:
			return style == AttackController.AttackStyle.RANGED;
		case CardAtkTypes.Separated:
			return style == AttackController.AttackStyle.SEPARATED;
		default:
			return true;
		}
	}

	/// <summary>
	/// The skill of a leader or passive card: its bonuses.
	/// </summary>
	public static Type GetPassiveSkillTypeForCard(BaseCard card)
	{
		return typeof(CardBonusSkill);
	}

	/// <summary>
	/// The skill of an active card: a style switch, or its bonuses for a time.
	/// </summary>
	public static ASkill GetSkillTypeForCard(BaseCard card)
	{
		switch (GetEffectFromCard(card))
		{
		case CardTarget.SwitchToShort:
			return new SkillSwitchStyleToShort(card);
		case CardTarget.SwitchToMiddle:
			return new SkillSwitchStyleToMiddle(card);
		case CardTarget.SwitchToLong:
			return new SkillSwitchStyleToLong(card);
		default:
			return new CardBonusSkill(card);
		}
	}
}
