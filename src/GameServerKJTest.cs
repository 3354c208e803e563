/*
 * Shows an on-screen menu of buttons, grouped into eight numbered pages, where each button starts
 * one coroutine that calls a game-server, Facebook or social-sharing function and logs the result.
 * Awake fills a table of rows, each holding a page number, a label and a method name. OnGUI draws
 * the page selector and the rows of the current page, and on a click starts that row's coroutine
 * by its method name. Most server tests work the same way: get a WWW request from NorvaNoServerKJ
 * or NorvaNoServer, yield it until the download finishes, and if its error is null, decrypt the
 * body with NorvaNoServer.DecryptRJ256 and log it through DebugHelper. The purchase, submoney,
 * gacha and save tests chain a second request that takes a value from the first response. State
 * shared across frames is limited to the row table and the selected page.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Unity drives Awake and OnGUI on this component, and every test coroutine runs on it, so
/// deactivating or destroying its GameObject also stops any test still waiting on a request.
/// </summary>
public class GameServerKJTest : MonoBehaviour {

	/// <summary>
	/// One menu row: the page it belongs to, the button caption, and the coroutine started when the
	/// button is clicked.
	/// </summary>
	struct TestPair {
		/// <summary>
		/// 1-based page number, compared directly against the page field in OnGUI, so a row whose
		/// value exceeds npages can never be shown.
		/// </summary>
		public int page;
		public string title;
		/// <summary>
		/// Passed as-is to StartCoroutine(string), so it must exactly match, including case, the
		/// name of an IEnumerator method on this class. The caption can differ freely: the
		/// "GetDataDownloadList()" row names the method GetDataDownloadList, which has no Test
		/// prefix and still resolves because a method with that exact name exists.
		/// </summary>
		public string testMethod;

		public TestPair(int _page, string _title, string _testMethod) {
			page = _page;
			title = _title;
			testMethod = _testMethod;
		}
	}

	/// <summary>
	/// Built once in Awake and only read afterwards; within a page, the array order is the
	/// top-to-bottom button order.
	/// </summary>
	TestPair[] testPairs;
	int count;
	/// <summary>
	/// Number of page tabs OnGUI draws, and the divisor for each tab's width; it matches the
	/// highest page number used in the table.
	/// </summary>
	int npages = 8;
	/// <summary>
	/// Currently selected page, 1-based; it starts on page 1 and changes only when a page tab is
	/// clicked.
	/// </summary>
	int page = 1;
	/// <summary>
	/// Font sizes: normalSize is used for the test rows and the selected tab, smallSize for the
	/// unselected tabs.
	/// </summary>
	int normalSize = 30;
	int smallSize = 10;

	// Use this for initialization
	void Awake() {
		// Several rows on the same page may point to methods that share one helper, such as the
		// money rows on page 4, so adding a row only needs a matching method name, not a new
		// helper.
		testPairs = new TestPair[] {
			new TestPair(1, "GetFriendList()", "TestGetFriendList" ),
			new TestPair(1, "GetHelperList()", "TestGetHelperList" ),
			new TestPair(1, "SendInvitation()", "TestSendInvitation" ),
			new TestPair(1, "AcceptInvitation()", "TestAcceptInvitation" ),
			new TestPair(1, "SearchFriend()", "TestSearchFriend" ),
			new TestPair(1, "DeleteFriend()", "TestDeleteFriend" ),
			new TestPair(1, "GetFriendInvitationSentAcceptList()", "TestGetFriendInvitationSentAcceptList" ),
			new TestPair(1, "GetInvitationCode()", "TestGetInvitationCode" ),
			new TestPair(1, "GetInvitationReward()", "TestGetInvitationReward" ),
			new TestPair(1, "GetStoryList()", "TestGetStoryList" ),
			new TestPair(1, "GetStoryDetails()", "TestGetStoryDetails" ),
			new TestPair(1, "GetQueryDetails()", "TestGetQuestDetails" ),
			new TestPair(1, "GetEventList()", "TestGetEventList" ),
			new TestPair(1, "GetEventDetails()", "TestGetEventDetails" ),
			new TestPair(1, "SetLeaderCard()", "TestSetLeaderCard" ),
			new TestPair(1, "GetRankingRewardList()", "TestRankingRewardList" ),
			new TestPair(2, "GetDialogue()", "TestGetDialogue" ),
            new TestPair(2, "Load()", "TestLoad" ),
            new TestPair(2, "Save()", "TestSave" ),
            new TestPair(2, "SaveTutorial()", "TestSaveTutorial" ),

			new TestPair(2, "BestWeekly()", "TestBestWeekly" ),
			new TestPair(2, "ReadMessage()", "TestReadMessage" ),
			new TestPair(2, "GetMessageList()", "TestMessageList" ),
			new TestPair(2, "SendMessage()", "TestSendMessage" ),
			new TestPair(2, "DeleteMessage()", "TestDeleteMessage" ),
			new TestPair(2, "ClearQuest()", "TestClearQuest" ),
			new TestPair(2, "GetSpecialQuest()", "TestGetSpecialQuests" ),
			
			new TestPair(2, "GetSetting()", "TestGetSetting" ),
			new TestPair(2, "GetInformation()", "TestGetInformation" ),
			new TestPair(2, "SetNickname()", "TestSetNickname" ),

			new TestPair(3, "GetCardList()", "TestGetCardList" ),
			new TestPair(3, "GetUserCardList()", "TestGetUserCardList" ),
			new TestPair(3, "ResetCardNewStatus()", "TestResetCardNewStatus" ),
			new TestPair(3, "Get3Cards()", "TestGet3Cards" ),
			new TestPair(3, "ShuffleCards()", "TestShuffleCards" ),
			new TestPair(3, "BuyGachaAsync()", "TestBuyGachaAsync" ),
			new TestPair(3, "SellUserCard()", "TestSellUserCard" ),
			new TestPair(3, "FuseUserCard()", "TestFuseUserCard" ),
			new TestPair(3, "GetGachaList()", "TestGetGachaList" ),
			new TestPair(3, "GetAssetBundleList()", "TestGetAssetbundleList" ),
			new TestPair(3, "GetDataDownloadList()", "GetDataDownloadList" ),
			new TestPair(3, "SetProtectedCard()", "TestSetProtectedCard" ),

			new TestPair(4, "GetUserMoney()", "TestGetUserMoney" ),
			new TestPair(4, "GetMoneyChange()", "TestMoneyChange" ),
			new TestPair(4, "ChangeMoney()", "TestChangeMoney" ),
			new TestPair(4, "ConsumeSubmoney()", "TestConsumeSubmoney" ),
			new TestPair(4, "AddSubmoney()", "TestAddSubmoney" ),

			new TestPair(4, "GetMoneyChange2()", "TestMoneyChange2" ),
			new TestPair(4, "ChangeMoney2()", "TestChangeMoney2" ),
			new TestPair(4, "ConsumeSubmoney2()", "TestConsumeSubmoney2" ),
			new TestPair(4, "AddSubmoney2()", "TestAddSubmoney2" ),

			new TestPair(4, "GetItemList()", "TestGetItemList" ),
			new TestPair(4, "GetTransferCode()", "TestGetTransferCode" ),
			new TestPair(4, "transferAccount()", "TestTransferAccount" ),

			new TestPair(5, "GetUserTCards()", "TestGetUserTCards" ),
			new TestPair(5, "AddUserTCards()", "TestAddUserTCards" ),
			new TestPair(5, "CheckSlots()", "TestCheckSlots" ),
			new TestPair(5, "StartSlot()", "TestStartSlot" ),
			new TestPair(5, "SkipSlot()", "TestSkipSlot" ),
			new TestPair(5, "BuySlot1()", "TestBuySlot1" ),
			new TestPair(5, "BuySlot2()", "TestBuySlot2" ),
			new TestPair(5, "GetTGacha()", "TestGetTGacha" ),
			new TestPair(5, "EducateMigi()", "TestEducateMigi" ),
			new TestPair(5, "EducateMigiNoDelete()", "TestEducateMigiNoDelete" ),
			new TestPair(5, "CheckStaminaData()", "TestCheckStamina" ),
			new TestPair(5, "ConsumeStaminaData()", "TestConsumeStamina" ),
			new TestPair(5, "UpgradeStamina()", "TestUpgradeStamina" ),

			new TestPair(6, "GetEnemyData()", "TestGetEnemyData" ),
			new TestPair(6, "GetEnemySpawnData()", "TestGetEnemySpawnData" ),
			new TestPair(6, "GetObstacleData()", "TestGetObstacleData" ),
			new TestPair(6, "GetObstacleSpawnData()", "TestGetObstacleSpawnData" ),
			new TestPair(6, "GetPlayerExpData()", "TestGetPlayerExpData" ),
			new TestPair(6, "GetCardExpData()", "TestGetCardExpData" ),
			new TestPair(6, "GetStages()", "TestGetStages" ),
			new TestPair(6, "GetMigiExpData()", "TestGetMigiExpData" ),
			new TestPair(6, "GetTreasureSpawnData()", "TestGetTreasureSpawnData" ),
			new TestPair(6, "GetItemSpawnData()", "TestGetItemSpawnData" ),

			new TestPair(7, "[FB Plugin]init", "TestFBInit" ),
			new TestPair(7, "[FB Plugin]set facebook login", "TestSetFBLogin" ),
			new TestPair(7, "[FB Plugin]invite friend", "TestInviteFBFriend" ),
			new TestPair(7, "[FB Plugin]post a link on feed", "TestPostFBFeed" ),
			new TestPair(7, "[FB Plugin]post message", "TestPostFBMsg" ),
			new TestPair(7, "[FB Plugin]post score record", "TestPostFBScore" ),
			new TestPair(7, "[FB Plugin]post a screenshot on feed", "TestPostFBScreenshot" ),

			new TestPair(7, "[SocialCon]Screenshot", "TestScCapture" ),
			new TestPair(7, "[SocialCon]Share msg", "TestScShareMsg" ),
			new TestPair(7, "[SocialCon]Share img msg", "TestScShareImgMsg" ),
			new TestPair(7, "[SocialCon]Share FB msg", "TestScShareFBMsg" ),
			new TestPair(7, "[SocialCon]Share twitter msg", "TestScShareTwitterMsg" ),
			new TestPair(7, "[SocialCon]Share line msg", "TestScShareLineMsg" ),

			new TestPair(7, "[APP URL]Share twitter msg", "TestAuShareTwitterMsg" ),
			new TestPair(7, "[APP URL]Share Line msg", "TestAuShareLineMsg" ),
			new TestPair(7, "[APP URL]Share Mail msg", "TestAuShareMailMsg" ),

            new TestPair(8, "Buy Item Shop", "TestBuyItemShop"),
            new TestPair(8, "Consume Item Shop", "TestConsumeItemShop"),
            new TestPair(8, "Get Item Shop List", "TestGetItemShopList"),
            new TestPair(8, "Get User Item Shop List", "TestUserItemShopList"),
            new TestPair(8, "Add Support", "TestAddSupport"),
            new TestPair(8, "Get Support List", "TestGetSupportList"),
            new TestPair(8, "Get Support", "TestGetSupport"),
            new TestPair(8, "Get Spuuort Count", "TestGetSupportCount")
		};
	}

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {

	}

	/// <summary>
	/// Immediate-mode GUI: Unity can call this several times per frame, and every call redraws
	/// everything and tests for clicks. A click therefore acts only during the call in which
	/// GUI.Button returns true.
	/// </summary>
	void OnGUI() {

		// The styles are rebuilt on each call from the built-in "button" style, so font sizes set
		// here never carry over between calls.
		GUIStyle myButtonWhite = new GUIStyle("button");
		GUIStyle myButtonGray = new GUIStyle("button");
		myButtonWhite.fontSize = normalSize;
		// All buttons are 40 pixels tall, and the tab row starts 40 pixels from the top.
		int height = 40;
		int ypos = 40;

		// The gray style's font size is changed before each tab is drawn; GUI.Button uses the
		// style as it is at the moment of the call, so only the selected tab is drawn large.
		for (int i = 0; i < npages; i++) {
			if (page == i+1) {
				myButtonGray.fontSize = normalSize;
			} else {
				myButtonGray.fontSize = smallSize;
			}
			// Integer division sets the tab width: with Screen.width 800 and npages 8, each tab is
			// 100 wide and tab i = 3 starts at x 300. With a width of 1001, each tab is 125 wide,
			// leaving the rightmost pixel uncovered.
			if (GUI.Button(new Rect(Screen.width / npages * i, ypos, Screen.width / npages, height), (i+1).ToString(), myButtonGray)) {
				page = i+1;
			}
		}
		// Test rows start directly below the tab row, at y 80.
		ypos += height;
		// Only rows of the selected page advance ypos, so each page packs its rows from y 80 down.
		// Page 1 has 16 rows, so its last button starts at 80 + 15 × 40 = 680.
		foreach (TestPair tp in testPairs) {
			if (tp.page == page) {
				if (GUI.Button(new Rect(0, ypos, Screen.width, height), tp.title, myButtonWhite)) { // with a title and normal size
					// Starts the coroutine by name through reflection on this component. Each
					// click starts a fresh run, so clicking twice sends two independent requests.
					StartCoroutine(tp.testMethod);
				}
				ypos += height;
			}
		}
	}

	/// <summary>
	/// Shared by the two card-list tests: the flag selects the user's card list or the general list
	/// requested with the two fixed numeric arguments. Both results are logged raw, then logged
	/// again one entry per line.
	/// </summary>
	IEnumerator _TestGetCardList(bool user = false) {
		WWW www;
		string testName;
		if (user) {
			www = NorvaNoServerKJ.GetUserCardList();
			testName = "GetUserCardList()";
		} else {
			www = NorvaNoServerKJ.GetCardList(201, 600);
			testName = "GetCardList()";
		}

		// Yielding a WWW suspends the coroutine until the download has finished, so error and text
		// are only read after completion.
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log(testName + ": " + json);

			// GetListOfDictionaryFromJson fills the passed list in place. With no key argument it
			// reads the decrypted JSON, whereas the sell and fuse tests pass "cards".
			List<Dictionary<string, string>> dictList = new List<Dictionary<string, string>>();
			NorvaNoServerKJ.GetListOfDictionaryFromJson(dictList, json);

			// This local count hides the class field of the same name, so numbering starts again
			// at 0 on each call and the field is left untouched.
			int count = 0;
			foreach (Dictionary<string, string> dict in dictList) {
				// Builds one line per entry: a dictionary {id:5, rare:2} at index 0 logs as "0:
				// id:5, rare:2, ", with a trailing separator after the last pair.
				string log = count + ": ";
				foreach (KeyValuePair<string, string> kvp in dict) {
					log += kvp.Key + ":" + kvp.Value + ", ";
				}
				DebugHelper.Log(log);
				count++;
			}
		}
	}

	/// <summary>
	/// Parameterless entry point for the name-based StartCoroutine in OnGUI. It starts the helper
	/// as its own coroutine and ends at once, while the helper keeps running independently.
	/// </summary>
	IEnumerator TestGetCardList() {
		StartCoroutine(_TestGetCardList(false));
		yield break;
	}

	IEnumerator TestGetUserCardList() {
		StartCoroutine(_TestGetCardList(true));
		yield break;
	}

	IEnumerator TestSetProtectedCard() {
		// Card IDs sent in a single request, together with the false flag.
		int[] ids = new int[]{3,9907,9908,9909,9910,10239, 10240};
		WWW www = NorvaNoServerKJ.SetProtectedCard(ids, false);

		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SetProtectedCard: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	/// <summary>
	/// Single-request pattern used by most tests below: fetch, wait, then log either the decrypted
	/// body or the WWW error text.
	/// </summary>
	IEnumerator TestGetDialogue() {
		WWW www = NorvaNoServerKJ.GetDialogue();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetDialogue: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestRankingRewardList() {
		WWW www = NorvaNoServerKJ.GetWeeklyScoreRankingReward();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetRankingRewardList: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetStoryList() {
		WWW www = NorvaNoServerKJ.GetStoryList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetStoryList: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetStoryDetails() {
		// IDs like this one are sent exactly as written; the server response is only logged, not
		// checked.
		string storyID = "so_000001";

		WWW www = NorvaNoServerKJ.GetStoryDetails(storyID);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetStoryDetails: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetQuestDetails() {
		string questID = "qt_100005";
		
		WWW www = NorvaNoServerKJ.GetQuestDetails(questID);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetQuestDetails: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetEventList() {
		WWW www = NorvaNoServerKJ.GetEventList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetEventList: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}
	
	IEnumerator TestGetEventDetails() {
		string eventID = "ev_000002";
		
		WWW www = NorvaNoServerKJ.GetEventDetails(eventID);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetEventDetails: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestSetLeaderCard() {
		int leaderCard = 1;

		WWW www = NorvaNoServerKJ.SetLeaderCard(leaderCard);
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SetLeaderCard: " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestResetCardNewStatus() {
		// Both flags and the unique card ID are fixed values, so every click sends the same
		// request.
		bool new1 = true;
		bool new2 = true;
		int uniqId = 1910;
		WWW www = NorvaNoServerKJ.ResetCardNewStatus(new1, new2, uniqId);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ResetCardNewStatus: " + json);
		}
	}

	IEnumerator TestGetInvitationReward() {
		// Fixed code sent unchanged on every click; whether it is accepted depends only on the
		// server's reply.
		string invitationCode = "25ykymqha";

		WWW www = NorvaNoServerKJ.GetInvitationReward(invitationCode);
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetInvitationReward: " + json);
		} else {
			DebugHelper.Log("ERRROR:" + www.error);
		}
	}

	IEnumerator TestGetInvitationCode() {
		WWW www = NorvaNoServerKJ.GetInvitationCode();
		yield return www;
		
		// No else branch here: a failed request produces no log output at all.
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetInvitationCode: " + json);
		}
	}

	IEnumerator TestDeleteFriend() {
		// The same ID is also used by TestSearchFriend; TestSendInvitation and
		// TestAcceptInvitation share a different one.
		int friendID = 341452575;
		
		WWW www = NorvaNoServerKJ.DeleteFriend(friendID);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("DeleteFriend: " + json);
		}	
	}

	IEnumerator TestSendInvitation() {
		int friendID = 664313806;
		
		WWW www = NorvaNoServerKJ.SendInvitation(friendID);
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SendInvitation: " + json);
		} else {
			DebugHelper.Log("ERRROR:" + www.error);
		}
	}

	IEnumerator TestGetFriendInvitationSentAcceptList() {
		WWW www = NorvaNoServerKJ.GetFriendInvitationSentAcceptList();
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetFriendInvitationSentAcceptList: " + json);
		} else {
			DebugHelper.Log("ERRROR:" + www.error);
		}
	}

	IEnumerator TestAcceptInvitation() {
		int friendID = 664313806;
		bool accept = true;
		// The message ID is sent together with the friend ID and the accept flag in a single
		// request.
		int messageID = 190;

		WWW www = NorvaNoServerKJ.AcceptInvitation(friendID, accept, messageID);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("AcceptInvitation: " + json);
		} else {
			DebugHelper.Log("ERRROR:" + www.error);
		}	
	}

	IEnumerator TestSearchFriend() {
		int friendID = 341452575;
		
		WWW www = NorvaNoServerKJ.SearchFriend(friendID);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SearchFriend: " + json);
		}
	}

	IEnumerator TestGetFriendList() {
		WWW www = NorvaNoServerKJ.GetFriendList();
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetFriendList: " + json);
		}
	}

	IEnumerator TestGetHelperList() {
		WWW www = NorvaNoServerKJ.GetHelperList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetHelperList: " + json);
		}
	}

	IEnumerator TestGetAssetbundleList() {
		string stageName = "init_stage";
		// The empty initial value is overwritten right away, so the request always carries
		// "android".
		string os = string.Empty;
		os = "android";

		WWW www = NorvaNoServerKJ.GetAssetBundleList(stageName, os);
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetAssetBundleList(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetItemSpawnData() {
		WWW www = NorvaNoServerKJ.GetItemSpawnData();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetItemSpawnData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	
	/// <summary>
	/// Unlike the wrappers that start a helper and exit, this one yields the nested coroutine, so
	/// it finishes only when UpgradeStamina's coroutine does. Any logging comes from inside that
	/// routine.
	/// </summary>
	IEnumerator TestUpgradeStamina() {
		yield return StartCoroutine(NorvaNoServerKJ.UpgradeStamina());
	}
	
	IEnumerator TestConsumeStamina() {
		int stamina = 3;

		// Sends a fixed stamina amount of 3 on every click.
		WWW www = NorvaNoServerKJ.ConsumeStamina(stamina);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ConsumeStamina(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestCheckStamina() {
		WWW www = NorvaNoServerKJ.CheckStamina();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("CheckStamina(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetEnemyData() {
		WWW www = NorvaNoServerKJ.GetEnemyData();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetEnemyData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetEnemySpawnData() {
		WWW www = NorvaNoServerKJ.GetEnemySpawnData();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetEnemySpawnData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetObstacleData() {
		WWW www = NorvaNoServerKJ.GetObstacleData();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetObstacleData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetStages() {
		WWW www = NorvaNoServerKJ.GetStages();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetStages(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetObstacleSpawnData() {
		WWW www = NorvaNoServerKJ.GetObstacleSpawnData();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetObstacleSpawnData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetPlayerExpData() {
		// The same literal 0 is passed to the player, card and Migi exp-data requests.
		WWW www = NorvaNoServerKJ.GetPlayerExpData(0);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetPlayerExpData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetCardExpData() {
		WWW www = NorvaNoServerKJ.GetCardExpData(0);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetCardExpData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetMigiExpData() {
		WWW www = NorvaNoServerKJ.GetMigiExpData(0);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetMigiExpData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetTreasureSpawnData() {
		WWW www = NorvaNoServerKJ.GetTreasureSpawnData();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetTreasureSpawnData(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestGetSpecialQuests() {
		WWW www = NorvaNoServerKJ.GetSpecialQuests();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetSpecialQuests(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	/// <summary>
	/// Target of the page-3 "GetDataDownloadList()" row; it calls NorvaNoServerKJ.DataDownload and
	/// logs under that name.
	/// </summary>
	IEnumerator GetDataDownloadList() {
		WWW www = NorvaNoServerKJ.DataDownload();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("DataDownload(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestClearQuest() {
		// Quest ID sent exactly as written; TestSave uses a different quest ID format.
		string questId = "qst_002"; 

		WWW www = NorvaNoServerKJ.ClearQuest(questId);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ClearQuest(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}

	}

	/// <summary>
	/// Sends a System-type message addressed to NxOnlineConstants.UserId, with a randomly chosen
	/// title and attachment, so repeated clicks give varied server-side data.
	/// </summary>
	IEnumerator TestSendMessage() {

		var type = NorvaNoServerKJ.MessageType.System;
		var userID = NxOnlineConstants.UserId;
		string[] titles = new string[] {"Daily Bonus", "Weekly Bonus", "Open Special Bonus!", "Special Bonus", "2 days login bonus"};
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
		// Length − 1 and never goes out of range.
		string title = titles[UnityEngine.Random.Range(0, titles.Length)];
		string[] ids = new string[] {"it_001001", "it_001002", "it_001003", "it_003001", "it_003002", "it_003003", 
			"cr_000000", "cr_000100", "cr_000202", "cr_000309", "cr_002638"};
		string message = "Test message: " + title + "....";
		string attachID = ids[UnityEngine.Random.Range(0, ids.Length)];
		int attachCount = 1;
		// IDs starting with "it" get a random count from 1 to 3 (Range(1, 4) excludes 4), and
		// every other ID gets 1. For example, "it_001002" may send 2, while "cr_000100" always
		// sends 1. Substring(0, 2) is safe because every listed ID is longer than two characters.
		if (attachID.Substring(0, 2) == "it") {
			attachCount = UnityEngine.Random.Range(1, 4);
		}

		// The message body repeats the chosen title, e.g. "Test message: Daily Bonus....".
		WWW www = NorvaNoServerKJ.SendMessage(userID, type, title, message, attachID, attachCount);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SendMessage(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}
	
	IEnumerator TestMessageList() {
		WWW www = NorvaNoServerKJ.GetMessageList();
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetMessageList(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestReadMessage() {
		// All three message IDs go in one call, and the single response is logged.
		int[] ids = new int[] {62, 68, 69};
		WWW www = NorvaNoServerKJ.ReadMessage(ids);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ReadMessage(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}
	
	IEnumerator TestDeleteMessage() {
		int messageId = 61;
		WWW www = NorvaNoServerKJ.DeleteMessage(messageId);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("DeleteMessage(): " + json);
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}

	IEnumerator TestBestWeekly() {
		// Calls the generic API entry point with an endpoint path instead of a named wrapper; the
		// response is decrypted and logged the same way.
		WWW www = NorvaNoServer.CallGameServerAPI("game/bestWeekly.php");
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("BestWeekly(): " + json);
		}	
	}

	IEnumerator TestLoad() {
		WWW www = NorvaNoServerKJ.Load();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("Load(): " + json);
		}	
	}

	/// <summary>
	/// Two-step save: SaveOtp runs first, and its response is needed by SaveOtpEnd, so the second
	/// request can only start after the first succeeds.
	/// </summary>
	IEnumerator TestSave() {
		int kills = 5;
		int civilKills = 2;
		int combos = 3;
		int distance = 1200;
		int maxDamage = 50;
		int totalDamage = 99;
		int money = 1;
		int submoney = 50;
		int submoney2 = 2;
		string questId = "qt_100101"; 
		bool questClear = true;
		bool bonusClear = false;
		int helperId = 359633241;
		int atkType = 2;
		int rare0 = 3;

		int rare1 = 1;
		int rare2 = 1;

		// Only the quest, clear flags, helper, attack type and the counters passed to SaveOtpEnd
		// reach the server; the other local values set above are not sent.
		WWW www = NorvaNoServerKJ.SaveOtp();
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SaveOtp(): " + json);
		} else {
			DebugHelper.Log(www.error);
			// Stops the coroutine at this point, so a failed SaveOtp never sends SaveOtpEnd.
			yield break;
		}

		www = NorvaNoServerKJ.SaveOtpEnd(www.text, kills, civilKills, combos, distance, maxDamage, totalDamage, 
			questId, questClear, bonusClear, helperId, atkType,
			0,
			new NorvaNoServerKJ.ItemCountPair("it_001001", 15),
			new NorvaNoServerKJ.ItemCountPair("it_001002", 10),
			new NorvaNoServerKJ.ItemCountPair("it_001003", 3)
		);

		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SaveOtpEnd(): " + json);
		} else {
			DebugHelper.Log(www.error);
		}
	}

	IEnumerator TestSaveTutorial() {
		// The tutorial index is taken from the enum and cast to int, so the call sends that
		// member's underlying integer value.
		WWW www = NorvaNoServerKJ.SaveTutorial((int)NorvaNoConstants.GameTutorialIndex.Story);
		yield return www;

		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SaveTutorial(): " + json);
		}
	}

	IEnumerator TestGetSetting() {
		WWW www = NorvaNoServerKJ.GetSetting();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetSetting(): " + json);
		}
	}

	IEnumerator TestGetInformation() {
		// Requests the information with the fixed argument "jp".
		WWW www = NorvaNoServerKJ.GetInformation("jp");
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetInformation(): " + json);
		}
	}

	IEnumerator TestSetNickname() {
		WWW www = NorvaNoServerKJ.SetNickname("hogehoge");
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SetNickname(): " + json);
		} else {
			DebugHelper.Log("SetNickname(): error=" + www.error);
		}
	}

	IEnumerator TestGetUserMoney() {
		// This money test, like the money helpers below, calls NorvaNoServer directly instead of
		// NorvaNoServerKJ.
		WWW www = NorvaNoServer.GetUserMoney();
		yield return www;
	
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetUserMoney(): " + json);
		}	
	}

	// The money tests take the variant: 1 for the first money API, 2 for the second (the "...2()" rows).
	IEnumerator TestMoneyChange() { return _TestMoneyChange(1); }
	IEnumerator TestMoneyChange2() { return _TestMoneyChange(2); }

	/// <summary>
	/// Any value other than 1 selects the second API, so passing 2, or anything else, behaves the
	/// same.
	/// </summary>
	IEnumerator _TestMoneyChange(int submoney) {
		WWW www;
		if (submoney == 1) {
			www = NorvaNoServer.GetMoneyChange();
		} else {
			www = NorvaNoServer.GetMoneyChange2();
		}
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			// Both variants log under this one label, so the console line does not show which API
			// answered.
			DebugHelper.Log("GetMoneyChange2(): " + json);
		}	
	}

	IEnumerator TestChangeMoney() { return _TestChangeMoney(1); }
	IEnumerator TestChangeMoney2() { return _TestChangeMoney(2); }

	/// <summary>
	/// Two-step purchase: the first call sends a fixed product ID, and its decrypted reply must
	/// contain "purchase_id", which the matching End call then sends back.
	/// </summary>
	IEnumerator _TestChangeMoney(int submoney) {
		string moneyId = "6001";
		WWW www;
		if (submoney == 1) {
			www = NorvaNoServer.ChangeMoney(moneyId); // id = product id from iap.getbuylist
		} else {
			www = NorvaNoServer.ChangeMoney2(moneyId); // id = product id from iap.getbuylist
		}
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ChangeMoney2(): " + json);
			// The key is read from the decrypted JSON. If the first request fails, this block is
			// skipped and no End call is made.
			string purchaseId = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
			if (submoney == 1) {
				// The End call is chosen by the same variant as the start call, so variant 1 never
				// mixes with variant 2 endpoints.
				www = NorvaNoServer.ChangeMoneyEnd(purchaseId);
			} else {
				www = NorvaNoServer.ChangeMoney2End(purchaseId);
			}
			yield return www;
			
			if (www.error == null) {
				json = NorvaNoServer.DecryptRJ256(www.text);
				DebugHelper.Log("ChangeMoney2End(): " + json);
			}	
		}
	}

	IEnumerator TestConsumeSubmoney() { return _TestConsumeSubmoney(1); }
	IEnumerator TestConsumeSubmoney2() { return _TestConsumeSubmoney(2); }

	/// <summary>
	/// Same two-step shape as the money change: start, read "otp" from the decrypted reply, then
	/// call the End method for the same variant.
	/// </summary>
	IEnumerator _TestConsumeSubmoney(int submoney) {
		WWW www;
		if (submoney == 1) {
			www = NorvaNoServer.ConsumeSubmoney();
		} else {
			www = NorvaNoServer.ConsumeSubmoney2();
		}
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ConsumeSubmoney2(): " + json);
			string otp = NorvaNoServer.GetKeyFromJson(json, "otp");
			if (submoney == 1) {
				// Sends the literal 2, the otp read from the first reply, and a name string that
				// matches the variant.
				www = NorvaNoServer.ConsumeSubmoneyEnd(2, otp, "consumeSubmoney");
			} else {
				www = NorvaNoServer.ConsumeSubmoney2End(2, otp, "consumeSubmoney2");
			}
			yield return www;
			
			if (www.error == null) {
				json = NorvaNoServer.DecryptRJ256(www.text);
				DebugHelper.Log("ConsumeSubmoney2End(): " + json);
			}
		}
	}
	
	IEnumerator TestAddSubmoney() { return _TestAddSubmoney(1); }
	IEnumerator TestAddSubmoney2() { return _TestAddSubmoney(2); }

	/// <summary>
	/// Mirrors _TestConsumeSubmoney: it reads "otp" from the reply, then calls the End method with
	/// 2, the otp and the variant's name string.
	/// </summary>
	IEnumerator _TestAddSubmoney(int submoney) {
		WWW www;
		if (submoney == 1) {
			www = NorvaNoServer.AddSubmoney();
		} else {
			www = NorvaNoServer.AddSubmoney2();
		}
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("AddSubmoney2(): " + json);
			string otp = NorvaNoServer.GetKeyFromJson(json, "otp");
			if (submoney == 1) {
				www = NorvaNoServer.AddSubmoneyEnd(2, otp, "addSubmoney");
			} else {
				www = NorvaNoServer.AddSubmoney2End(2, otp, "addSubmoney2");
			}
			yield return www;
			
			if (www.error == null) {
				json = NorvaNoServer.DecryptRJ256(www.text);
				DebugHelper.Log("AddSubmoney2End(): " + json);
			}
		}	
	}

	IEnumerator TestGet3Cards() {
		DebugHelper.Log("TestGet3Cards()");

		// Logs its own name before the request, so a failed call, which logs nothing else, still
		// leaves a trace.
		WWW www = NorvaNoServerKJ.Get3Cards(0);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("Get3Cards(): " + json);
		}
	}

	IEnumerator TestShuffleCards() {
		DebugHelper.Log("TestShuffleCards()");

		int curId1 = 5028;
		int curId2 = 5031;
		int curId3 = 5032;
		bool keep1 = false;
		bool keep2 = false;
		bool keep3 = false;
		WWW www;
		// All three keep flags are false, so the call sends all three fixed card IDs with keep set
		// to false.
		www = NorvaNoServerKJ.ShuffleCards(curId1, keep1, curId2, keep2, curId3, keep3);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("ShuffleCards(): " + json);
		
		}
	}

	IEnumerator TestBuyGachaAsync() {
		// Second stage: "purchase_id" is read from the decrypted reply and passed to
		// BuyGachaAsync_end, which runs only if the first request succeeded.
		WWW www = NorvaNoServerKJ.BuyGachaAsync(2001); // default gacha id (any will be ok)
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("BuyGachaAsync(): " + json);
			string purchaseId = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
			www = NorvaNoServerKJ.BuyGachaAsync_end(purchaseId);
			yield return www;
			if (www.error == null) {
				json = NorvaNoServer.DecryptRJ256(www.text);
				DebugHelper.Log("BuyGachaAsync_end(): " + json);
				
			}
		}
	}
	
	IEnumerator TestSellUserCard() {
		List<int> ids = new List<int>();
		ids.Add(1242);
		ids.Add(1243);
		// Both card IDs go in one request. The reply is logged raw, then its "cards" entries are
		// logged one per line.
		WWW www = NorvaNoServerKJ.SellUserCard(ids);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SellUserCard(): " + json);

			List<Dictionary<string, string>> dictList = new List<Dictionary<string, string>>();
			// The "cards" argument makes the parser read the list under that key, unlike the
			// card-list helper, which passes no key.
			NorvaNoServerKJ.GetListOfDictionaryFromJson(dictList, json, "cards");
						
			int count = 0;
			foreach (Dictionary<string, string> dict in dictList) {
				string log = count + ": ";
				foreach (KeyValuePair<string, string> kvp in dict) {
					log += kvp.Key + ":" + kvp.Value + ", ";
				}
				DebugHelper.Log(log);
				count++;
			}
		}	
	}
	
	IEnumerator TestFuseUserCard() {
		int baseId = 13615;
		int mat1 = 13616;
		int mat2 = 13617;
		int mat3 = 13618;
		// One base card and three material card IDs, sent together in a single request.
		WWW www = NorvaNoServerKJ.FuseUserCard(baseId, mat1, mat2, mat3);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("FuseUserCard(): " + json);

			List<Dictionary<string, string>> dictList = new List<Dictionary<string, string>>();
			NorvaNoServerKJ.GetListOfDictionaryFromJson(dictList, json, "cards");
			int count = 0;
			foreach (Dictionary<string, string> dict in dictList) {
				string log = count + ": ";
				foreach (KeyValuePair<string, string> kvp in dict) {
					log += kvp.Key + ":" + kvp.Value + ", ";
				}
				DebugHelper.Log(log);
				count++;
			}
		} else {
			DebugHelper.Log("Error: " + www.error);
		}
	}	

	IEnumerator TestGetGachaList() {
		WWW www = NorvaNoServerKJ.GetGachaList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetGachaList(): " + json);

		}
	}

	IEnumerator TestGetUserTCards() {
		WWW www = NorvaNoServerKJ.GetUserTCards();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetUserTCards(): " + json);
			
		}	
	}
	
	IEnumerator TestAddUserTCards() {
		// rare is 0 to 3 and count is 1 or 2, because Range excludes its int upper bound; both are
		// logged before sending, so the request can be matched with its reply.
		int rare = UnityEngine.Random.Range(0, 4);
		int count = UnityEngine.Random.Range(1, 3);
		DebugHelper.Log("AddUserTCards: rare=" + rare + " x" + count);
		WWW www = NorvaNoServerKJ.AddUserTCards(rare, count);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("AddUserTCards(): " + json);
			
		}	
	}

	IEnumerator TestCheckSlots() {
		WWW www = NorvaNoServerKJ.CheckSlots();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("CheckSlots(): " + json);
			
		}
	}

	
	IEnumerator TestStartSlot() {
		// Both arguments are fixed literals, so every click sends the same request.
		WWW www = NorvaNoServerKJ.StartSlot(0, 2); 
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("StartSlot(): " + json);
			
		}
		
	}
	
	IEnumerator TestSkipSlot() {
		WWW www = NorvaNoServerKJ.SkipSlot(0); 
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("SkipSlot(): " + json);
			
		} else {
			DebugHelper.Log("SkipSlot(): error: " + www.error);	
		}
	}
	
	/// <summary>
	/// The default of 1 is never used from the menu, because both wrappers pass an explicit slot
	/// ID.
	/// </summary>
	IEnumerator _TestBuySlot(int slotId = 1) {
		DebugHelper.Log("BuySlot(): slotId=" + slotId);
		WWW www = NorvaNoServerKJ.BuySlot(slotId); 
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("BuySlot(): " + json);
			
		} else {
			DebugHelper.Log("BuySlot(): error: " + www.error);	
		}
	}

	IEnumerator TestBuySlot1() {
		// Starts the helper and returns at once, like the other wrappers, so OnGUI can start it by
		// name.
		StartCoroutine(_TestBuySlot(1));
		yield break;
	}
	
	IEnumerator TestBuySlot2() {
		StartCoroutine(_TestBuySlot(2));
		yield break;
	}
	
	IEnumerator TestGetTGacha() {
		// Two-step: the "purchase_id" from GetTGacha's reply finishes the purchase through the
		// same BuyGachaAsync_end call that the gacha test uses.
		WWW www = NorvaNoServerKJ.GetTGacha(0); 
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("GetTGacha(): " + json);
			
			string purchaseId = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
			www = NorvaNoServerKJ.BuyGachaAsync_end(purchaseId);
			yield return www;
			if (www.error == null) {
				json = NorvaNoServer.DecryptRJ256(www.text);
				DebugHelper.Log("GetTGachaEnd(): " + json);
				
			}
		} else {
			DebugHelper.Log(www.error);			
		}
	}
	
	/// <summary>
	/// The flag chooses between the two request methods; both send the same Migi ID and card IDs,
	/// and both results are logged under the "EducateMigi()" label.
	/// </summary>
	IEnumerator _TestEducateMigi(bool noDelete) {
		int migiId = 2;
		int[] ids = new int[] { 5022, 5023, 5026, 5027 };
		WWW www;
		if (noDelete) {
			www = NorvaNoServerKJ.EducateMigiNoDelete(migiId, ids);
		} else {
			www = NorvaNoServerKJ.EducateMigi(migiId, ids);
		}
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("EducateMigi(): " + json);
		} else {
			DebugHelper.Log("EducateMigi(): error: " + www.error);
		}
		
	}
	
	IEnumerator TestEducateMigi() {
		StartCoroutine(_TestEducateMigi(false));
		yield break;
	}
	
	IEnumerator TestEducateMigiNoDelete() {
		StartCoroutine(_TestEducateMigi(true));
		yield break;
	}
	
	IEnumerator TestGetItemList() {
		WWW www = NorvaNoServerKJ.GetItemList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetItemList(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	IEnumerator TestGetTransferCode() {
		WWW www = NorvaNoServer.GetTransferCode();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			// The transfer-code, transfer-account and item-list tests all log under the
			// "TestGetItemList()" label.
			DebugHelper.Log("TestGetItemList(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	
	IEnumerator TestTransferAccount() {
		// The code string is sent exactly as written.
		string code = "YOUR_TRANSFER_CODE";
		WWW www = NorvaNoServer.TransferAccount(code);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetItemList(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	IEnumerator TestFBInit() {
		// The two static methods below are passed as callbacks for init completion and for the
		// game being hidden or shown.
		NxFacebook.Init(OnInitComplete, OnHideUnity);
		yield break;
	}

	IEnumerator TestSetFBLogin() {
		NxFacebook.Login(LoginCallback);
		yield break;
	}

	IEnumerator TestInviteFBFriend() {
		NxFacebook.InviteFriend("title test", "message");
		yield break;
	}

	IEnumerator TestPostFBFeed() {
		// The empty string is passed as-is in the fifth argument; the result arrives later through
		// FBResultCallback, not in this coroutine.
		NxFacebook.PostFeed("http://www.friendsmash.com/images/logo_large.jpg",
		                    "http://www.studio.example", "link Name", "linkCaption test", string.Empty, FBResultCallback);
		yield break;
	}
	
	IEnumerator TestPostFBMsg() {
		NxFacebook.PostMessage("wwwwwwwww", FBResultCallback);
		yield break;
	}

	IEnumerator TestPostFBScreenshot() {
		// Starts the capture coroutine and returns at once, so the upload happens later,
		// independently of this wrapper.
		StartCoroutine(TakeScreenshotCoroutine());
		yield break;
	}

	IEnumerator TakeScreenshotCoroutine() {
		// Waits until the end of the current frame, so GetScreenshot runs after the frame has
		// finished rendering, and then posts the returned bytes as a photo.
		yield return new WaitForEndOfFrame();
		
		byte[] screenshot = NxFacebook.GetScreenshot();
		NxFacebook.PostPhoto(screenshot, "test......test", FBResultCallback);
	}

	IEnumerator TestPostFBScore() {
		// The score goes out with a null callback, so nothing here logs its outcome.
		NxFacebook.SetScore(2000, null);
		yield break;
	}

	/// <summary>
	/// Contains no yield, so it is not an iterator: Logout runs as soon as the method is called,
	/// and it returns null.
	/// </summary>
	IEnumerable TestSetFBLogout() {
		NxFacebook.Logout();
		return null;
	}

	IEnumerator TestScCapture() {
		NxSocialNetwork.takeScreenshot();
		yield break;
	}

	IEnumerator TestScShareMsg() {
		// Passes a text and a URL to the share call; the image variant below adds a file path.
		NxSocialNetwork.SocialConnectorShare("Social Connector を導入", "https://github.com/anchan828/social-connector");
		yield break;
	}

	IEnumerator TestScShareImgMsg() {
		// The path is built under Application.persistentDataPath; this method does not check
		// whether a file exists there.
		string path = Application.persistentDataPath + "/image.png";
		NxSocialNetwork.SocialConnectorShare("Social Connector を導入", "https://github.com/anchan828/social-connector", path);
		yield break;
	}
	
	IEnumerator TestScShareFBMsg() {
		NxSocialNetwork.SocialConnectorShareFacebook("test message test");
		yield break;
	}

	IEnumerator TestScShareTwitterMsg() {
		NxSocialNetwork.SocialConnectorShareTwitter("test message test");
		yield break;
	}

	IEnumerator TestScShareLineMsg() {
		DebugHelper.Log("test share line");
		NxSocialNetwork.SocialConnectorShareLine("test message test");
		yield break;
	}

	IEnumerator TestAuShareTwitterMsg() {
		// The message is logged before the URL-based share call receives it.
		string message = "test #hashtag";
		DebugHelper.Log(message);
		NxSocialNetwork.OpenUrlTwitter(message);
		yield break;
	}
	
	IEnumerator TestAuShareLineMsg() {
		string message = "test";
		DebugHelper.Log(message);
		NxSocialNetwork.OpenUrlLine(message);
		yield break;
	}

	IEnumerator TestAuShareMailMsg() {
		NxSocialNetwork.OpenUrlMail("test subject", "test content");
		yield break;
	}

	public static void OnInitComplete() {
		// Static so it can be passed to NxFacebook.Init without an instance; it logs FB.IsLoggedIn
		// at the time init completes.
		DebugHelper.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
	}
	
	public static void OnHideUnity(bool isGameShown) {
		DebugHelper.Log("Is game showing? " + isGameShown);
	}

	static void FBResultCallback(FBResult result) {
		// Concatenating a null Error gives an empty string in C#, so a call without an error logs
		// ": " followed by the text.
		DebugHelper.Log (result.Error + ": " + result.Text);
	}
	
	static void LoginCallback(FBResult result) {
		// A login check comes first: when logged in, "Logged In" is logged even if Error is set.
		// When not logged in and Error is null, nothing is logged.
		if (FB.IsLoggedIn) {
			DebugHelper.Log ("Logged In");
			
		} else if (result.Error != null) {
			DebugHelper.Log ("Failed");
			
		}	
	}

	//buy item
	IEnumerator TestBuyItemShop() {
		// Sends a fixed item ID with a quantity of 1; this test and the next three shop tests log
		// under the "TestGetItemList2()" label.
		WWW www = NorvaNoServerKJ.BuyItemShop("is_100001", 1);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetItemList2(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	//use item
	IEnumerator TestConsumeItemShop() {
		// Same as the buy test, but with a different fixed ID and a quantity of 1.
		WWW www = NorvaNoServerKJ.ConsumeItemShop("is_000001", 1);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetItemList2(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	//get list
	IEnumerator TestGetItemShopList() {
		WWW www = NorvaNoServerKJ.GetItemShopList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetItemList2(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	//get user list 
	IEnumerator TestUserItemShopList() {
		WWW www = NorvaNoServerKJ.GetUserItemShopList();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetItemList2(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	//add support
	IEnumerator TestAddSupport() {
		// Sends the fixed text "testtest" as the request's only argument.
		WWW www = NorvaNoServerKJ.AddSupport("testtest");
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestAddSupport(): " + json);
		
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	//get support list
	IEnumerator TestGetSupportList() {
		// Both numbers are fixed arguments passed unchanged on every click.
		WWW www = NorvaNoServerKJ.GetSupportList(1, 50);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetSupportList(): " + json);

		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}

	IEnumerator TestGetSupport() {
		// Fixed support ID passed unchanged; the reply is logged raw, with no parsing.
		int supportId = 4073;
		WWW www = NorvaNoServerKJ.GetSupport(supportId);
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetSupport(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}
	
	IEnumerator TestGetSupportCount() {
		WWW www = NorvaNoServerKJ.GetSupportCount();
		yield return www;
		
		if (www.error == null) {
			string json = NorvaNoServer.DecryptRJ256(www.text);
			DebugHelper.Log("TestGetSupportCount(): " + json);
			
		} else {
			DebugHelper.Log("error: " + www.error);
			
		}
	}
}
