/*
 * Builds the game's server requests. Nearly every static method formats its arguments into a query
 * string of the form key=value&key=value and passes it, with a PHP endpoint path, to
 * NorvaNoServer.CallGameServerAPI, returning the running WWW for the caller to yield on or poll.
 * BuyGachaAsync instead builds its own encrypted form post. SaveOtpEnd can add a one-time value
 * decrypted from an earlier reply. Two helpers flatten JSON replies into lists of string
 * dictionaries or lists of int lists. The IEnumerator methods chain calls through
 * KjUser.CallAPIRoutine, and a later purchase step runs only after the first step's success
 * callback has set a flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine.SocialPlatforms;

using Common;

/// <summary>
/// Start and Update are empty. Every member that does work is static, so callers use the class
/// without an instance.
/// </summary>
public class NorvaNoServerKJ : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// SaveOtpEnd turns each pair into a numbered itemNN/countNN field pair.
	/// </summary>
	public struct ItemCountPair
	{
		public ItemCountPair(string _itemId, int _count)
		{
			itemId = _itemId;
			count = _count;
		}
		public string itemId;
		public int count;
	}

	/// <summary>
	/// Both overloads append to the caller's list and never clear it, so repeated calls add more
	/// rows.
	/// </summary>
	public static void GetListOfDictionaryFromJson(List <Dictionary<string, string>> list, string json)
	{
		GetListOfDictionaryFromJson(list, json, "entry");
	}
	
	public static void GetListOfDictionaryFromJson(List <Dictionary<string, string>> list, string json, string entry)
	{
		JSONObject jsonObj = new JSONObject(json);
		_GetListOfDictionaryFromJson(list, jsonObj, 0, entry);
	}

	/// <summary>
	/// Flattens a parsed JSON tree into rows. Each object becomes one dictionary, and arrays only
	/// pass their elements one level deeper. For {"entry":[{"a":"1"},{"a":"2"}]}, the "entry" key
	/// is descended into and yields the rows {a:1} and {a:2}. Then the outer object adds its own
	/// row, which is empty because its only key was the container. The result is [{a:1},{a:2},{}].
	/// A top-level value that is neither an object nor an array adds nothing.
	/// </summary>
	private static void _GetListOfDictionaryFromJson(List <Dictionary<string, string>> list, JSONObject obj, int level, string entry)
	{
		switch(obj.type){
		case JSONObject.Type.OBJECT:
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			for(int i = 0; i < obj.list.Count; i++){
				string key = (string) obj.keys[i];
				JSONObject j = (JSONObject) obj.list[i];
				string space = "==========".Substring(0, level);
				// A key equal to entry, or the literal "entry", is treated as a container. Its
				// children become separate rows instead of a value in this row.
				if (key == entry || key == "entry")
				{
					// Do not add obj containin entry
					_GetListOfDictionaryFromJson(list, j, level + 1, entry);
				}
				else
				{
					// When str is null the value is stored as its JSON text from ToString, so a
					// nested object under an ordinary key stays one serialized string.
					// Dictionary.Add throws if the same key appears twice in one object.
					dictionary.Add(key, j.str == null ? j.ToString() : j.str);
				}
			}
			// This row is added after the rows found inside it, so a container's own row follows
			// its children.
			list.Add(dictionary);
			break;
		case JSONObject.Type.ARRAY:
			foreach(JSONObject j in obj.list)
			{
				_GetListOfDictionaryFromJson(list, j, level + 1, entry);
			}
			break;
		}
	}

	// Normal Gacha API
	public static WWW	GetGachaList()
	{
		return NorvaNoServer.CallGameServerAPI("gacha/getGachaList.php");
	}

	public static WWW	BuyGachaAsync(int gacha_id) 
	{ 
		return BuyGachaAsync(gacha_id, 1); 
	}
	/// <summary>
	/// The gacha_id/count string is encrypted with NorvaNoServer.EncryptRJ256 using the
	/// NxOnlineConstants key and IV, then posted as the single form field d. It does not go through
	/// CallGameServerAPI.
	/// </summary>
	public static WWW	BuyGachaAsync(int gacha_id, int count) // count : 1, 5 or 10
	{
		WWWForm form = new WWWForm();
		// The headers from NxWWW.AddHeaders go to the WWW constructor below, so this hand-built
		// request still carries them.
		Hashtable headers = NxWWW.AddHeaders(form); // For Multiple Cookies

		string param = "gacha_id=" + gacha_id.ToString () + "&count=" + count.ToString ();
		form.AddField("d", NorvaNoServer.EncryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, param));
		byte[] data = form.data;

		// The session id travels in the URL, while the encrypted payload is the POST body.
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "/api/gacha/buyGachaAsync_kj.php?session=" + NxWWW.sessionId, data, headers);
		return www;
	}

	/// <summary>
	/// This is the second step of a gacha purchase, keyed by purchase id. GetTGachaEnd also routes
	/// here.
	/// </summary>
	public static WWW	BuyGachaAsync_end(string purchase_id)
	{
		string	param =
			"purchase_id=" + purchase_id;
		return NorvaNoServer.CallGameServerAPI("gacha/buyGachaAsync_end.php", param);
	}

	public static WWW	DataDownload()
	{
		return NorvaNoServer.CallGameServerAPI("login/getGameDataTable_New.php");
	}

	public static WWW	GetStoryList()
	{
		return NorvaNoServer.CallGameServerAPI("story/getStoryList.php");
	}

	/// <summary>
	/// C# concatenation turns a null questID into an empty value, so the request becomes
	/// "quest_id=".
	/// </summary>
	public static WWW	GetQuestDetails(string questID) // questID can be NULL
	{
		string	param =
			"quest_id=" + questID;
		return NorvaNoServer.CallGameServerAPI("story/getQuestDetails.php", param);
	}

	public static WWW	GetStoryDetails(string storyID)
	{
		string	param =
			"story_id=" + storyID;
		return NorvaNoServer.CallGameServerAPI("story/getStoryDetails.php", param);
	}

	public static WWW	GetEventList()
	{
		return NorvaNoServer.CallGameServerAPI("story/getEventList.php");
	}

	public static WWW	GetEventDetails(string eventID)
	{
		string	param =
			"event_id=" + eventID;
		return NorvaNoServer.CallGameServerAPI("story/getEventDetails.php", param);
	}

	public static WWW	GetEnemyData()
	{
		return NorvaNoServer.CallGameServerAPI("game/getEnemyData.php");
	}

	public static WWW	GetEnemySpawnData()
	{
		return NorvaNoServer.CallGameServerAPI("game/getEnemySpawnData.php");
	}

	public static WWW	GetItemSpawnData()
	{
		return NorvaNoServer.CallGameServerAPI("item/getItemSpawnData.php");
	}

	public static WWW	GetObstacleData()
	{
		return NorvaNoServer.CallGameServerAPI("game/getObstacleData.php");
	}

	public static WWW	GetObstacleSpawnData()
	{
		return NorvaNoServer.CallGameServerAPI("game/getObstacleSpawnData.php");
	}

	/// <summary>
	/// The default limit of 0 is still sent, as "limit=0", rather than left out. The two methods
	/// below do the same.
	/// </summary>
	public static WWW	GetPlayerExpData(int limit = 0)
	{
		string	param =
			"limit=" + limit;
		return NorvaNoServer.CallGameServerAPI("game/getPlayerExpData.php", param);
	}

	public static WWW	GetCardExpData(int limit = 0)
	{
		string	param =
			"limit=" + limit;
		return NorvaNoServer.CallGameServerAPI("game/getCardExpData.php", param);
	}

	public static WWW	GetMigiExpData(int limit = 0)
	{
		string	param =
			"limit=" + limit;
		return NorvaNoServer.CallGameServerAPI("game/getMigiExpData.php", param);
	}

	public static WWW	GetTreasureSpawnData()
	{
		return NorvaNoServer.CallGameServerAPI("stage/getTreasureSpawnData.php");
	}

	public static WWW	GetSpecialQuests()
	{
		return NorvaNoServer.CallGameServerAPI("game/getSpecialQuests.php");
	}

	public static WWW	ClearQuest(string questID)
	{
		string	param =
			"quest_id=" + questID;
		return NorvaNoServer.CallGameServerAPI("game/clearQuest.php", param);
	}

	public static WWW	GetStages()
	{
		return NorvaNoServer.CallGameServerAPI("stage/getStages.php");
	}

	//for android & ios assetbundles
	public static WWW	GetAssetBundleList(string stageName, string os)
	{
		string param =
			"stage_name=" + stageName +
				"&os=" + os;
		return NorvaNoServer.CallGameServerAPI("login/getAssetBundleList.php", param);
	}

	public enum MessageType
	{
		System		= 0,
		Gift		= 1,
		FriendRequest	= 2
	}
	/// <summary>
	/// type is sent as its enum integer, so Gift becomes 1. Title and message are URL-escaped, so
	/// spaces, &amp; and = stay inside their values.
	/// </summary>
	public static WWW	SendMessage(int userID, MessageType type, string title, string message, string attachID, int attachCount)
	{
		string	param =
			"user_id=" + userID +
			"&type=" + (int)type +
			"&title=" + WWW.EscapeURL(title) +
			"&message=" + WWW.EscapeURL(message);
		param +=
			"&attach_id=" + attachID +
			"&attach_count=" + attachCount;
		return NorvaNoServer.CallGameServerAPI("message/sendMessage.php", param);
	}

	public static WWW	GetMessageList()
	{
		return NorvaNoServer.CallGameServerAPI("message/getMessageList.php");
	}

	/// <summary>
	/// Wraps the single id in an array so the request uses the same id00 form as a batch read.
	/// </summary>
	public static WWW	ReadMessage(int messageID)
	{
		int [] messageIDs = new int [1];
		messageIDs[0] = messageID;
		return ReadMessage(messageIDs);
	}

	/// <summary>
	/// The first element is read before the loop, so the array needs at least one id. For {7,9,12}
	/// the parameters are "id00=7&amp;id01=9&amp;id02=12". The {0:00} format pads to two digits, so
	/// a 101st id would be named id100.
	/// </summary>
	public static WWW	ReadMessage(int [] messageIDs)
	{
		string	param = String.Format("id00={0}", messageIDs[0]);
		for (int i = 1; i < messageIDs.Length; i++)
		{
			param += String.Format("&id{0:00}={1}", i, messageIDs[i]);
		}
		return NorvaNoServer.CallGameServerAPI("message/readMessage.php", param);
	}

	/// <summary>
	/// Uses the same numbered-id layout as ReadMessage but targets deleteGiftMessages.
	/// DeleteMessage below sends a single message_id instead.
	/// </summary>
	public static WWW	DeleteMessages(int [] messageIDs)
	{
		string	param = String.Format("id00={0}", messageIDs[0]);
		for (int i = 1; i < messageIDs.Length; i++)
		{
			param += String.Format("&id{0:00}={1}", i, messageIDs[i]);
		}
		return NorvaNoServer.CallGameServerAPI("message/deleteGiftMessages.php", param);
	}

	public static WWW	DeleteMessage(int messageID)
	{
		string	param =
			"message_id=" + messageID;
		return NorvaNoServer.CallGameServerAPI("message/deleteMessage.php", param);
	}

	public static WWW	GetInvitationCode()
	{
		return NorvaNoServer.CallGameServerAPI("invitation/getInvitationCode.php");
	}

	public static WWW	GetInvitationReward(string invitationCode)
	{
		string	param =
			"inv_code=" + WWW.EscapeURL(invitationCode);
		return NorvaNoServer.CallGameServerAPI("invitation/getInvitationReward.php", param);
	}

	public static WWW	SendInvitation(int friendID)
	{
		string	param =
			"friend_id=" + friendID;
		return NorvaNoServer.CallGameServerAPI("friend/sendInvitation.php", param);
	}

	public static WWW	GetFriendInvitationSentAcceptList()
	{
		return NorvaNoServer.CallGameServerAPI("friend/getFriendInvitationSentAcceptList.php");
	}

	/// <summary>
	/// A bool concatenated into a string becomes "True" or "False", so accept goes out as that text
	/// rather than 1/0.
	/// </summary>
	public static WWW	AcceptInvitation(int friendID, bool accept, int messageID)
	{
		string	param =
			"friend_id=" + friendID +
			"&accept=" + accept +
			"&message_id=" + messageID;
		return NorvaNoServer.CallGameServerAPI("friend/acceptInvitation.php", param);
	}

	public static WWW	DeleteFriend(int friendID)
	{
		string	param =
			"friend_id=" + friendID;
		return NorvaNoServer.CallGameServerAPI("friend/deleteFriend.php", param);
	}

	public static WWW	SearchFriend(int friendID)
	{
		string	param =
			"friend_id=" + friendID;
		return NorvaNoServer.CallGameServerAPI("friend/searchFriend.php", param);
	}

	public static WWW	GetHelperList()
	{
		return NorvaNoServer.CallGameServerAPI("friend/getHelperList.php");
	}

	public static WWW	GetFriendList()
	{
		return NorvaNoServer.CallGameServerAPI("friend/getFriendList.php");
	}

	public static WWW	GetCardList(int minVal, int maxVal)// Display the card in the range
	{
		string	param =
			"min_val=" + minVal +
			"&max_val=" + maxVal;
		return NorvaNoServer.CallGameServerAPI("card/getCardList.php", param);
	}

	public static WWW	GetUserCardList()
	{
		return NorvaNoServer.CallGameServerAPI("card/getUserCardList.php");
	}

	/// <summary>
	/// new1 and new2 are sent as "True"/"False" text. uniqId is sent even when left at 0.
	/// </summary>
	public static WWW	ResetCardNewStatus(bool new1, bool new2, int uniqId = 0)// uniqId is optional but it's default value is: 0
	{
		string	param =
			"new1=" + new1 +
			"&new2=" + new2 +
			"&id=" + uniqId;
		return NorvaNoServer.CallGameServerAPI("card/resetNewStatus.php", param);
	}

	/// <summary>
	/// The flag is sent as 1 or 0, followed by ids numbered from id00. An empty array sends only
	/// the protected field.
	/// </summary>
	public static WWW	SetProtectedCard(int [] ids, bool protcted)
	{
		int protectedVal = protcted ? 1:0;
		string param =
				"protected=" + protectedVal;
			
			for (int i = 0; i < ids.Length; i++)
		{
			param += String.Format("&id{0:00}={1}", i, ids[i]);
		}
		return NorvaNoServer.CallGameServerAPI("card/setProtectedCard.php", param);
	}

	public static WWW	LoadUserTeam()
	{
		return NorvaNoServer.CallGameServerAPI("game/loadUserTeam.php");
	}
	
	public static WWW	GetStageArea()
	{
		return NorvaNoServer.CallGameServerAPI("stage/getStageArea.php");
	}

	public static WWW	GetMapPoints(int area_id)
	{
		string	param =
			"area_id=" + area_id;
		return NorvaNoServer.CallGameServerAPI("map/getMapPoints.php", param);
	}

	public static WWW	GetSkillList()
	{
		return NorvaNoServer.CallGameServerAPI("skill/getSkills.php");
	}

	public static WWW	GetMapConnections(int area_id)
	{
		string	param =
			"area_id=" + area_id;
		return NorvaNoServer.CallGameServerAPI("map/getMapConnections.php", param);
	}


	public static WWW	Load()
	{
		return NorvaNoServer.CallGameServerAPI("game/load.php");
	}

	public static WWW	SaveOtp()
	{
		return NorvaNoServer.CallGameServerAPI("game/saveOtp.php");
	}


	// 	saveOtpEnd
	public static WWW	SaveOtpEnd(
		string			encryptedText,
		int				kills,
		int				civilKills,
		int				combos,
		int				distance,
		int				maxDamage,
		int				totalDamage,
		string			questId,
		bool			questClear,
		bool			bonusClear,
		int				helperId,
		int				atkType,
		int				jump,
		params ItemCountPair	[] items
		)
	{
		// A null quest id is sent as "0" rather than an empty value.
		if (questId == null) questId = "0";
		int questClearVal = questClear? 1:0;
		int bonusClearVal = bonusClear? 1:0;
		string param =
			"kills=" + kills +
			"&combos=" + combos +
			"&distance=" + distance;
		param +=
			"&civil_kills=" + civilKills +
			"&max_damage=" + maxDamage +
			"&total_damage=" + totalDamage;
		param +=
			"&quest_id=" + questId +
			"&clear=" + questClearVal +
			"&bonus_clear=" + bonusClearVal + 
			"&helper_id=" + helperId +
			"&atk_type=" + atkType +
			"&jump=" + jump.ToString();

		// Two pairs ("a",3) and ("b",1) append "&item00=a&count00=3&item01=b&count01=1". No items
		// appends nothing.
		for (int i = 0; i < items.Length; i++)
		{
			param += String.Format("&item{0:00}={1}&count{2:00}={3}", i, items[i].itemId, i, items[i].count);
		}

		// This empty-string test is how Save reaches the plain save endpoint. The jump value is
		// still included in that request.
		if (encryptedText == string.Empty)
		{
			return NorvaNoServer.CallGameServerAPI("game/save.php", param);
		}

		// Decrypt data from the server
		string saveOtpEndDataDec = NorvaNoServer.DecryptRJ256(encryptedText);

		// Update params
		string timeKey = NorvaNoServer.GetKeyFromJson(saveOtpEndDataDec, "otp");
		// The otp is added last, after all score and item fields, and only on this path.
		param += "&otp=" + timeKey;

		return NorvaNoServer.CallGameServerAPI("game/saveOtpEnd.php", param);
	}
	


	// 	save() 
	public static WWW	Save(
		int				kills,
		int				civilKills,
		int				combos,
		int				distance,
		int				maxDamage,
		int				totalDamage,
		string			questId,
		bool			questClear,
		bool			bonusClear,
		int				helperId,
		int				atkType,
		params ItemCountPair	[] items
		)
	{
		// Passing an empty encryptedText and a jump of 0 means Save always posts to game/save.php.
		return SaveOtpEnd (""
			,kills, civilKills, combos, distance, maxDamage, totalDamage, questId, questClear, bonusClear, helperId, atkType, 0, items);
	}


	public static WWW	SaveTutorial(int tutorial)
	{
		string	param =
			"tutorial=" + tutorial;
		return NorvaNoServer.CallGameServerAPI("game/saveTutorial.php", param);
	}

	public static WWW	SetLeaderCard(int leaderCard)
	{
		string	param =
			"leader_id=" + leaderCard;
		return NorvaNoServer.CallGameServerAPI("game/setLeaderCard.php", param);
	}

	/// <summary>
	/// Turns team rows into lists of ids. For each flattened row, a team_id value fixes the slot,
	/// and listOfList is padded with empty lists up to that index. Keys starting with "id" are
	/// parsed as ints and negative ids are dropped. The row {team_id:2, id0:5, id1:-1} pads the
	/// list to three entries and sets listOfList[2] to [5].
	/// </summary>
	public static void	GetListOfListFromJson(List<List <int>> listOfList, string json)
	{
		List <Dictionary<string, string>> list = new List <Dictionary<string, string>> ();
		GetListOfDictionaryFromJson(list, json);
		foreach (Dictionary<string, string> dic in list)
		{
			int teamIndex = -1;
			List<int> innerlist = new List<int>();
			foreach (KeyValuePair<string, string> kvp in dic)
			{
				DebugHelper.Log("kvp.Key=" + kvp.Key + " kvp.Value=" + kvp.Value);
				// team_id may appear before or after the id keys, because teamIndex is only used
				// once the whole row has been read.
				if (kvp.Key == "team_id")
				{
					teamIndex = int.Parse(kvp.Value);
					while (listOfList.Count <= teamIndex)
					{
						listOfList.Add(new List<int>());
					}
				}
				// Each key must be at least two characters, since Substring(0, 2) is taken from
				// it. "team_id" starts with "te", so it is not counted as an id.
				if (kvp.Key.Substring(0, 2) == "id")
				{
					int id = int.Parse(kvp.Value);
					if (id >= 0)
					{
						innerlist.Add(id);
					}
				}
			}
			// A row with no kept ids, such as the empty trailing row the flattener adds, leaves
			// the list unchanged. A row without team_id is appended at the end.
			if (innerlist.Count > 0)
			{
				if (teamIndex < 0)
				{
					listOfList.Add(innerlist);
				}
				else
				{
					listOfList[teamIndex] = innerlist;
				}
			}
		}
	}

	/// <summary>
	/// Id keys here are unpadded (id0, id1, …), unlike the id00 form used elsewhere. Team 1 with
	/// ids [4,7] gives "team_id=1&amp;id0=4&amp;id1=7".
	/// </summary>
	public static WWW	SaveUserTeam(int teamId, List <int> ids)
	{
		string	param =
			"team_id=" + teamId;
		for (int i = 0; i < ids.Count; i++)
		{
			param += "&id" + i + "=" + ids[i];
		}
		return NorvaNoServer.CallGameServerAPI("game/saveUserTeam.php", param);
	}

	/// <summary>
	/// "&amp;" goes only between entries, so an empty list sends an empty parameter string.
	/// </summary>
	public static WWW	SellUserCard(List <int> ids)
	{
		string param = String.Empty;
		for (int i = 0; i < ids.Count; i++)
		{
			if (i > 0)
			{
				param += "&";
			}
			param += String.Format("id{0:00}={1}", i, ids[i]);
		}
		DebugHelper.Log("SellUserCards(): " + param);
		return NorvaNoServer.CallGameServerAPI("card/sellUserCard.php", param);
	}

	public static WWW	FuseUserCard(int baseId, int id00, int id01, int id02)
	{
		string	param =
			"base="	 + baseId +
			"&id00=" + id00 +
			"&id01=" + id01 +
			"&id02=" + id02;
		DebugHelper.Log("FuseUserCards(): " + param);
		return NorvaNoServer.CallGameServerAPI("card/fuseUserCard.php", param);
	}

	/// <summary>
	/// With three ids this produces the same parameters as the fixed-argument overload above, and
	/// it also accepts any other count.
	/// </summary>
	public static WWW	FuseUserCard(int baseId, params int [] ids)
	{
		string param =
			"base=" + baseId;
		for (int i = 0; i < ids.Length; i++)
		{
			param += String.Format("&id{0:00}={1}", i, ids[i]);
		}
		DebugHelper.Log("FuseUserCards(): " + param);
		return NorvaNoServer.CallGameServerAPI("card/fuseUserCard.php", param);
	}	

	public static WWW	GetStageList(int areaId, int pointId)
	{
		string	param =
			"area_id=" + areaId +
			"&point_id=" + pointId;
		return NorvaNoServer.CallGameServerAPI("stage/getStageList.php", param);
	}

	public static WWW	GetStageList(int areaId)
	{
		string	param =
			"area_id=" + areaId;
		return NorvaNoServer.CallGameServerAPI("stage/getStageList.php", param);
	}

	public static WWW	GetStageData(int areaId, int pointId, int stageId, int stageDataId)
	{
		string	param =
			"area_id=" + areaId +
			"&point_id=" + pointId +	
			"&stage_id=" + stageId +
			"&stage_data_id=" + stageDataId;
		
		return NorvaNoServer.CallGameServerAPI("stage/getStageData.php", param);
	}

	/// <summary>
	/// The flag is sent as "1" or "0", unlike the bool-to-text methods above.
	/// </summary>
	public static WWW	ClearStage(bool clear)
	{
		string	clearS = clear ? "1":"0";
		string	param =
			"clear=" + clearS;
		return NorvaNoServer.CallGameServerAPI("stage/clearStage.php", param);
	}

	public static WWW	Get3Cards(int questId)
	{
		string	param =
			"quest_id=" + questId;
		return NorvaNoServer.CallGameServerAPI("card/get3Cards.php", param);
	}

	/// <summary>
	/// Card ids are listed first and keep flags second, each flag as 1 or 0.
	/// </summary>
	public static WWW	ShuffleCards(int uniqId1, bool keep1, int uniqId2, bool keep2, int uniqId3, bool keep3)
	{
		int keep1Val = keep1 ? 1:0;
		int keep2Val = keep2 ? 1:0;
		int keep3Val = keep3 ? 1:0;

		string	param =
			"uniq_id1=" + uniqId1 +
			"&uniq_id2=" + uniqId2 +
			"&uniq_id3=" + uniqId3;

		param +=
			"&keep1=" + keep1Val +
			"&keep2=" + keep2Val +
			"&keep3=" + keep3Val;
		return NorvaNoServer.CallGameServerAPI("card/shuffleCards.php", param);
	}

	public static WWW	GetUserTCards()
	{
		return NorvaNoServer.CallGameServerAPI("tcard/getUserTCards.php");
	}

	public static WWW	AddUserTCards(int rare, int count)
	{
		string	param =
			"rare=" + rare +
			"&count=" + count;
		return NorvaNoServer.CallGameServerAPI("tcard/addUserTCards.php", param);
	}

	/// <summary>
	/// This is a two-step purchase. The first call's success callback records purchase_id and sets
	/// started. If that callback never runs, the end step is skipped. The lambdas capture
	/// purchaseID, so the second request is built with the value the callback stored.
	/// </summary>
	public static IEnumerator ConsumeMoney(int price, string itemCode, string title, string description)
	{
		string purchaseID = string.Empty;
		bool started = false;
		yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
			() => { return NorvaNoServer.ConsumeMoney(price, itemCode, title, description); },
			(json) => 
			{ 
				DebugHelper.Log("ConsumeMoney(): " + json);
				purchaseID = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
				DebugHelper.Log("purchase_id: " + purchaseID);
				started = true;
			}
			, true));

		if (started)
		{
			yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
				() => { return NorvaNoServer.ConsumeMoneyEnd(purchaseID); },
				(json) => 
				{ 
					DebugHelper.Log("ConsumeMoneyEnd(): " + json);
					// The money value from the end reply is parsed with int.Parse and written
					// straight into KjUser.User.money.
					KjUser.User.money = int.Parse(NorvaNoServer.GetKeyFromJson(json, "money"));
				}
				, true));
		}
	}

	/// <summary>
	/// Runs the same two-step purchase as ConsumeMoney with a fixed price, item code and text, then
	/// calls UpgradeStaminaAPI. No flag from the end step's callback gates that third call. It
	/// starts once the second routine finishes.
	/// </summary>
	public static IEnumerator UpgradeStamina()
	{
		int itemPrice = 1;
		string itemCode = "5001";
		string itemName = "Upgrade Stamina";
		string description = "Staina upgraded to MAX";
		string purchaseID = string.Empty;
		bool started = false;
		yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
			() => { return NorvaNoServer.ConsumeMoney(itemPrice, itemCode, itemName, description); },
			(json) => 
			{ 
				DebugHelper.Log("ConsumeMoney(): " + json);
				purchaseID = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
				DebugHelper.Log("purchase_id: " + purchaseID);
				started = true;
			}
			, true));

		if (started)
		{
			yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
				() => { return NorvaNoServer.ConsumeMoneyEnd(purchaseID); },
				(json) => 
				{ 
					DebugHelper.Log("ConsumeMoneyEnd(): " + json);
				}
				, true));

			yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
				() => { return NorvaNoServerKJ.UpgradeStaminaAPI(); },
				(json) => 
				{ 
					DebugHelper.Log("UpgradeStaminaAPI(): " + json);
				}
				, true));
		}
	}

	public static WWW UpgradeStaminaAPI()
	{
		return NorvaNoServer.CallGameServerAPI("stamina/upgradeStamina.php");
	}

	public static WWW ConsumeStamina(int stamina)
	{
		string	param =
			"stamina=" + stamina;
		return NorvaNoServer.CallGameServerAPI("stamina/consumeStamina.php", param);
	}

	public static WWW CheckStamina()
	{
		return NorvaNoServer.CallGameServerAPI("stamina/checkStamina.php");
	}

	public static WWW CheckSlots()
	{
		return NorvaNoServer.CallGameServerAPI("tcard/checkSlots.php");
	}

	public static WWW StartSlot(int slotId, int rare)
	{
		string	param =
			"slot_id=" + slotId +
			"&rare=" + rare;
		return NorvaNoServer.CallGameServerAPI("tcard/startSlot.php", param);
	}

	public static WWW SkipSlot(int slotId)
	{
		string	param =
			"slot_id=" + slotId;
		return NorvaNoServer.CallGameServerAPI("tcard/skipSlot.php", param);
	}

	public static WWW BuySlot(int slotId)
	{
		string	param =
			"slot_id=" + slotId;
		return NorvaNoServer.CallGameServerAPI("tcard/buySlot.php", param);
	}

	/// <summary>
	/// This posts to the same endpoint path as BuyGachaAsync, but as an ordinary CallGameServerAPI
	/// request with slot_id instead of the encrypted form.
	/// </summary>
	public static WWW GetTGacha(int slotId)
	{
		string	param = "slot_id=" + slotId;
		return NorvaNoServer.CallGameServerAPI("gacha/buyGachaAsync_kj.php", param);
	}

	public static WWW GetTGachaEnd(string purchaseId)
	{
		return BuyGachaAsync_end(purchaseId);
	}

	/// <summary>
	/// ids[0] is read before the loop, so at least one id is required. The no_delete=1 field is
	/// appended only when noDelete is set; otherwise it is left out entirely.
	/// </summary>
	private static WWW _EducateMigi(int migiId, bool noDelete, params int [] ids)
	{
		string param =
			String.Format("migi_id={0}&id00={1}", migiId, ids[0]);
		for (int i = 1; i < ids.Length; i++)
		{
			param += String.Format("&id{0:00}={1}", i, ids[i]);
		}
		if (noDelete) param += "&no_delete=1";
		return NorvaNoServer.CallGameServerAPI("card/educateMigi.php", param);
	}

	public static WWW EducateMigi(int migiId, params int [] ids)
	{
		return _EducateMigi(migiId, false, ids);
	}

	public static WWW EducateMigiNoDelete(int migiId, params int [] ids)
	{
		return _EducateMigi(migiId, true, ids);
	}

	public static WWW GetItemList()
	{
		return NorvaNoServer.CallGameServerAPI("item/getItemList.php");
	}

	public static WWW GetSetting()
	{
		return NorvaNoServer.CallGameServerAPI("game/getSetting.php");
	}

	/// <summary>
	/// The language is sent without URL escaping and defaults to "jp".
	/// </summary>
	public static WWW GetInformation(string lang = "jp")
	{
		string param = "lang=" + lang;

		return NorvaNoServer.CallGameServerAPI("login/getInformation.php", param);
	}

	public static WWW GetDialogue()
	{
		return NorvaNoServer.CallGameServerAPI("login/getDialogue.php");
	}

	public static WWW GetWeeklyScoreRankingReward()
	{
		return NorvaNoServer.CallGameServerAPI("ranking/getWeeklyScoreRankingReward.php");
	}

	public static WWW GetFriendWeeklyScoreRanking()
	{
		return NorvaNoServer.CallGameServerAPI("ranking/getFriendWeeklyScoreRanking.php");
	}

	/// <summary>
	/// The three ranking methods share one endpoint, and the type field selects the mode. Top uses
	/// start/end, self uses range, and id uses id/limit.
	/// </summary>
	public static WWW GetWeeklyScoreRankingWithTop(int start, int end)
	{
		string param = "type=top&start=" + start + "&end=" + end;
		return NorvaNoServer.CallGameServerAPI("ranking/getWeeklyScoreRanking.php", param);
	}

	public static WWW GetWeeklyScoreRankingWithSelf(int range)
	{
		string param = "type=self&range=" + range;
		return NorvaNoServer.CallGameServerAPI("ranking/getWeeklyScoreRanking.php", param);
	}

	public static WWW GetWeeklyScoreRankingWithId(int id, int limit)
	{
		string param = "type=id&id=" + id + "&limit=" + limit;
		return NorvaNoServer.CallGameServerAPI("ranking/getWeeklyScoreRanking.php", param);
	}

	public static WWW GetLoginBonus()
	{
		return NorvaNoServer.CallGameServerAPI("login/getLoginBonus.php");
	}

	public static WWW BuyItemShop(string item_id, int count)
	{
		string param = "item_id=" + item_id + "&count=" + count;
		DebugHelper.Log(param);
		return NorvaNoServer.CallGameServerAPI("item/buyItemShop.php", param);
	}

	public static WWW ConsumeItemShop(string item_id, int count)
	{
		string param = "item_id=" + item_id + "&count=" + count;
		return NorvaNoServer.CallGameServerAPI("item/consumeItemShop.php", param);
	}

	public static WWW GetItemShopList()
	{
		return NorvaNoServer.CallGameServerAPI("item/getItemShopList.php");
	}

	public static WWW GetUserItemShopList()
	{
		return NorvaNoServer.CallGameServerAPI("item/getUserItemShopList.php");
	}

	/// <summary>
	/// The user's text is URL-escaped. The client version comes from NxOnlineConstants and is
	/// appended unescaped.
	/// </summary>
	public static WWW AddSupport(string word)
	{
		string clientVersion = NxOnlineConstants.GameCientVersion;
		string param = "word=" + WWW.EscapeURL(word) +
				"&ver=" + clientVersion;
		return NorvaNoServer.CallGameServerAPI("contact/addSupport.php", param);
	}

	public static WWW GetSupportList(int from, int to)
	{
		string param = "from=" + from + "&to=" + to;
		return NorvaNoServer.CallGameServerAPI("contact/getSupportList.php", param);
	}
	
	public static WWW GetSupport(int id)
	{
		string param = "id=" + id;
		return NorvaNoServer.CallGameServerAPI("contact/getSupport.php", param);
	}
	
	public static WWW GetSupportCount()
	{
		return NorvaNoServer.CallGameServerAPI("contact/getSupportCount.php");
	}
	
	public static WWW SetNickname(string nickname)
	{
		// Text the user types is URL-encoded, so a "&" or "=" in it stays part of the value.
		string param = "nickname=" + WWW.EscapeURL(nickname);
		return NorvaNoServer.CallGameServerAPI("game/setNickname.php", param);
	}
}
