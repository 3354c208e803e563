/// <summary>
/// The objective of the guided first stage: done when the tutorial says so.
/// </summary>
public class TutorialQuest : AQuest
{
	bool completed;

	public void Complete()
	{
		completed = true;
	}

	public override string GetCurrentStatusText()
	{
		return string.Empty;
	}

	public override float GetCurrentCompletionRatio()
	{
		return completed ? 1f : 0f;
	}

	public override bool IsQuestCompleted()
	{
		return completed;
	}
}
