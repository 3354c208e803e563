using System.Collections.Generic;

/// <summary>
/// A limited-time event: a story of its own with a banner (TexturePath, below Info_Banner_URL)
/// and a description, from story/getEventList.php.
/// </summary>
public class BaseEvent : BaseStory
{
	public string Description;
	public string TexturePath;
	public bool IsLocked;
	public bool IsNew;

	/// <summary>
	/// The events of the reply's entry list; none when the reply failed.
	/// </summary>
	public static List<BaseEvent> JsonToList(string json)
	{
		List<BaseEvent> events = new List<BaseEvent>();
		foreach (Dictionary<string, object> dict in JsonHelper.GetEntryList(json))
		{
			BaseEvent baseEvent = new BaseEvent();
			baseEvent.Id = JsonHelper.GetString(dict, "event_id");
			baseEvent.Title = JsonHelper.GetString(dict, "title");
			baseEvent.Description = JsonHelper.GetString(dict, "description");
			baseEvent.TexturePath = JsonHelper.GetString(dict, "banner");
			baseEvent.IsLocked = JsonHelper.GetBool(dict, "locked");
			baseEvent.IsNew = JsonHelper.GetBool(dict, "new");
			events.Add(baseEvent);
		}
		return events;
	}
}
