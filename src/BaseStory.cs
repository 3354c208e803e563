using System.Collections.Generic;

/// <summary>
/// A chapter of the story, from story/getStoryList.php: its title and state; its quests come with
/// the chapter's details.
/// </summary>
public class BaseStory
{
	public string Id;
	public string Title;
	public bool Cleared;
	public bool Locked;
	public List<BaseQuest> Quests = new List<BaseQuest>();

	/// <summary>
	/// The chapters of the reply's entry list; none when the reply failed.
	/// </summary>
	public static List<BaseStory> JsonToList(string json)
	{
		List<BaseStory> storys = new List<BaseStory>();
		foreach (Dictionary<string, object> dict in JsonHelper.GetEntryList(json))
		{
			BaseStory story = new BaseStory();
			story.Id = JsonHelper.GetString(dict, "story_id");
			story.Title = JsonHelper.GetString(dict, "title");
			story.Cleared = JsonHelper.GetBool(dict, "cleared");
			story.Locked = JsonHelper.GetBool(dict, "locked");
			storys.Add(story);
		}
		return storys;
	}
}
