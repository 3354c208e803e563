using UnityEngine;

/// <summary>
/// A battle-card skill: launched (by a tap, or by itself for a leader or passive card) it stays in
/// use for EffectTime, its card's bonuses counting meanwhile, then must recast for RecastTime.
/// </summary>
public abstract class ASkill
{
	public BaseCard CardInfos;
	public bool IsUsable = true;
	public bool CanBeUsedAgain = true;
	public bool AutoLaunchSkill;
	public bool IsLeaderSkill;
	public bool IsFriendSkill;
	public float RecastTime;
	public float EffectTime;
	public BattleCardManager.CardTarget PrimaryTarget;

	// The player it was launched on, while in use.
	public GameObject Player;

	bool inUse;
	float inUseTimer;
	float recastTimer;

	protected ASkill(BaseCard cardInfo)
	{
		CardInfos = cardInfo;
		RecastTime = cardInfo.recast_time;
		EffectTime = cardInfo.effect_time;
		recastTimer = RecastTime;
	}

	// A skill used up for good (a rescue) is in use no more.
	public bool IsInUse
	{
		get { return inUse && IsUsable; }
	}

	// The share of the effect time gone by; -1 when not in use.
	public float InUseRatio
	{
		get { return inUse ? (EffectTime > 0f ? inUseTimer / EffectTime : 1f) : -1f; }
	}

	public bool CanUseSkill()
	{
		return IsUsable && !inUse && GetRecastRatio() >= 1f;
	}

	public bool LaunchSkill(GameObject playerObject)
	{
		if (!CanUseSkill())
		{
			return false;
		}
		Player = playerObject;
		inUse = true;
		inUseTimer = 0f;
		recastTimer = 0f;
		BattleCardManager.ActiveSkills.Add(this);
		OnLaunchSkill(playerObject);
		return true;
	}

	public void Update()
	{
		if (!inUse)
		{
			recastTimer += Time.deltaTime;
			return;
		}
		inUseTimer += Time.deltaTime;
		if (inUseTimer >= EffectTime)
		{
			inUse = false;
			BattleCardManager.ActiveSkills.Remove(this);
			OnStopSkill(Player);
		}
	}

	/// <summary>
	/// Ready to be launched again; a skill in use goes on.
	/// </summary>
	public void ResetSkill()
	{
		recastTimer = RecastTime;
	}

	// Below 1 while recasting, 1 when ready.
	public float GetRecastRatio()
	{
		return RecastTime <= 0f ? 1f : Mathf.Min(recastTimer / RecastTime, 1f);
	}

	public float GetTimeUntilCast()
	{
		return Mathf.Max(RecastTime - recastTimer, 0f);
	}

	protected virtual void OnLaunchSkill(GameObject playerObject)
	{
	}

	protected virtual void OnStopSkill(GameObject playerObject)
	{
	}
}
