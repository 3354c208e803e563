using System.Collections.Generic;

/// <summary>
/// An item ("it_..."), with its master data from KjUser.Items.
/// </summary>
public class BaseItem
{
	public string item_id;
	public string title;
	// The item's sprite.
	public string image;
	// What a coin item is worth.
	public int rate;

	public BaseItem(string itemId)
	{
		item_id = itemId;
		Dictionary<string, string> master;
		if (itemId != null && KjUser.Items != null && KjUser.Items.TryGetValue(itemId, out master))
		{
			master.TryGetValue("title", out title);
			master.TryGetValue("image", out image);
			string value;
			if (master.TryGetValue("rate", out value))
			{
				int.TryParse(value, out rate);
			}
		}
	}
}
