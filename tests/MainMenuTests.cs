// The main menu, the status bar, the login bonus and the first-time help (issue: main menu).
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	private const string NoNotices = "{\"result\":true,\"entry\":[]}";
	private const string NoLoginBonus = "{\"result\":false}";
	private const string User = "api/game/load.php.json";

	/// <summary>
	/// The level name alone turns true before the menu is up; the news panel opens on the first
	/// arrival of a session, so its clone marks the menu as ready, and this check stays false on a
	/// later return in the same session.
	/// </summary>
	private static bool MenuReady()
	{
		return Application.loadedLevelName == "MainMenu" && GameHost.Shown("Information(Clone)");
	}

	/// <summary>
	/// A new player through the title into the main menu; the login bonus as the data says.
	/// </summary>
	private static void StartToMenu(GameHost game)
	{
		// The news answer is written before SignUp because the title asks for it on the way to the
		// menu; up to 40 seconds are allowed for sign-up and the title.
		game.WriteData("api/login/getInformation.php.json", NoNotices);
		game.SignUp("Shinichi");
		game.Until(MenuReady, 40f);
	}

	private static void StartToMenuWithoutBonus(GameHost game)
	{
		// Written before StartToMenu so the false bonus result is in place when the title asks for
		// it, and the menu comes up without the bonus panels.
		game.WriteData("api/login/getLoginBonus.php.json", NoLoginBonus);
		StartToMenu(game);
	}

	[Fact]
	public void MainMenuStartsWithTheButtonsBadgesNewsAndRotatingEventBanner()
	{
		using (GameHost game = new GameHost())
		{
			// Two unread mails and one friend invitation, read back by the post and friend badges
			// below; EditData swaps this exact text, so it must match the stored JSON verbatim.
			game.EditData(User, "\"message_count\":0,\"friend_invitaions\":0", "\"message_count\":2,\"friend_invitaions\":1");
			// Sets the New_gacha setting to "2", which the gacha badge shows.
			game.EditData("api/game/getSetting.php.json", "{\"key\":\"New_gacha\",\"value\":\"\"}", "{\"key\":\"New_gacha\",\"value\":\"2\"}");
			StartToMenuWithoutBonus(game);

			Assert.Equal(1, game.Requests("login/getLoginBonus.php"));
			Assert.True(GameHost.Shown("Icons/ShopIcon"));
			Assert.True(GameHost.Shown("Icons/FreeRunIcon"));
			Assert.Equal("2", GameHost.Text("PostIcon/NewMessage(Clone)/Icon/icon/Label"));
			Assert.Equal("1", GameHost.Text("FriendIcon/NewBatch(Clone)/Label"));
			Assert.Equal("3", GameHost.Text("TrainingIcon/NewBatch(Clone)/Label"));
			Assert.Equal("2", GameHost.Text("GachaIcon/New/Label"));
			// The event button comes up while the news is still open, before its close button is
			// tapped.
			game.Until(() => GameHost.Shown("Icons/EventButton"));

			// The banner moves on to the second event after four seconds.
			game.Tap("Information(Clone)/CloseButton");
			// Four and a half seconds is past the banner's four-second step, so the tap below
			// opens the second event, with no story chosen.
			game.Run(4.5f);
			game.Tap("Icons/EventButton");
			game.Until(() => Application.loadedLevelName == "Quest");
			Assert.Equal("ev_000003", KjUser.CurrentEvent.Id);
			Assert.Null(KjUser.CurrentStory);
		}
	}

	[Fact]
	public void TheMailBadgeOpensTheMailBoxAndTheNewsOpensOnceASession()
	{
		using (GameHost game = new GameHost())
		{
			// Only the mail count is raised, so the post icon carries the NewMessage badge the
			// test taps.
			game.EditData(User, "\"message_count\":0", "\"message_count\":2");
			StartToMenuWithoutBonus(game);
			game.Tap("Information(Clone)/CloseButton");
			game.Tap("PostIcon/NewMessage(Clone)/Icon/icon");
			game.Until(() => Application.loadedLevelName == "MailCheck");
			// The fade-out ends with the transition's panel put away.
			game.Run(1f);
			Assert.False(GameHost.Shown("ScreenTransition/Panel"));

			// The return waits for the badge, not MenuReady, because the news does not open again
			// in the same session, and the login bonus is not asked for a second time.
			ScreenTransition.LoadLevel("MainMenu");
			game.Until(() => GameHost.Shown("Icons/PostIcon/NewMessage(Clone)"));
			Assert.Null(GameHost.Find("Information(Clone)"));
			Assert.Equal(1, game.Requests("login/getLoginBonus.php"));
		}
	}

	[Fact]
	public void SubMenusOpenOneAtATimeAndCloseBySlidingBack()
	{
		using (GameHost game = new GameHost())
		{
			StartToMenuWithoutBonus(game);
			// The news is a sub-menu too: nothing else opens while it is up.
			game.Tap("Icons/PowerUpIcon");
			Assert.Null(GameHost.Find("PowerUpMenu(Clone)"));
			game.Tap("Information(Clone)/CloseButton");

			game.Tap("Icons/PowerUpIcon");
			// The power-up menu opens with a New mark on its card entry.
			Assert.True(GameHost.Shown("PowerUpMenu(Clone)/Grid/cardopen/New"));
			// While one sub-menu is open, another icon does nothing.
			game.Tap("Icons/FriendIcon");
			Assert.Null(GameHost.Find("FriendMenu(Clone)"));
			// Tapping DummyPanel closes the open menu; half a second lets it slide back, after
			// which the menu is destroyed and DummyPanel hidden.
			game.Tap("DummyPanel");
			game.Run(0.5f);
			Assert.Null(GameHost.Find("PowerUpMenu(Clone)"));
			Assert.False(GameHost.Shown("DummyPanel"));

			game.Tap("Icons/FriendIcon");
			// No invitation count is edited here, and the accept button shows no New mark.
			Assert.False(GameHost.Shown("FriendMenu(Clone)/FriendAcceptButton/New"));
			game.Tap("FriendMenu(Clone)/CloseButton");
			game.Run(0.5f);
			Assert.Null(GameHost.Find("FriendMenu(Clone)"));

			// The score icon leaves for the Ranking level instead of opening a sub-menu.
			game.Tap("Icons/ScoreIcon");
			game.Until(() => Application.loadedLevelName == "Ranking");
		}
	}

	[Fact]
	public void StatusBarShowsTheUserAndTheStaminaTheTimerBringsIn()
	{
		using (GameHost game = new GameHost())
		{
			// Level 2 with 175 exp and 8 of 10 stamina; the exp and stamina bars below work from
			// these.
			game.EditData(User, "\"plv\":1,\"pexp\":0,\"sta\":10", "\"plv\":2,\"pexp\":175,\"sta\":8");
			game.EditData(User, "\"money\":100,", "\"money\":1234,");
			// Changes a time in the stored stamina answer so the countdown read after one second
			// shows single-digit seconds, "00:0".
			game.EditData("api/stamina/checkStamina.php.json", "12:05:00", "12:00:10");
			StartToMenuWithoutBonus(game);

			Assert.Equal("2", GameHost.Text("StatusBar/Level"));
			Assert.Equal("Player", GameHost.Text("StatusBar/Nickname"));
			// Level 2 starts at 100 exp and level 3 at 250.
			Assert.Equal("75/150", GameHost.Text("StatusBar/ExpBar/Percent"));
			Assert.Equal("75", GameHost.Text("StatusBar/ExpBar/Remain"));
			Assert.Equal(0.5f, GameHost.Find("StatusBar/ExpBar").GetComponent<UIProgressBar>().value, 3);
			// 1234 crystals are shown with a thousands separator as "1,234"; the coins are left as
			// stored.
			Assert.Equal("1,234", GameHost.Text("StatusBar/Crystal"));
			Assert.Equal("1,000", GameHost.Text("StatusBar/Coin"));

			// The timer asks again after ten seconds; this time a point of stamina has come in.
			game.Run(1f);
			Assert.Equal("8/10", GameHost.Text("StatusBar/StaminaBar/Stamina"));
			Assert.StartsWith("00:0", GameHost.Text("StatusBar/StaminaBar/Timer"));
			// The next answer gives 9 stamina and ends one minute after its current time; after
			// the 1.5 seconds run below, the countdown reads about 58 seconds, "00:5", and the bar
			// 9/10 = 0.9.
			game.WriteData("api/stamina/checkStamina.php.json", "{\"result\":true,\"entry\":{\"stamina\":9,\"stamina_increase\":1,\"current_time\":\"2015-01-01 12:00:00\",\"sta_end_time\":\"2015-01-01 12:01:00\"}}");
			// Eleven seconds cover the ten-second gap before the timer asks again.
			game.Until(() => KjUser.User.sta == 9, 11f);
			game.Run(1.5f);
			Assert.Equal("9/10", GameHost.Text("StatusBar/StaminaBar/Stamina"));
			Assert.Equal(0.9f, GameHost.Find("StatusBar/StaminaBar").GetComponent<UIProgressBar>().value, 3);
			Assert.StartsWith("00:5", GameHost.Text("StatusBar/StaminaBar/Timer"));

			KjUser.User.Name = "Migi";
			// RefreshStatus redraws the status bar from KjUser.User; only after it is the new name
			// asserted.
			KjUser.RefreshStatus();
			Assert.Equal("Migi", GameHost.Text("StatusBar/Nickname"));
		}
	}

	[Fact]
	public void StaminaTimerAsksAgainAfterAFalseResult()
	{
		using (GameHost game = new GameHost())
		{
			// The false result is written before the menu, so the timer's first request gets it.
			game.WriteData("api/stamina/checkStamina.php.json", "{\"result\":false}");
			StartToMenuWithoutBonus(game);
			// Once the false answer has been fetched, a true one is written; the timer must keep
			// asking for sta to reach 9.
			game.Until(() => game.Requests("checkStamina.php") >= 1);
			game.WriteData("api/stamina/checkStamina.php.json", "{\"result\":true,\"entry\":{\"stamina\":9,\"stamina_increase\":1,\"current_time\":\"2015-01-01 12:00:00\",\"sta_end_time\":\"2015-01-01 12:01:00\"}}");
			game.Until(() => KjUser.User.sta == 9);
		}
	}

	[Fact]
	public void MaintenanceFoundByTheStaminaTimerOpensItsScreen()
	{
		using (GameHost game = new GameHost())
		{
			// A false result with code 100 from the stamina timer sends the game to Maintenance
			// after the menu has loaded.
			game.WriteData("api/stamina/checkStamina.php.json", "{\"result\":false,\"code\":100}");
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.SignUp("Shinichi");
			game.Until(() => Application.loadedLevelName == "MainMenu", 40f);
			game.Until(() => Application.loadedLevelName == "Maintenance");
		}
	}

	[Fact]
	public void LoginBonusShowsTodaysThenTomorrowsBonusThenTheMenu()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.SignUp("Shinichi");
			// With the stored bonus data the title opens the bonus panels before the menu; half a
			// second lets them settle.
			game.Until(() => GameHost.Shown("TodayPanel/OKButton"), 40f);
			game.Run(0.5f);

			Assert.Equal("200", GameHost.Text("TodayPanel/Today/Count"));
			// The stored sheet day is 3, so day 3 is checked and framed and day 4 is not.
			Assert.True(GameHost.Shown("Sheet/Day3/Check"));
			Assert.True(GameHost.Shown("Sheet/Day3/Frame"));
			Assert.False(GameHost.Shown("Sheet/Day4/Check"));
			// The next panel's button takes no tap until today's panel is dismissed.
			Assert.False(TouchScreen.Tap("NextPanel/OKButton"));

			game.Tap("TodayPanel/OKButton");
			game.Run(0.5f);
			Assert.Equal("2", GameHost.Text("NextPanel/Next/Count"));
			Assert.Equal("4", GameHost.Text("NextPanel/Remain"));
			game.Tap("NextPanel/OKButton");
			game.Until(MenuReady);
			Assert.Equal(1, game.Requests("login/getLoginBonus.php"));
		}
	}

	[Fact]
	public void TheSheetsLastDayGoesStraightToTheTotalLoginGift()
	{
		using (GameHost game = new GameHost())
		{
			// Day 7 of the sheet, with a 500-count total login gift.
			game.EditData("api/login/getLoginBonus.php.json", "\"sheet_today\":\"3\"", "\"sheet_today\":\"7\"");
			game.EditData("api/login/getLoginBonus.php.json", "\"sum\":[]", "\"sum\":[{\"item_id\":\"it_000000\",\"count\":\"500\"}]");
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.SignUp("Shinichi");
			game.Until(() => GameHost.Shown("TodayPanel/OKButton"), 40f);
			game.Run(0.5f);
			Assert.Equal("cr_000100", GameHost.Find("TodayPanel/Today/Image").GetComponent<UISprite>().spriteName);

			// On the last day the OK leads to the total gift dialog, not the next-day panel.
			game.Tap("TodayPanel/OKButton");
			Assert.Equal("Item 1 × 500", GameHost.Text("Dialog/Gift"));
			Assert.Equal("3", GameHost.Text("Dialog/LoginCount"));
			game.Tap("Dialog/OKButton");
			game.Until(MenuReady);
		}
	}

	[Fact]
	public void FirstTimeHelpPagesThenTheTutorialRewardsShowOnce()
	{
		using (GameHost game = new GameHost())
		{
			// A tutorial step of 15 instead of 99 makes the menu open the first-time help.
			game.EditData(User, "\"tutorial\":99", "\"tutorial\":15");
			// The stored answer is looked up by its query, tutorial=15; its two rewards fill the
			// dialog checked below.
			game.WriteData("api/game/saveTutorial.php@tutorial=15.json", "{\"result\":true,\"entry\":{\"reward\":[{\"item_id\":\"cr_000100\",\"count\":\"1\"},{\"item_id\":\"it_000000\",\"count\":\"100\"}]}}");
			game.WriteData("api/login/getLoginBonus.php.json", NoLoginBonus);
			game.WriteData("api/login/getInformation.php.json", NoNotices);
			game.SignUp("Shinichi");
			game.Until(() => GameHost.Shown("RookieHelpPanel/NextButton"), 40f);
			// What the end of the tutorial saved and got.
			bool saved = false;
			// Run sets the flag only after the save routine ends, so the wait covers the whole
			// request.
			KjUser.instance.StartCoroutine(Run(KjTutorial.SaveTutorialRoutine(15), () => saved = true));
			game.Until(() => saved);

			Assert.Equal("RookieHelp_tutorial01", GameHost.Text("RookieHelpPanel/Title"));
			Assert.False(GameHost.Shown("RookieHelpPanel/PrevButton"));
			game.Tap("RookieHelpPanel/NextButton");
			game.Tap("RookieHelpPanel/PrevButton");
			Assert.Equal("RookieHelp_tutorial01", GameHost.Text("RookieHelpPanel/Title"));
			// From page 1, four taps reach page 5, the last, which has no Next button.
			for (int page = 2; page <= 5; page++)
			{
				game.Tap("RookieHelpPanel/NextButton");
			}
			Assert.Equal("RookieHelp_tutorial05", GameHost.Text("RookieHelpPanel/Title"));
			Assert.False(GameHost.Shown("RookieHelpPanel/NextButton"));
			game.Tap("RookieHelpPanel/CloseButton");

			// The reward dialog follows the closed help; two rewards fill two slots and the third
			// stays hidden.
			game.Until(() => GameHost.Shown("TutorialRewardDialog(Clone)/OKButton"));
			Assert.Equal("cr_000100", GameHost.Find("Grid/Slot1/Image").GetComponent<UISprite>().spriteName);
			Assert.Equal("x100", GameHost.Text("Grid/Slot2/Count"));
			Assert.False(GameHost.Shown("Grid/Slot3"));
			// The tutorial=99 save is made only once the rewards are dismissed, and the user's
			// step then holds TutorialStep.Reward.
			Assert.Equal(0, game.Requests("tutorial=99"));
			game.Tap("TutorialRewardDialog(Clone)/OKButton");
			game.Until(MenuReady);
			Assert.Equal(1, game.Requests("tutorial=99"));
			Assert.Equal((int)KjTutorial.TutorialStep.Reward, KjUser.User.tutorial);

			// The stored step is set back to 99 so the reload sees it; two seconds give any help
			// or reward dialog time to appear.
			game.EditData(User, "\"tutorial\":15", "\"tutorial\":99");
			ScreenTransition.LoadLevel("MainMenu");
			game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Icons/StoryIcon"));
			game.Run(2f);
			Assert.False(GameHost.Shown("RookieHelpPanel"));
			Assert.Null(GameHost.Find("TutorialRewardDialog(Clone)"));
		}
	}

	/// <summary>
	/// Yielding the nested StartCoroutine waits until the inner routine has ended; only then is
	/// done called.
	/// </summary>
	private static System.Collections.IEnumerator Run(System.Collections.IEnumerator routine, System.Action done)
	{
		yield return KjUser.instance.StartCoroutine(routine);
		done();
	}
}
