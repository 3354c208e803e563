/*
 * Builds and drives the player's skill slots. Awake fills five slots: battle cards 0 to 2, then
 * the user's leader card and the friend's leader card. A slot stays null when no skill applies, so
 * slot indices keep matching SkillBarUI indices. OnClickedSkill checks the global gates in
 * CanUseSkill and the skill's own readiness before launching and notifying listeners. Update ticks
 * each skill and pushes its usability, recast and in-use ratios to the UI, but only during the
 * game phase and, in boss mode, the boss game phase. RefreshUsableSkills recomputes usability
 * against the loaded attack style and auto-launches passive skills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using gamestate;
using Common;

public class PlayerSkillController : MonoBehaviour 
{
	PlayerDeathController	deathController;
	/// <summary>
	/// Holds null entries on purpose; every loop over it skips nulls instead of removing them.
	/// </summary>
	List<ASkill>	Skills = new List<ASkill>();
	

	#region ACTIONS
	
	/// <summary>
	/// Raised after a skill actually launches from a click, never for auto-launched skills.
	/// </summary>
	public event Action OnLaunchSkill;
	
	#endregion

	#region SINGLETONS
	
	public static PlayerSkillController _instance = null;
	
	#endregion
	
	
	#region MONOBEHAVIOURS

	
	void Awake()
	{
		deathController = GetComponent<PlayerDeathController>();

		LoadSkills();
	}
	
	void LoadSkills()
	{
		ASkill skill;

		skill = CreateSkillFromEffect(0);
		Skills.Add(skill);
		skill = CreateSkillFromEffect(1);
		Skills.Add(skill);
		skill = CreateSkillFromEffect(2);
		Skills.Add(skill);
		
		skill = CreateSkillFromCard(KjUser.User.LeaderCard);
		if( skill != null )
			skill.IsLeaderSkill = true;
		Skills.Add(skill);

		skill = CreateSkillFromCard(KjUser.Friend != null ? KjUser.Friend.LeaderCard : null);
		if( skill != null )
			skill.IsFriendSkill = true;
		Skills.Add(skill);

		// The SkillBarUI slots must exist at this point, because ResetSkills writes to them by
		// index.
		ResetSkills();
	}
	
	#endregion
	
	
	#region MAIN_FUNCTIONS
	
	public bool CanUseSkill()
	{
		if (deathController.IsDead)
			return false;
		
		if (PhaseManager.GetInstance.GetCurrentPhase() != PhaseManager.Phases.Game)
			return false;
		
		if (PauseManager.GetInstance.IsGamePaused)
			return false;
		
		if( TutorialManager.IsInTutorialMode && !TutorialManager.WaitingForSkill )
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Shows or hides each UI slot by whether a skill exists. It then refreshes usability, which
	/// may auto-launch passives, and finally resets each skill.
	/// </summary>
	public void ResetSkills()
	{
		for( int i = 0; i < Skills.Count; i++ )
		{
			UIManager.GetInstance.SkillBarUI.SetActive( i, Skills[i] != null );
		}

		RefreshUsableSkills();

		for( int i = 0; i < Skills.Count; i++ )
		{
			if( Skills[i] == null )
				continue;

			Skills[i].ResetSkill();
		}
	}
	
	/// <summary>
	/// No bounds or null check here; callers must pass the index of an existing, non-null slot, as
	/// OnClickedSkill does.
	/// </summary>
	public bool CanUseSkillAtIndex(int skillIndex)
	{
		return Skills[skillIndex].CanUseSkill();
	}
	
	public void OnClickedSkill(int skillIndex)
	{
		if (skillIndex >= 0 && skillIndex < Skills.Count)
		{
			if( Skills[skillIndex] == null )
				return;

			if (CanUseSkill() && CanUseSkillAtIndex(skillIndex))
			{
				bool launched = Skills[skillIndex].LaunchSkill( gameObject );
				
				if (launched)
				{
					SoundMaster.PlaySound("SE/se_003");
					
					UIManager.GetInstance.SkillBarUI.OnLaunchSkill( skillIndex );
					
					if( OnLaunchSkill != null )
						OnLaunchSkill();
				}
			}
		}
	}
	
	#endregion
	
	#region MONOS
	
	void Update()
	{
		if (deathController.IsDead)
			return;
		
		if (PhaseManager.GetInstance.GetCurrentPhase () != PhaseManager.Phases.Game)
			return;			
		
		if (LevelBuilderFromFile.GetInstance.IsInBossMode && BossPhaseManager.GetInstance.GetCurrentPhase() != BossPhaseManager.Phases.Game )
			return;
		
		for( int i = 0; i < Skills.Count; i++ )
		{
			if( Skills[i] == null )
				continue;

			Skills[i].Update();
			
			UIManager.GetInstance.SkillBarUI.SetCanUseInfo( i, Skills[i].IsUsable );
			UIManager.GetInstance.SkillBarUI.SetRecastInfo( i, Skills[i].GetRecastRatio(), Skills[i].GetTimeUntilCast() );
			UIManager.GetInstance.SkillBarUI.SetInUseRatio( i, Skills[i].InUseRatio );
		}
	}
	
	public void RefreshUsableSkills()
	{
		for( int i = 0; i < Skills.Count; i++ )
		{
			if( Skills[i] == null )
				continue;

			BattleCardManager.CardAtkTypes skillAtkType = BattleCardManager.GetAtkTypeFromCard( Skills[i].CardInfos );
			// A skill is usable only if its card's attack type suits the loaded attack style.
			// Otherwise it is disabled regardless of CanBeUsedAgain.
			if ( BattleCardManager.CanUseCard(skillAtkType, GetComponent<PlayerCharacteristics>().LoadedAttackStyle ) )
			{
				Skills[i].IsUsable = Skills[i].CanBeUsedAgain;
			}
			else
			{
				Skills[i].IsUsable = false;
			}

			// Leader and passive skills have AutoLaunchSkill set, so they start as soon as they
			// become usable.
			if( Skills[i].IsUsable && Skills[i].AutoLaunchSkill )
			{
				Skills[i].LaunchSkill( gameObject );
			}
		}
	}

	public ASkill GetActiveSkill( BattleCardManager.CardTarget cardTarget )
	{
		ASkill skill = null;

		// Returns the first in-use skill whose card has a rate for the target, or null if none
		// matches.
		int index = Skills.FindIndex( x => (x != null && x.CardInfos.TargetRates.ContainsKey((int)cardTarget) && x.IsInUse == true) );
		if( index >= 0 && index < Skills.Count )
		{
			skill = Skills[index];
		}

		return skill;
	}

	public void MarkSkillUsedUp( BattleCardManager.CardTarget cardTarget, bool canBeUsedOnRespawn )
	{
		int index = Skills.FindIndex( x => (x != null && x.CardInfos.TargetRates.ContainsKey((int)cardTarget) && x.IsInUse == true) );
		if( index >= 0 && index < Skills.Count )
		{
			Skills[index].IsUsable = false;
			// canBeUsedOnRespawn is stored so the next RefreshUsableSkills can re-enable the
			// skill.
			Skills[index].CanBeUsedAgain = canBeUsedOnRespawn;
			UIManager.GetInstance.SkillBarUI.SetCanUseInfo( index, Skills[index].IsUsable );
		}
	}
	
	/// <summary>
	/// Returns null when the card has no effect target. Leader and passive cards resolve to a skill
	/// type, which is built by reflection with the card as its single constructor argument. Other
	/// cards get an instance directly from BattleCardManager. Passive skills launch automatically,
	/// have no recast and effectively never expire.
	/// </summary>
	ASkill CreateSkillFromCard( BaseCard card )
	{
		ASkill skill = null;

		BattleCardManager.CardTarget target = BattleCardManager.GetEffectFromCard( card );
		if( target == BattleCardManager.CardTarget.None )
			return null;

		Type type = null;
		if( card.cd_type == CardType.Leader ||
			card.cd_type == CardType.Passive )
		{
			type = BattleCardManager.GetPassiveSkillTypeForCard( card );
		}
		else
		{
			skill = BattleCardManager.GetSkillTypeForCard( card );
		}

		if( type != null )
		{
			skill = Activator.CreateInstance(type, new object[]{ card } ) as ASkill;
		}
		else if( type == null && skill == null )
		{
			Debug.LogError( "Couldn't find a skill class for card : " + card.card_id );
		}

		if( skill != null )
		{
			if( card.cd_type == CardType.Leader ||
				card.cd_type == CardType.Passive )
			{
				skill.AutoLaunchSkill = true;
				skill.RecastTime = 0f;
				skill.EffectTime = float.MaxValue;
			}

			skill.PrimaryTarget = target;
		}
		
		return skill;
	}
	
	ASkill CreateSkillFromEffect( int cardIndex )
	{
		ASkill skill = null;
		
		// Out-of-range indices give a null slot rather than an error.
		if( cardIndex >= 0 && KjUser.BattleCards.Count > cardIndex )
		{
			skill = CreateSkillFromCard( KjUser.BattleCards[cardIndex] );
		}
		
		return skill;
	}

	public bool IsInUse(BaseCard card)
	{
		bool retVal = false;

		if( card != null )
		{
			ASkill skill = Skills.Find( x => ( x != null && x.CardInfos == card ) );
			if( skill != null )
				retVal = skill.IsInUse;
		}

		return retVal;
	}
	#endregion
	
	
	#region SINGLETONS_PROPERTIES
	
	/// <summary>
	/// Lazily finds the scene instance on first access and caches it.
	/// </summary>
	public static PlayerSkillController GetInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<PlayerSkillController>();
			}
			return _instance;
		}
	}
	#endregion
}
