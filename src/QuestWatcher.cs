using UnityEngine;

/// <summary>
/// Watches the run's objectives: the quest's main and bonus objectives (or the tutorial's), with
/// the items picked up and the jumps made. A run starts afresh when the runner scene loads.
/// </summary>
public class QuestWatcher : Common.MonoSingleton<QuestWatcher>
{
	AQuest mainQuest;
	AQuest bonusQuest;

	public int ItemCount;
	public int JumpCount;

	public override void Init()
	{
		OnLevelWasLoaded(0);
	}

	void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == DistanceManager.RunnerScene && !TutorialManager.IsInTutorialMode)
		{
			Reset();
			BaseQuest quest = KjUser.CurrentQuest;
			if (quest != null && !KjUser.IsFreeRun())
			{
				mainQuest = new CountQuest(quest.QuestType, quest.main_value, AQuest.QuestComparators.SUP);
				bonusQuest = new CountQuest(quest.bonus_type, quest.bonus_value, quest.bonus_comparator);
			}
		}
	}

	public void Reset()
	{
		mainQuest = null;
		bonusQuest = null;
		ItemCount = 0;
		JumpCount = 0;
	}

	public void AddMainQuest(AQuest quest)
	{
		mainQuest = quest;
	}

	public AQuest GetMainQuest()
	{
		return mainQuest;
	}

	public AQuest GetBonusQuest()
	{
		return bonusQuest;
	}

	public bool IsMainQuestCompleted()
	{
		return mainQuest != null && mainQuest.IsQuestCompleted();
	}

	public bool IsBonusQuestCompleted()
	{
		return bonusQuest != null && bonusQuest.IsQuestCompleted();
	}

	public void AddItemCount(Item item)
	{
		ItemCount++;
	}

	public void AddJumpAction()
	{
		JumpCount++;
	}

	public void CompleteTutorial()
	{
		TutorialQuest tutorial = mainQuest as TutorialQuest;
		if (tutorial != null)
		{
			tutorial.Complete();
		}
	}
}
