using UnityEngine;

/// <summary>
/// An objective that counts something in the run (distance, kills, items or jumps) against a goal:
/// SUP is done once the count reaches the goal, INF_OR_EQUAL holds while it stays at or under it.
/// </summary>
public class CountQuest : AQuest
{
	public QuestTypes Type;
	public int Goal;

	public CountQuest(QuestTypes type, int goal, QuestComparators comparator)
	{
		Type = type;
		Goal = goal;
		Comparator = comparator;
	}

	public int Count
	{
		get
		{
			DistanceManager distance = Common.MonoSingleton<DistanceManager>.instance;
			QuestWatcher watcher = Common.MonoSingleton<QuestWatcher>.instance;
			switch (Type)
			{
			case QuestTypes.Distance:
				return (int)distance.CurrentTotalDistance;
			case QuestTypes.Extermination:
				return distance.CurrentTotalKill;
			case QuestTypes.ItemCounter:
				return watcher.ItemCount;
			case QuestTypes.JumpCounter:
				return watcher.JumpCount;
			default:
				return 0;
			}
		}
	}

	public override string GetCurrentStatusText()
	{
		return string.Format("{0}/{1}", Mathf.Min(Count, Goal), Goal);
	}

	public override float GetCurrentCompletionRatio()
	{
		return Goal > 0 ? Mathf.Clamp01((float)Count / Goal) : 1f;
	}

	public override bool IsQuestCompleted()
	{
		return Comparator == QuestComparators.SUP ? Count >= Goal : Count <= Goal;
	}
}
