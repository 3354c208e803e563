using System.Collections.Generic;

/// <summary>
/// A chapter of the story: its title and its quests, which come with the chapter's details.
/// </summary>
public class BaseStory
{
	public string Title;
	public List<BaseQuest> Quests = new List<BaseQuest>();
}
