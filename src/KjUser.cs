using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// The player's session and the game-server calls. Its coroutines run on the singleton object,
/// which lives across scenes.
/// </summary>
public class KjUser : Common.MonoSingleton<KjUser>
{
	public delegate WWW NetworkAPI();

	private const int MaintenanceCode = 100;

	public static BaseUser User;
	public static bool OfflineMode;
	// The tutorial turns the error dialog off while it runs.
	public static bool ShowDialogInNetworkError = true;
	// True during the player's first run through the opening story: the main menu then skips its
	// start-up, and the story's end clears it.
	public static bool FirstPlay;

	// The scene that gives the day's login bonus.
	public const string LoginBonusScene = "LoginBonus";
	// The shop's code for the stamina refill.
	private const int StaminaShop = 4;

	public static StatusBar StatusBar;
	// The day's login bonus, from the main menu to the bonus scene, which takes it.
	public static BaseLoginBonus LoginBonus;
	// What the end of the first-run tutorial gave, to be shown on the main menu.
	public static List<BaseReward> TutorialRewards;
	public static List<BaseEvent> Events = new List<BaseEvent>();
	public static List<BaseStory> Storys = new List<BaseStory>();
	// The scenario the Story scene plays next.
	public static string CurrentDialogId;
	public static BaseEvent CurrentEvent;
	public static BaseStory CurrentStory;
	public static BaseQuest CurrentQuest;
	// The run: the battle cards dealt for it and the helper taken along (null without one).
	public static List<BaseCard> BattleCards = new List<BaseCard>();
	public static BaseFriend Friend;
	// The user's values before the last save, to show what it changed.
	public static int LastExp;
	public static int LastPlv;
	public static int LastStamina;
	public static int LastFriendCount;
	public static int LastCardCount;
	// The quest of a free run.
	public static BaseQuest FreeRunQuest;
	// The quest of the first-run tutorial.
	public static BaseQuest TutorialQuest;
	// The login bonus is asked for and the news shown once a session, at the first main menu.
	private static bool loginBonusChecked;
	private static bool topicShown;

	// The master data, read by ReadJsonFromFile.Read: each row keyed by its primary field, then
	// column name to value.
	public static Dictionary<string, Dictionary<string, string>> Settings;
	public static Dictionary<string, Dictionary<string, string>> Stages;
	public static Dictionary<string, Dictionary<string, string>> Cards;
	public static Dictionary<string, Dictionary<string, string>> Items;
	public static Dictionary<string, Dictionary<string, string>> ItemSpawns;
	public static Dictionary<string, Dictionary<string, string>> Enemies;
	public static Dictionary<string, Dictionary<string, string>> EnemySpawns;
	public static Dictionary<string, Dictionary<string, string>> Obstacles;
	public static Dictionary<string, Dictionary<string, string>> ObstacleSpawns;
	public static Dictionary<string, Dictionary<string, string>> PlayerExps;
	public static Dictionary<string, Dictionary<string, string>> MigiExps;
	public static Dictionary<string, Dictionary<string, string>> TreasureSpawn;
	public static Dictionary<string, Dictionary<string, string>> Dialogues;
	public static Dictionary<string, Dictionary<string, string>> CardExps;

	public static string GetSettingValue(string key)
	{
		return Settings[key]["value"];
	}

	/// <summary>
	/// Downloads the master data that is newer on the server, loads the user, and then reads the
	/// tables and gets the free run and tutorial quests. Without a user (maintenance) the tables are
	/// left unread.
	/// </summary>
	public static IEnumerator InitRoutine()
	{
		yield return instance.StartCoroutine(DownloadGameData.DownloadJsonData());
		yield return instance.StartCoroutine(LoadRoutine());
		if (User != null)
		{
			ReadJsonFromFile.Read();
			yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.GetSpecialQuests, (string json) =>
			{
				Dictionary<string, object> entry = JsonHelper.GetEntry(json) as Dictionary<string, object>;
				FreeRunQuest = BaseQuest.DictToObject(JsonHelper.GetDict(entry, "free_run"));
				TutorialQuest = BaseQuest.DictToObject(JsonHelper.GetDict(entry, "tutorial"));
			}));
		}
	}

	/// <summary>
	/// Loads the user again from the server, and shows it.
	/// </summary>
	public static IEnumerator LoadRoutine()
	{
		yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.Load, (string json) => User = BaseUser.JsonToObject(json)));
		RefreshStatus();
	}

	/// <summary>
	/// Calls the API once, and runs onMaintenanceOver when the server answers with a code other
	/// than maintenance.
	/// </summary>
	public static IEnumerator CheckMaintenanceRoutine(NetworkAPI api, Action onMaintenanceOver)
	{
		WWW www = api();
		yield return www;
		if (www.error == null && NorvaNoServer.GetKeyFromJson(NorvaNoServer.DecryptRJ256(www.text), "code") != MaintenanceCode.ToString())
		{
			onMaintenanceOver();
		}
	}

	/// <summary>
	/// Shows the user on the status bar, when there is one.
	/// </summary>
	public static void RefreshStatus()
	{
		if (StatusBar != null)
		{
			StatusBar.Refresh();
		}
	}

	/// <summary>
	/// Opens the stamina refill of the shop.
	/// </summary>
	public static void BuyStamina()
	{
		ShopController.CreateShop(StaminaShop);
	}

	/// <summary>
	/// True when the player has the crystals; otherwise says they are short and offers the crystal
	/// shop.
	/// </summary>
	public static bool CheckMoney(int price)
	{
		return CheckBalance(User.money, price, "short_Crystal", CrystalShop);
	}

	/// <summary>
	/// Buys a full stamina for a crystal, loads the user again and shows it; the communicating
	/// panel goes at the end.
	/// </summary>
	public static IEnumerator RecoverStaminaRoutine()
	{
		yield return instance.StartCoroutine(NorvaNoServerKJ.UpgradeStamina());
		yield return instance.StartCoroutine(LoadRoutine());
		RefreshStatus();
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
	}

	/// <summary>
	/// The experience at which the level starts (PlayerExps: lv, exp), or -1 past the last level.
	/// </summary>
	private static int LevelStartExp(int plv)
	{
		Dictionary<string, string> row;
		int exp;
		if (PlayerExps != null && PlayerExps.TryGetValue(plv.ToString(), out row) && int.TryParse(row["exp"], out exp))
		{
			return exp;
		}
		return -1;
	}

	/// <summary>
	/// The experience from the start of the level to the next; 0 at the last level.
	/// </summary>
	public static int GetExpMax(int plv)
	{
		int next = LevelStartExp(plv + 1);
		return next < 0 ? 0 : next - Math.Max(LevelStartExp(plv), 0);
	}

	/// <summary>
	/// The experience gained since the start of the level.
	/// </summary>
	public static int GetExp(int plv, int pexp)
	{
		return pexp - Math.Max(LevelStartExp(plv), 0);
	}

	/// <summary>
	/// The experience still needed for the next level; 0 at the last level.
	/// </summary>
	public static int GetExpMinus(int plv, int pexp)
	{
		int next = LevelStartExp(plv + 1);
		return next < 0 ? 0 : Math.Max(next - pexp, 0);
	}

	/// <summary>
	/// How far the level is done, from 0 to 1 (1 at the last level).
	/// </summary>
	public static float GetExpPercent(int plv, int pexp)
	{
		int max = GetExpMax(plv);
		return max <= 0 ? 1f : Mathf.Clamp01((float)GetExp(plv, pexp) / max);
	}

	/// <summary>
	/// The level that the total experience reaches.
	/// </summary>
	public static int GetLvlForExp(int pexp)
	{
		int lv = 1;
		int start;
		while ((start = LevelStartExp(lv + 1)) >= 0 && start <= pexp)
		{
			lv++;
		}
		return lv;
	}

	/// <summary>
	/// Opens the news on the main menu, once a session.
	/// </summary>
	public static void ShowTopic()
	{
		MainMenuController menu = FindObjectOfType<MainMenuController>();
		if (!topicShown && menu != null)
		{
			topicShown = true;
			menu.NewsIconClick();
		}
	}

	/// <summary>
	/// Asks for the day's login bonus, once a session; when there is one, LoginBonus holds it and
	/// the bonus scene opens.
	/// </summary>
	public static IEnumerator ShowLoginBonusRoutine()
	{
		if (loginBonusChecked)
		{
			yield break;
		}
		loginBonusChecked = true;
		yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.GetLoginBonus, (string json) => LoginBonus = BaseLoginBonus.JsonToObject(json)));
		if (LoginBonus != null)
		{
			ScreenTransition.LoadLevel(LoginBonusScene, 0.5f);
		}
	}

	/// <summary>
	/// After the first-run tutorial (tutorial step NoNeed): shows what it gave, then moves the
	/// step on to Reward, so that the first-time help is not shown again.
	/// </summary>
	public static IEnumerator ShowTutorialBonusRoutine()
	{
		if (User.tutorial != (int)KjTutorial.TutorialStep.NoNeed)
		{
			yield break;
		}
		if (TutorialRewards != null && TutorialRewards.Count > 0)
		{
			TutorialRewardDialog dialog = TutorialRewardDialog.Show(TutorialRewards);
			TutorialRewards = null;
			while (dialog != null)
			{
				yield return null;
			}
		}
		User.tutorial = (int)KjTutorial.TutorialStep.Reward;
		yield return instance.StartCoroutine(KjTutorial.SaveTutorialRoutine(User.tutorial));
	}

	public static IEnumerator GetEventListRoutine()
	{
		yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.GetEventList, (string json) => Events = BaseEvent.JsonToList(json)));
	}

	public static IEnumerator GetStoryListRoutine()
	{
		yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.GetStoryList, (string json) => Storys = BaseStory.JsonToList(json)));
	}

	public static IEnumerator GetStoryDetailsRoutine(BaseStory story)
	{
		yield return instance.StartCoroutine(CallAPIRoutine(() => NorvaNoServerKJ.GetStoryDetails(story.Id), (string json) => story.Quests = BaseQuest.JsonToList(json)));
	}

	public static IEnumerator GetEventDetailsRoutine(BaseEvent baseEvent)
	{
		yield return instance.StartCoroutine(CallAPIRoutine(() => NorvaNoServerKJ.GetEventDetails(baseEvent.Id), (string json) => baseEvent.Quests = BaseQuest.JsonToList(json)));
	}

	/// <summary>
	/// Deals the three battle cards of the next run (card/get3Cards.php, by the quest's number).
	/// </summary>
	public static IEnumerator Get3CardsRoutine()
	{
		string digits = CurrentQuest != null && CurrentQuest.quest_id != null ? System.Text.RegularExpressions.Regex.Replace(CurrentQuest.quest_id, "[^0-9]", "") : string.Empty;
		int questNumber;
		int.TryParse(digits, out questNumber);
		yield return instance.StartCoroutine(CallAPIRoutine(() => NorvaNoServerKJ.Get3Cards(questNumber), (string json) =>
		{
			List<object> cards = JsonHelper.GetEntry(json) as List<object>;
			if (cards != null)
			{
				BattleCards = BaseCard.ParseList(cards);
			}
		}));
	}

	/// <summary>
	/// True when the player has the stamina for the quest; otherwise says so and offers the
	/// stamina refill.
	/// </summary>
	public static bool CheckStamina(BaseQuest quest)
	{
		if (User.sta >= quest.required_stamina)
		{
			return true;
		}
		KjConfirmDialog dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		dialog.Title = Localization.instance.Get("Common_Dialog_Title");
		dialog.Content = Localization.instance.Get("short_Stamina");
		dialog.Confirmd = BuyStamina;
		return false;
	}

	public static bool IsFreeRun()
	{
		return CurrentQuest != null && CurrentQuest == FreeRunQuest;
	}

	/// <summary>
	/// Calls the API and hands the reply to onSuccess: the decrypted JSON, or the raw text when
	/// isAuth is false.
	/// </summary>
	public static IEnumerator CallAPIRoutine(NetworkAPI api, Action<string> onSuccess, bool isAuth = true)
	{
		WWW reply = null;
		yield return instance.StartCoroutine(CallAPIRoutine(api, (WWW www) => reply = www));
		if (reply != null && onSuccess != null)
		{
			onSuccess(isAuth ? NorvaNoServer.DecryptRJ256(reply.text) : reply.text);
		}
	}

	/// <summary>
	/// Calls the API until it answers. A network error shows the error dialog, whose OK calls again;
	/// with the dialog turned off the call ends without an answer. Code 100 opens the maintenance
	/// screen. Any other answer, result false included, goes to onSuccess, and the request is no
	/// longer kept for replay.
	/// </summary>
	public static IEnumerator CallAPIRoutine(NetworkAPI api, Action<WWW> onSuccess)
	{
		while (true)
		{
			WWW www = api();
			yield return www;

			if (www.error == null)
			{
				string json = NorvaNoServer.DecryptRJ256(www.text);
				if (!string.IsNullOrEmpty(json) && NorvaNoServer.GetKeyFromJson(json, "code") == MaintenanceCode.ToString())
				{
					DebugHelper.Log("CallAPIRoutine: maintenance");
					Maintenance.Show();
					yield break;
				}
				yield return instance.StartCoroutine(NorvaNoAPIRecover.RemoveRequest(www));
				if (onSuccess != null)
				{
					onSuccess(www);
				}
				yield break;
			}

			DebugHelper.Log("CallAPIRoutine: " + www.error);
			if (!ShowDialogInNetworkError)
			{
				yield break;
			}

			bool answered = false;
			KjConfirmDialog dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
			dialog.Title = Localization.instance.Get("Common_Dialog_Title");
			dialog.Content = Localization.instance.Get(NxWWW.GetErrorCode(www.error));
			dialog.Confirmd = () => answered = true;
			while (!answered)
			{
				yield return null;
			}
			// The retry keeps its own copy for replay, so the failed attempt's goes.
			yield return instance.StartCoroutine(NorvaNoAPIRecover.RemoveRequest(www));
		}
	}

	// Shop: the coin and shard checks; what is short is offered in its shop, as the gacha does.
	private const int CrystalShop = 1;
	private const int CoinShop = 2;
	private const int ShardShop = 3;

	/// <summary>
	/// True when the player has the coins; otherwise offers the coin shop.
	/// </summary>
	public static bool CheckSubMoney(int price)
	{
		return CheckBalance(User.submoney, price, "SHOP_GOLD_BUY_MESSAGE", CoinShop);
	}

	/// <summary>
	/// True when the player has the shards; otherwise offers the shard shop.
	/// </summary>
	public static bool CheckSubMoney2(int price)
	{
		return CheckBalance(User.submoney2, price, "CardOpen_short_Loupe", ShardShop);
	}

	/// <summary>
	/// Enough: true. Short: the communicating panel goes, and a dialog says so; its OK opens the
	/// shop of that money.
	/// </summary>
	private static bool CheckBalance(int balance, int price, string shortKey, int shopCode)
	{
		if (balance >= price)
		{
			return true;
		}
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		KjConfirmDialog dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		dialog.Title = Localization.instance.Get("Common_Dialog_Title");
		dialog.Content = Localization.instance.Get(shortKey);
		dialog.Confirmd = () => ShopController.CreateShop(shopCode);
		return false;
	}

	// Cards: the owned cards, the coin check, the fuse and educate costs, Migi's exp table.
	public static List<BaseCard> OwnCards = new List<BaseCard>();
	// True once the owned cards have been loaded this session.
	public static bool OwnCardInited;
	// The card box is extended by the shop at most this many times (PlayerPrefs "ExtensionCount").
	private const int CardBoxExtensionMax = 10;
	// Coins a fuse costs for each material, times the base card's level.
	private const int FuseCostPerLevel = 100;
	// Coins an educate costs for each card, times the sum of Migi's six levels.
	private const int EducateCostPerLevel = 10;

	public static int OwnCardCount
	{
		get { return OwnCards.Count; }
	}

	/// <summary>
	/// Loads the owned cards; a refused reply leaves them as they were.
	/// </summary>
	public static IEnumerator GetUserCardListRoutine()
	{
		yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.GetUserCardList, (string json) =>
		{
			List<object> entry = JsonHelper.GetEntry(json) as List<object>;
			if (entry != null)
			{
				OwnCards = BaseCard.ParseList(entry);
				OwnCardInited = true;
			}
		}));
	}

	/// <summary>
	/// True when the card box cannot be extended any more.
	/// </summary>
	public static bool isCardBoxExtension()
	{
		return PlayerPrefs.GetInt("ExtensionCount", 0) >= CardBoxExtensionMax;
	}

	private static int CardCount(BaseCard[] cards)
	{
		return Array.FindAll(cards, card => card != null).Length;
	}

	/// <summary>
	/// The coins a fuse costs: for each material, the base card's level times FuseCostPerLevel.
	/// </summary>
	public static int GetFuseCost(BaseCard origin, BaseCard[] cards)
	{
		return origin == null ? 0 : FuseCostPerLevel * origin.lv * CardCount(cards);
	}

	/// <summary>
	/// The coins feeding the cards to Migi costs: for each card, the sum of its six levels times
	/// EducateCostPerLevel.
	/// </summary>
	public static int GetEducateCost(BaseMigy migy, BaseCard[] cards)
	{
		if (migy == null)
		{
			return 0;
		}
		int levels = 0;
		foreach (int lv in migy.Levels)
		{
			levels += lv;
		}
		return EducateCostPerLevel * levels * CardCount(cards);
	}

	/// <summary>
	/// The experience at which Migi's level starts (MigiExps: lv, exp), or -1 past the last level.
	/// </summary>
	private static int MigiLevelStartExp(int lv)
	{
		Dictionary<string, string> row;
		int exp;
		if (MigiExps != null && MigiExps.TryGetValue(lv.ToString(), out row) && int.TryParse(row["exp"], out exp))
		{
			return exp;
		}
		return -1;
	}

	/// <summary>
	/// The experience at which Migi reaches its last level.
	/// </summary>
	public static int GetMigiExpLimit()
	{
		int lv = 1;
		while (MigiLevelStartExp(lv + 1) >= 0)
		{
			lv++;
		}
		return Math.Max(MigiLevelStartExp(lv), 0);
	}

	/// <summary>
	/// The experience gained since the start of the level.
	/// </summary>
	public static int GetMigiExp(int lv, int exp)
	{
		return exp - Math.Max(MigiLevelStartExp(lv), 0);
	}

	/// <summary>
	/// The experience from the start of the level to the next; 0 at the last level.
	/// </summary>
	public static int GetMigiExpMax(int lv)
	{
		int next = MigiLevelStartExp(lv + 1);
		return next < 0 ? 0 : next - Math.Max(MigiLevelStartExp(lv), 0);
	}

	/// <summary>
	/// How far the level is done, from 0 to 1 (1 at the last level).
	/// </summary>
	public static float GetMigiExpPercent(int lv, int exp)
	{
		int max = GetMigiExpMax(lv);
		return max <= 0 ? 1f : Mathf.Clamp01((float)GetMigiExp(lv, exp) / max);
	}

	/// <summary>
	/// The level that the experience reaches from the level lv.
	/// </summary>
	public static int GetMigiLvFromExp(int lv, int exp)
	{
		int start;
		while ((start = MigiLevelStartExp(lv + 1)) >= 0 && start <= exp)
		{
			lv++;
		}
		return lv;
	}
}
