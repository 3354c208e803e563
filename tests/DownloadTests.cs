// After login: the master data and asset download, the game's start and maintenance (issue: master
// data and asset download, then into the game).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Signs a player up or restarts under a GameHost and checks the startup path. That path covers the
/// table download driven by the version list from getGameDataTable_New, the paged card master kept
/// in PlayerPrefs, the asset-bundle screen with its progress and tips, the loaded user, and the
/// maintenance screen. Reply files in the data folder set what the server answers, and each test
/// rewrites the version list or a reply before the login that reads it. Request counts per endpoint
/// show what a second start fetches again.
/// </summary>
public class DownloadTests
{
	/// <summary>
	/// An empty notice list, written before each sign-up.
	/// </summary>
	private const string NoNotices = "{\"result\":true,\"entry\":[]}";
	/// <summary>
	/// The maintenance test writes this refused reply for both the user load and the stamina check.
	/// </summary>
	private const string MaintenanceReply = "{\"result\":false,\"code\":100}";

	/// <summary>
	/// Each of these endpoints is fetched once on first login and not again while its version is
	/// unchanged.
	/// </summary>
	private static readonly string[] Tables =
	{
		"game/getSetting.php", "item/getItemList.php", "item/getItemSpawnData.php", "game/getEnemyData.php",
		"game/getEnemySpawnData.php", "stage/getStages.php", "game/getObstacleData.php", "game/getObstacleSpawnData.php",
		"game/getPlayerExpData.php", "game/getMigiExpData.php", "stage/getTreasureSpawnData.php", "login/getDialogue.php",
		"game/getCardExpData.php"
	};

	// ManagedAssetBundle is internal to the game.
	private static void SetAssetScreen(string field, string value)
	{
		// ManagedAssetBundle is reached by name through the game's assembly. SetValue with a null
		// target sets a static field.
		typeof(KjUser).Assembly.GetType("ManagedAssetBundle").GetField(field).SetValue(null, value);
	}

	private static void SignUpAndStart(GameHost game)
	{
		game.WriteData("api/login/getInformation.php.json", NoNotices);
		game.SignUp("Shinichi");
		game.Until(() => Application.loadedLevelName == "MainMenu", 30f);
	}

	private static void StartAgain(GameHost game)
	{
		// Launch with no scene relaunches the game, and the start button logs in again with the
		// stored account.
		game.Launch();
		game.Tap("TapStartButton");
		game.Until(() => Application.loadedLevelName == "MainMenu", 30f);
	}

	private static string CardPage(int count, params string[] ids)
	{
		// Builds one getCardList page. For example, CardPage(1, "cr_000001") gives
		// {"count":1,"result":true,"entry":[{"card_id":"cr_000001","rare":"1"}]}.
		return "{\"count\":" + count + ",\"result\":true,\"entry\":[" +
			string.Join(",", Array.ConvertAll(ids, id => "{\"card_id\":\"" + id + "\",\"rare\":\"1\"}")) + "]}";
	}

	[Fact]
	public void FirstLoginDownloadsEveryTableAndASecondStartNothingNew()
	{
		using (GameHost game = new GameHost())
		{
			SignUpAndStart(game);
			foreach (string table in Tables)
			{
				Assert.Equal(1, game.Requests(table));
			}
			// Page 1 holds the cards, page 2 answers count 0.
			Assert.Equal(2, game.Requests("card/getCardList.php"));
			Assert.True(PlayerPrefs.HasKey("Card_Data1"));
			Assert.False(PlayerPrefs.HasKey("Card_Data2"));
			// The Setting_Data version from the version list is stored, which is what lets a
			// second start skip unchanged tables.
			Assert.Equal(1, PlayerPrefs.GetInt("Setting_Data_Version"));

			StartAgain(game);
			// The second start asks for the version list again. With the same versions it fetches
			// no table and no card page.
			Assert.Equal(2, game.Requests("login/getGameDataTable_New.php"));
			foreach (string table in Tables)
			{
				Assert.Equal(1, game.Requests(table));
			}
			Assert.Equal(2, game.Requests("card/getCardList.php"));
		}
	}

	[Fact]
	public void TablesAreReadIntoKjUserAndTheCardMasterIsCached()
	{
		using (GameHost game = new GameHost())
		{
			SignUpAndStart(game);
			Assert.Equal("5", KjUser.GetSettingValue("Continue_Cost"));
			Assert.Equal("Stage 1", KjUser.Stages["1"]["title"]);
			Assert.Equal("700", KjUser.PlayerExps["5"]["exp"]);
			Assert.Equal("en_900001", KjUser.EnemySpawns["2"]["enemy_id"]);
			Assert.Equal(3, KjUser.Cards.Count);
			// Set once the card master has been read from its pages.
			Assert.Equal(1, PlayerPrefs.GetInt("CARD_DATA_INITIALIZED"));

			// The next start reads the cards from the cache, not from the pages.
			PlayerPrefs.DeleteKey("Card_Data1");
			StartAgain(game);
			// Card_Data1 was deleted, yet the card is still found. The cards therefore come from
			// what the first start kept.
			Assert.Equal("Card 3", KjUser.Cards["cr_000202"]["name_jp"]);
		}
	}

	[Fact]
	public void NewerCardListWithFewerPagesDropsTheOldPages()
	{
		using (GameHost game = new GameHost())
		{
			// The min_val parameter selects a page: these are the replies for the pages starting
			// at 1 and at 201.
			game.WriteData("api/card/getCardList.php@min_val=1.json", CardPage(1, "cr_000001"));
			game.WriteData("api/card/getCardList.php@min_val=201.json", CardPage(1, "cr_000002"));
			SignUpAndStart(game);
			// Two pages of cards, then the empty page that ends the list.
			Assert.Equal(3, game.Requests("card/getCardList.php"));
			Assert.True(KjUser.Cards.ContainsKey("cr_000002"));

			File.Delete(Path.Combine(game.DataFolder, "api/card/getCardList.php@min_val=201.json"));
			string versions = File.ReadAllText(Path.Combine(game.DataFolder, "api/login/getGameDataTable_New.php.json"));
			// The Card_Data version goes from 1 to 2, so the next start fetches the pages again.
			// Page 1 and the now empty page 2 make two more requests, five in all.
			game.WriteData("api/login/getGameDataTable_New.php.json", versions.Replace("{\"name\":\"Card_Data\",\"version\":\"1\"}", "{\"name\":\"Card_Data\",\"version\":\"2\"}"));
			StartAgain(game);
			Assert.Equal(5, game.Requests("card/getCardList.php"));
			// The page that no longer exists is dropped from PlayerPrefs, and only page 1's card
			// remains.
			Assert.False(PlayerPrefs.HasKey("Card_Data2"));
			Assert.Equal(2, PlayerPrefs.GetInt("Card_Data_Version"));
			Assert.True(KjUser.Cards.ContainsKey("cr_000001"));
			Assert.Single(KjUser.Cards);
		}
	}

	[Fact]
	public void TableTheServerDoesNotListIsSkippedAndReadsEmpty()
	{
		using (GameHost game = new GameHost())
		{
			string versions = File.ReadAllText(Path.Combine(game.DataFolder, "api/login/getGameDataTable_New.php.json"));
			// Removes the Dialogue_Data entry together with its trailing comma, so the version
			// list stays valid JSON.
			game.WriteData("api/login/getGameDataTable_New.php.json", versions.Replace("{\"name\":\"Dialogue_Data\",\"version\":\"1\"},", ""));
			SignUpAndStart(game);
			// An unlisted table is never requested, and it reads as empty while the tables after
			// it still load.
			Assert.Equal(0, game.Requests("login/getDialogue.php"));
			Assert.Equal(1, game.Requests("game/getCardExpData.php"));
			Assert.Empty(KjUser.Dialogues);
			Assert.Equal(4, KjUser.CardExps.Count);
			Assert.Equal("5", KjUser.GetSettingValue("Continue_Cost"));
		}
	}

	[Fact]
	public void AssetScreenDownloadsTheBundlesShowsProgressAndTipsThenOpensMainMenu()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			// With tutorial at 0, the sign-up passes through the asset screen once, which fetches
			// only the Prefabs set.
			game.EditData("api/game/load.php.json", "\"tutorial\":99", "\"tutorial\":0");
			game.SignUp("Shinichi");
			game.Until(() => Application.loadedLevelName == "AssetDownloading", 30f);
			// The label shows finished and total bundles, here one of one.
			game.Until(() => GameHost.Text("ProgressBarLabel") == "1/1");
			Assert.Equal(1f, GameHost.Find("ProgressBar").GetComponent<UISprite>().fillAmount);
			Assert.StartsWith("Tips_Text_", GameHost.Text("TipsText"));
			game.Until(() => Application.loadedLevelName == "MainMenu");
			Assert.Equal(1, game.Requests("login/getAssetBundleList.php"));
			Assert.Equal(1, game.Requests("assets/Prefabs_ANDROID"));
			// At least one request, since the tips image may be fetched more than once.
			Assert.True(game.Requests("_banner/tips_1.jpg") >= 1);
			// The downloaded bundle lacks them, so they come from Resources.
			Assert.NotEmpty(AssetLoader.LoadAllAssets<GameObject>("Prefabs"));
		}
	}

	[Fact]
	public void AssetScreenAfterTheTutorialAlsoFetchesTheGameSetAndOpensTheLevelAskedFor()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.WriteData("api/login/getLoginBonus.php.json", "{\"result\":false}");
			game.SignUp("Shinichi");
			// With the load reply's own tutorial value, the asset screen also fetches the game
			// texture set.
			game.Until(() => game.Requests("assets/Textures_Game_ANDROID") == 1, 30f);
			// Each pass counts only its own list: the game set has one bundle.
			Assert.Equal("1/1", GameHost.Text("ProgressBarLabel"));
			// The main menu has started up (its news is shown) before the asset screen is opened again.
			game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Information(Clone)"), 30f);
			// One bundle-list request for each pass through the asset screen.
			Assert.Equal(2, game.Requests("login/getAssetBundleList.php"));

			// As BattleResult does; the bundles are there already.
			SetAssetScreen("nextLevel", "Ranking");
			ScreenTransition.LoadLevel("AssetDownloading");
			game.Until(() => Application.loadedLevelName == "Ranking", 30f);
			// Neither bundle is fetched again on the third pass.
			Assert.Equal(1, game.Requests("assets/Textures_Game_ANDROID"));
			Assert.Equal(1, game.Requests("assets/Prefabs_ANDROID"));
		}
	}

	[Fact]
	public void TheGameStartsWithTheUserLoaded()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.SignUp("Shinichi");
			game.Until(() => Application.loadedLevelName == "AssetDownloading", 30f);
			// The user comes from the load reply before the asset screen finishes.
			Assert.Equal("Player", KjUser.User.Name);
			Assert.Equal(100, KjUser.User.money);
			Assert.Equal(10, KjUser.User.max_sta);
			game.Until(() => Application.loadedLevelName == "MainMenu", 30f);
			Assert.Contains("[Scene] loaded MainMenu", game.Output);
		}
	}

	[Fact]
	public void MaintenanceOpensItsScreenWhichChecksAgainAndReturnsToTheTitle()
	{
		using (GameHost game = new GameHost())
		{
			// The original replies are kept so they can be restored once maintenance is over.
			string user = File.ReadAllText(Path.Combine(game.DataFolder, "api/game/load.php.json"));
			string stamina = File.ReadAllText(Path.Combine(game.DataFolder, "api/stamina/checkStamina.php.json"));
			game.WriteData("api/game/load.php.json", MaintenanceReply);
			game.WriteData("api/stamina/checkStamina.php.json", MaintenanceReply);
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.SignUp("Shinichi");
			game.Until(() => Application.loadedLevelName == "Maintenance", 30f);
			// The refused load leaves no user.
			Assert.Null(KjUser.User);
			Assert.False(string.IsNullOrEmpty(Maintenance.errorText));
			// A second's run lets the maintenance screen fill its labels.
			game.Run(1f);
			Assert.Equal(Maintenance.errorTitle, GameHost.Text("TitleLabel"));
			Assert.Equal(Maintenance.errorText, GameHost.Text("TextLabel"));

			// The screen asks again every two minutes.
			game.Run(120f);
			// Exactly one check has run after two minutes, and the game is still on the
			// maintenance screen.
			Assert.Equal(1, game.Requests("stamina/checkStamina.php"));
			Assert.Equal("Maintenance", Application.loadedLevelName);

			// With the replies restored, the next check succeeds and returns to the title. The
			// wait allows 130 seconds to cover a full two-minute interval.
			game.WriteData("api/game/load.php.json", user);
			game.WriteData("api/stamina/checkStamina.php.json", stamina);
			game.Until(() => Application.loadedLevelName == Host.TitleSceneName && GameHost.Shown("TapStartButton"), 130f);
			Assert.Equal(2, game.Requests("stamina/checkStamina.php"));
		}
	}
}
