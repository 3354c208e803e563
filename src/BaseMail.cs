using System.Collections.Generic;

/// <summary>
/// A mail of the player's mail box, from message/getMessageList.php: a system notice, a gift with
/// a card ("cr_...") or an item ("it_...") attached, or a friend request.
/// </summary>
public class BaseMail
{
	public int message_id;
	// NorvaNoServerKJ.MessageType: 0 system, 1 gift, 2 friend request.
	public int message_type;
	public string title;
	public string message;
	// Empty when nothing is attached.
	public string attach_id;
	public int attach_count;
	// 0 unread, 1 read.
	public int readFlag;

	/// <summary>
	/// The mails of the reply's entry list; none when the reply failed.
	/// </summary>
	public static List<BaseMail> JsonToList(string json)
	{
		List<BaseMail> mails = new List<BaseMail>();
		List<object> entry = JsonHelper.GetEntry(json) as List<object>;
		if (entry != null)
		{
			foreach (object item in entry)
			{
				Dictionary<string, object> dict = item as Dictionary<string, object>;
				if (dict == null)
				{
					continue;
				}
				BaseMail mail = new BaseMail();
				mail.message_id = JsonHelper.GetInt(dict, "message_id");
				mail.message_type = JsonHelper.GetInt(dict, "message_type");
				mail.title = JsonHelper.GetString(dict, "title") ?? string.Empty;
				mail.message = JsonHelper.GetString(dict, "message") ?? string.Empty;
				mail.attach_id = JsonHelper.GetString(dict, "attach_id") ?? string.Empty;
				mail.attach_count = JsonHelper.GetInt(dict, "attach_count");
				mail.readFlag = JsonHelper.GetInt(dict, "read_flg");
				mails.Add(mail);
			}
		}
		return mails;
	}

	/// <summary>
	/// What is attached and how many, or empty.
	/// </summary>
	public string AttachText
	{
		get { return attach_id.Length == 0 ? string.Empty : new BaseUnionItem(attach_id).GetCountText(attach_count); }
	}
}
