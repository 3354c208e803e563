// The developer API screen, sharing, Facebook, the offer wall, ads and the news feeds (issue: developer
// screen, social sharing, Facebook, ads and news feeds).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common.MessageFeed;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game under a GameHost through the developer API screen, a quest's share dialog, the
/// offer-wall and ad sample scenes and the news and help feeds. Each test then checks the fake
/// server's request log, the captured output log or the scene tree. The developer-screen tests open
/// the screen at a fixed tall resolution, tap a tab caption, then tap each row caption that Rows
/// scrapes from the GUI tree. The share tests sign up a new player and walk from the main menu to
/// the first quest's share dialog. Feeds writes a localization file naming the server's feed
/// address and resets the engine onto it before adding the feed components.
/// </summary>
public class DeveloperTests
{
	/// <summary>
	/// Captions of the page tabs. Rows drops any one-character caption found here, so tabs are
	/// never tapped as rows. The server-row test walks every tab but '7', the tab the social-rows
	/// test opens.
	/// </summary>
	private const string Tabs = "12345678";

	/// <summary>
	/// The developer screen alone, on the tall phone screen its rows are laid out for.
	/// </summary>
	private static void OpenDeveloperScreen(GameHost game)
	{
		game.Launch("GameServerKJTest");
		// The resolution is set after the scene launches, so the screen lays out its rows for this
		// size.
		Screen.SetResolution(1080, 1920, false);
		// A short run lets a frame pass at the new size, so the GUI tree holds the phone layout
		// before anything is read or tapped.
		game.Run(0.1f);
	}

	// The captions of the rows the screen shows now (not the page tabs).
	private static List<string> Rows()
	{
		// Each tappable button appears in the tree text as OnGUI button "caption" [tap], and the
		// group captures the caption. A caption such as "3" is dropped because it is one character
		// found in Tabs, while "ChangeMoney()" is kept.
		return Regex.Matches(GUIHost.Tree(), "OnGUI button \"(.*)\" \\[tap\\]").Cast<Match>()
			.Select(m => m.Groups[1].Value).Where(c => c.Length != 1 || !Tabs.Contains(c)).ToList();
	}

	private static void MakeFolder(GameHost game, string folder)
	{
		// Creates a nested folder under DataFolder so WriteData can place reply files in a path
		// such as api/gacha.
		Directory.CreateDirectory(Path.Combine(game.DataFolder, folder));
	}

	[Fact]
	public void EachServerRowOfTheDeveloperScreenCallsItsApiAndLogsTheReply()
	{
		using (GameHost game = new GameHost())
		{
			OpenDeveloperScreen(game);
			// Counts every row tapped across the tabs. The total of 85 asserted below pins the
			// number of server rows, so adding or removing a row changes it.
			int rows = 0;
			foreach (char tab in Tabs.Where(t => t != '7'))
			{
				game.Tap(tab.ToString());
				foreach (string row in Rows())
				{
					// The request-log size is taken before the tap. The wait below then lasts
					// until this row has sent at least one request, or until 2 seconds pass.
					int before = game.Server.RequestLog.Count;
					game.Tap(row);
					game.Until(() => game.Server.RequestLog.Count > before, 2f);
					rows++;
				}
			}
			Assert.Equal(85, rows);
			// These lines pair a row's API name with the JSON reply the server gave, so they show
			// that replies reach the log.
			Assert.Contains("GetStoryList: {\"result\":true", game.Output);
			Assert.Contains("CheckStamina(): {\"result\":true", game.Output);
			Assert.Contains("UpgradeStaminaAPI(): {\"result\":true}", game.Output);
			// This is the text Unity logs when a coroutine cannot be started on an inactive
			// object. Its absence shows no row tried one.
			Assert.DoesNotContain("couldn't be started", game.Output);
		}
	}

	[Fact]
	public void TwoStepRowsHandOnTheFirstRepliesIdAndTheSecondVariantRowsUseTheSecondMoney()
	{
		using (GameHost game = new GameHost())
		{
			MakeFolder(game, "api/gacha");
			// The plain reply gives the gacha draw the purchase id gacha-0001. The @slot_id=0
			// reply gives the box draw box-0001, so the two end calls below can be told apart by
			// id.
			game.WriteData("api/gacha/buyGachaAsync_kj.php.json", "{\"result\":true,\"entry\":{\"purchase_id\":\"gacha-0001\"}}");
			game.WriteData("api/gacha/buyGachaAsync_kj.php@slot_id=0.json", "{\"result\":true,\"entry\":{\"purchase_id\":\"box-0001\"}}");
			game.WriteData("api/gacha/buyGachaAsync_end.php.json", "{\"result\":true}");
			OpenDeveloperScreen(game);
			game.Tap("3");
			game.Tap("BuyGachaAsync()");
			game.Tap("5");
			game.Tap("GetTGacha()");
			game.Tap("4");
			// These run in order. The variants ending in 2 send sub2=1, as the asserts on their
			// end calls show.
			foreach (string row in new[] { "ChangeMoney()", "ConsumeSubmoney()", "AddSubmoney()", "GetMoneyChange2()", "ChangeMoney2()", "ConsumeSubmoney2()", "AddSubmoney2()" })
			{
				game.Tap(row);
			}
			game.Run(1f);

			// Requests counts log entries that contain the given text. Each end call must carry
			// the id its own first step returned, for example change-0001 after ChangeMoney and
			// change-0002 after ChangeMoney2.
			Assert.Equal(1, game.Requests("gacha/buyGachaAsync_end.php {purchase_id=gacha-0001,"));
			Assert.Equal(1, game.Requests("gacha/buyGachaAsync_end.php {purchase_id=box-0001,"));
			Assert.Equal(1, game.Requests("payment/changeMoney_end.php {purchase_id=change-0001, session"));
			Assert.Equal(1, game.Requests("payment/changeMoney_end.php {purchase_id=change-0002, sub2=1"));
			Assert.Equal(1, game.Requests("payment/consumeSubmoney_end.php {submoney=2, otp=consume-0001, caller=consumeSubmoney, session"));
			Assert.Equal(1, game.Requests("payment/consumeSubmoney_end.php {submoney=2, otp=consume-0002, caller=consumeSubmoney2, sub2=1"));
			Assert.Equal(1, game.Requests("payment/addSubmoney_end.php {submoney=2, otp=add-0001, caller=addSubmoney, session"));
			Assert.Equal(1, game.Requests("payment/addSubmoney_end.php {submoney=2, otp=add-0002, caller=addSubmoney2, sub2=1"));
			Assert.Equal(1, game.Requests("payment/getMoneyChange.php {sub2=1"));

			// A first step that fails sends no second.
			game.Server.SetStatus("api/payment/changeMoney.php", 500);
			game.Tap("ChangeMoney()");
			game.Run(1f);
			// Three first-step calls are logged: ChangeMoney, ChangeMoney2 and the one that got
			// status 500. The end calls stay at the two made before the failure.
			Assert.Equal(3, game.Requests("payment/changeMoney.php"));
			Assert.Equal(2, game.Requests("payment/changeMoney_end.php"));
		}
	}

	/// <summary>
	/// A new player into the main menu, the quest screen and the first quest's share dialog.
	/// </summary>
	private static void OpenShareDialog(GameHost game)
	{
		// With an empty notice list and a refused login bonus, the Information panel is the only
		// thing to close before the menu icons can be tapped.
		game.WriteData("api/login/getInformation.php.json", "{\"result\":true,\"entry\":[]}");
		game.WriteData("api/login/getLoginBonus.php.json", "{\"result\":false}");
		game.SignUp("Shinichi");
		game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Information(Clone)"), 40f);
		game.Tap("Information(Clone)/CloseButton");
		game.Tap("Icons/StoryIcon");
		// The quest panel slides in, so taps wait until its x reaches 0.
		game.Until(() => GameHost.Find("Quest/QuestPanel") != null && GameHost.Find("Quest/QuestPanel").transform.localPosition.x == 0f);
		game.Tap("QuestPanel/Scroll/Grid/QuestItem(Clone)[1]");
		game.Tap("QuestPanel/ShareButton");
	}

	[Fact]
	public void SharingAQuestOnFacebookInitialisesTheSdkAndPostsTheSettingsLinkWithTheResult()
	{
		using (GameHost game = new GameHost())
		{
			OpenShareDialog(game);
			// Only output logged after this point is checked, which leaves out everything logged
			// while signing up.
			int start = game.Output.Length;
			game.Tap("ShareDialog/FacebookButton");
			string log = game.Output.Substring(start);

			string url = game.Server.BaseUrl;
			// The SDK must initialise, then log in with these scopes, then post the feed, in that
			// order and with nothing else between them.
			Assert.Matches("\\[FB\\] Init\\s+\\[FB\\] Login scope=publish_actions,user_friends,email\\s+\\[FB\\] Feed ", log);
			// The feed link is the server's base URL, and its picture is a banner under that URL.
			// The description names the quest.
			Assert.Contains("[FB] Feed link=" + url + " linkName=Share linkCaption= linkDescription=Quest 2-1: 34567 picture=" + url + "_banner/tips_1.jpg", log);
			// Posting closes the share dialog.
			Assert.False(GameHost.Shown("QuestPanel/ShareDialog"));
		}
	}

	[Fact]
	public void FacebookInitialisesOnceAndASignedInPlayerIsNotAskedToLogInAgain()
	{
		using (GameHost game = new GameHost())
		{
			OpenShareDialog(game);
			// With TestSignIn set, the first share leaves the player signed in. The second share
			// then reuses both the initialised SDK and the session, which gives one Init, one
			// Login and two Feed entries.
			FB.TestSignIn = true;
			game.Tap("ShareDialog/FacebookButton");
			game.Tap("QuestPanel/ShareButton");
			game.Tap("ShareDialog/FacebookButton");

			Assert.Single(Regex.Matches(game.Output, "\\[FB\\] Init").Cast<Match>());
			Assert.Single(Regex.Matches(game.Output, "\\[FB\\] Login").Cast<Match>());
			Assert.Equal(2, Regex.Matches(game.Output, "\\[FB\\] Feed").Count);
		}
	}

	[Fact]
	public void TheFacebookAndShareRowsReachThePluginsWithTheirArguments()
	{
		using (GameHost game = new GameHost())
		{
			OpenDeveloperScreen(game);
			// Tab 7 holds the social rows that the server-row test leaves out.
			game.Tap("7");
			foreach (string row in Rows())
			{
				game.Tap(row);
			}
			string log = game.Output;

			Assert.Contains("FB.Init completed: Is user logged in? False", log);
			// Without a signed-in player the login logs Failed, and the feed post below reports
			// not signed in. The other rows still log their calls with their arguments.
			Assert.Contains("[FB] Login scope=publish_actions,user_friends,email\nFailed", log);
			Assert.Contains("[FB] AppRequest title=title test message=message", log);
			Assert.Contains("[FB] Feed link=http://www.studio.example linkName=link Name linkCaption=linkCaption test linkDescription= picture=http://www.friendsmash.com/images/logo_large.jpg\nnot signed in: ", log);
			Assert.Contains("[FB] API POST /me/feed message=wwwwwwwww", log);
			Assert.Contains("[FB] API POST /me/scores score=2000", log);
			// The uploaded image's size varies, so only the form and a byte count are matched.
			Assert.Matches("\\[FB\\] API POST /me/photos \\(multipart form, \\d+ bytes\\)", log);
			Assert.Contains("[Application] CaptureScreenshot image.png", log);
			// The shared texture is the screenshot just captured, read from under
			// persistentDataPath.
			Assert.Contains("[SocialConnector] Share text=Social Connector を導入 url=https://github.com/anchan828/social-connector textureUrl=" + Application.persistentDataPath + "/image.png", log);
			Assert.Contains("[SocialConnector] PostMessage Facebook message=test message test", log);
			Assert.Contains("[SocialConnector] PostMessage Twitter message=test message test", log);
			// The Line message is form-encoded with plus signs, while the mail link below uses
			// %20.
			Assert.Contains("[SocialConnector] PostMessage Line message=test+message+test\n", log);
			Assert.Contains("[Application] OpenURL http://twitter.com/intent/tweet?text=test+%23hashtag\n", log);
			Assert.Contains("[Application] OpenURL http://line.naver.jp/R/msg/text/?test\n", log);
			Assert.Contains("[Application] OpenURL mailto:?subject=test%20subject&body=test%20content", log);
		}
	}

	/// <summary>
	/// An offer the wrapper delivers once TestOffer is set. rewardForUser 30 is the point count the
	/// board logs in the first offer test.
	/// </summary>
	private const string Offer = "{\"appId\":\"app1\",\"campaignId\":\"c1\",\"packageName\":\"net.example.app\",\"scenario\":\"testScenario\",\"appName\":\"Example\",\"rewardForUser\":30,\"rewardForMedia\":10,\"status\":1}";

	[Fact]
	public void TheOfferWallOpensAndAFinishedOfferShowsItsDialog()
	{
		using (GameHost game = new GameHost())
		{
			game.Launch("MetapsOfferBoard");
			Assert.Contains("[Metaps] initialize applicationId=YOUR_APPLICATION_ID useReceiver=True mode=1", game.Output);
			game.Tap("OfferWallButton");
			// Before TestOffer is set, the wall finds no offers.
			Assert.Contains("[Metaps] launchOfferWall endUser=-1 scenario=testScenario: no offers here", game.Output);
			game.Tap("SendActionButton");
			game.Tap("InstallReportButton");
			Assert.Contains("[Metaps] sendAction applicationId=YOUR_APPLICATION_ID", game.Output);
			Assert.Contains("[Metaps] runInstallReport", game.Output);

			// From here the wall delivers this offer. The board logs the points, then opens a
			// confirm dialog whose text key is asserted next.
			MetapsUnityWrapper.TestOffer = Offer;
			game.Tap("OfferWallButton");
			Assert.Contains("MetapsOfferBoard: Points retrieved 30 from Example", game.Output);
			Assert.Equal("Metaps_Retrieved", GameHost.Text("Panel/ConfirmDialog(Clone)/Text"));
			game.Tap("ConfirmDialog(Clone)/YesButton");
			// Yes removes the dialog object entirely, not just hides it.
			Assert.Null(GameHost.Find("ConfirmDialog(Clone)"));
		}
	}

	[Fact]
	public void AFailedOfferShowsTheErrorDialogAndASecondOfferBoardIsNotSubscribed()
	{
		using (GameHost game = new GameHost())
		{
			game.Launch("MetapsOfferBoard");
			// A second board, as a scene loaded again would bring: it goes at once and hears nothing.
			Object.Instantiate(MetapsOfferBoard.Instance.gameObject);
			game.Run(0.1f);
			// After one frame only the first board remains.
			Assert.Single(Object.FindObjectsOfType<MetapsOfferBoard>());

			MetapsUnityWrapper.TestOffer = Offer;
			// TestOfferFails turns the same offer into a failure, so the error dialog opens.
			// Exactly one active dialog shows that the duplicate board did not react as well.
			MetapsUnityWrapper.TestOfferFails = true;
			game.Tap("OfferWallButton");
			Assert.Single(Object.FindObjectsOfType<ConfirmDialog>(), d => d.gameObject.activeInHierarchy);
			Assert.Equal("Metaps_OfferError", GameHost.Text("Panel/ConfirmDialog(Clone)/Text"));
			Assert.Contains("MetapsOfferBoard: Error with Example", game.Output);
		}
	}

	[Fact]
	public void TheAdScreenAsksForEachAdAndHandlesThatNoneCome()
	{
		using (GameHost game = new GameHost())
		{
			game.Launch("DirectTapSample");
			Screen.SetResolution(1080, 1920, false);
			game.Run(0.1f);
			// On start the sample logs its setup calls, then the icon ad, which finds no ads.
			Assert.Contains("[DirectTap] Starter(YOUR_APPLICATION_CODE) SetIconSize(100) SetIconPosition('top-left') SetFullScreenOrientation(2) SetTestMode(True) Start", game.Output);
			Assert.Contains("[DirectTap] Icon SetRefreshTimeInterval(10000) SetIconSize(75) Show: no ads here", game.Output);
			game.Tap("Show FullScreen");
			game.Tap("Show Banner");
			game.Tap("Change Banner position");
			// Each tap switches the banner, first to top and then to bottom.
			game.Tap("Change Banner position");
			game.Tap("Get AdsIcon");
			string log = game.Output;

			Assert.Contains("[DirectTap] FullScreen SetUseListener(True) SetNoWait(False) Show: no ads here\nDIRECTTAP_UNITY Can't be shown because : No applications", log);
			Assert.Contains("[DirectTap] Banner SetBannerPosition('top') Show: no ads here", log);
			Assert.Contains("[DirectTap] Banner.ChangePosition('top')\n", log);
			Assert.Contains("[DirectTap] Banner.ChangePosition('bottom')\n", log);
			Assert.Contains("DIRECTTAP_UNITY onFailedToReceiveAds because no application", log);
			// Quit is not yet requested, so the quit asserted below comes from the back key alone.
			Assert.False(EngineHost.QuitRequested);

			// Back shows the finish screen; when it cannot be shown the sample quits.
			EngineHost.PressKey(KeyCode.Escape);
			// The run lets the key press be read and the finish screen's failure be handled.
			game.Run(0.2f);
			Assert.Contains("[DirectTap] FinishScreen SetUseListener(True) SetNoWait(True) Show: no ads here", game.Output);
			Assert.True(EngineHost.QuitRequested);
		}
	}

	/// <summary>
	/// The feeds on an object, as a scene would hold them, with the language text giving the feed's address.
	/// </summary>
	private static GameObject Feeds(GameHost game)
	{
		string resources = Path.Combine(game.Folder, "resources");
		Directory.CreateDirectory(Path.Combine(resources, "Localization"));
		// The localization file gives NewsRSSFeedAddress as the server's rss/news.xml. Reset then
		// points the engine at this resources folder, so the feed reads that address.
		File.WriteAllText(Path.Combine(resources, "Localization/Japanese.txt"), "NewsRSSFeedAddress = " + game.Server.BaseUrl + "rss/news.xml\n");
		EngineHost.Reset(game.Settings.Persistent, resources);
		GameObject feeds = new GameObject("Feeds");
		feeds.AddComponent<NewsFeed>();
		// With HelpMessageCount set to 3, the help feed gives the keys Help0 to Help2.
		feeds.AddComponent<HelpFeed>().HelpMessageCount = 3;
		// The run lets the news feed fetch and read the feed before the tests call GetMessage.
		game.Run(0.1f);
		return feeds;
	}

	[Fact]
	public void TheNewsFeedGivesItsTitlesInTurnAndTheHelpFeedItsKeys()
	{
		using (GameHost game = new GameHost())
		{
			GameObject feeds = Feeds(game);
			NewsFeed news = feeds.GetComponent<NewsFeed>();
			// GetMessage returns the titles in turn, and the fourth call wraps back to News 1.
			Assert.Equal(new[] { "News 1", "News 2", "News 3", "News 1" }, Enumerable.Range(0, 4).Select(i => news.GetMessage()));

			HelpFeed help = feeds.GetComponent<HelpFeed>();
			for (int i = 0; i < 20; i++)
			{
				// All 20 calls stay among the three keys that HelpMessageCount 3 allows.
				Assert.Matches("^Help[012]$", help.GetMessage());
			}
			help.HelpMessageCount = 0;
			// A count of zero gives an empty string.
			Assert.Equal(string.Empty, help.GetMessage());
		}
	}

	[Fact]
	public void TheNewsFeedReadsTheFeedAgainEveryTwoMinutesAndKeepsTheOldNewsWhenItCannot()
	{
		using (GameHost game = new GameHost())
		{
			NewsFeed news = Feeds(game).GetComponent<NewsFeed>();
			news.GetMessage();
			// After two calls, the next title in turn is News 3.
			news.GetMessage();
			// The feed now holds only News 4, but the feed does not re-read it yet.
			File.WriteAllText(Path.Combine(game.DataFolder, "rss/news.xml"), "<rss><channel><title>News</title><description>News</description>"
				+ "<item><title>News 4</title><pubDate>Sun, 04 Jan 2015 12:00:00 +0900</pubDate></item></channel></rss>");
			game.Run(100f);
			// At 100 seconds the old list is still in use.
			Assert.Equal("News 3", news.GetMessage());
			game.Run(21f);
			// At 121 seconds, past two minutes, the re-read has replaced the list.
			Assert.Equal("News 4", news.GetMessage());

			File.Delete(Path.Combine(game.DataFolder, "rss/news.xml"));
			// With the file gone, the next re-read fails, logs the error and leaves the last list
			// in place.
			game.Run(120f);
			Assert.Contains("error in creation of RSS reader", game.Output);
			Assert.Equal("News 4", news.GetMessage());
		}
	}
}
