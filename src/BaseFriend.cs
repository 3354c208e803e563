using System.Collections.Generic;

/// <summary>
/// Another player as friend/searchFriend.php sends them: id, nickname, level and leader card.
/// </summary>
public class BaseFriend
{
	public int FriendID;
	public string Name;
	public int Level;
	public BaseCard LeaderCard;
	// A registered friend, not a guest helper.
	public bool IsFriend;
	// The helper's Migi, whose levels the helper fights with.
	public BaseMigy Migy;

	public BaseFriend(Dictionary<string, object> entry)
	{
		FriendID = JsonHelper.GetInt(entry, "friend_id");
		Name = JsonHelper.GetString(entry, "nickname");
		Level = JsonHelper.GetInt(entry, "level");
		LeaderCard = BaseCard.DictToObject(JsonHelper.GetDict(entry, "leader_card"));
		IsFriend = JsonHelper.GetBool(entry, "is_friend");
		Migy = BaseMigy.DictToObject(JsonHelper.GetDict(entry, "migy"));
	}
}
