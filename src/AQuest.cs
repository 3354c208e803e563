/// <summary>
/// An objective of a run: its kind, how its count is compared with the goal, and how far it is.
/// </summary>
public abstract class AQuest
{
	public enum QuestTypes
	{
		None,
		Distance,
		Extermination,
		ItemCounter,
		JumpCounter,
	}

	// SUP: done once the count is above the goal; INF_OR_EQUAL: failed once it is above.
	public enum QuestComparators
	{
		SUP,
		INF_OR_EQUAL,
	}

	public QuestComparators Comparator;

	public abstract string GetCurrentStatusText();

	public abstract float GetCurrentCompletionRatio();

	public abstract bool IsQuestCompleted();
}
