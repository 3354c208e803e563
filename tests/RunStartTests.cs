// Into a run: friend select and the pre-battle cards (issue: into a run, jobs 1 and 2).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Its helpers are used by the other test classes to reach the quests, friend select and the dealt
/// cards.
/// </summary>
public class RunStartTests
{
	private const string User = "api/game/load.php.json";

	/// <summary>
	/// A new player into the main menu (no notices, no login bonus), then the quest screen.
	/// </summary>
	internal static void StartToQuests(GameHost game)
	{
		game.StartToMenu();
		// Returns right after the tap, so callers wait for the quest panel themselves.
		game.Tap("Icons/StoryIcon");
	}

	/// <summary>
	/// From the quest screen, free run to friend select with its list filled.
	/// </summary>
	internal static void FreeRunToFriendSelect(GameHost game)
	{
		game.Until(QuestPanelOpen);
		game.Tap("Quest/FreeRun");
		// Waits for friend select with exactly 3 entries listed.
		game.Until(() => Application.loadedLevelName == "Friend" && FriendCount() == 3);
	}

	/// <summary>
	/// The n-th (from 1) player of friend select taken along, to the dealt battle cards.
	/// </summary>
	internal static void ChooseAndWaitForCards(GameHost game, int n)
	{
		// n is one-based, as in the path's [n] form.
		game.Tap("Grid/FriendPanel(Clone)[" + n + "]/BG/SelectButton");
		game.Until(() => Application.loadedLevelName == "GamePrev" && HandReady());
	}

	// The quest panel has slid in: its centred quest is the current one until free run or the
	// prologue is tapped.
	internal static bool QuestPanelOpen()
	{
		GameObject panel = GameHost.Find("Quest/QuestPanel");
		// An exact comparison: a missing panel, or one still sliding in, reads false.
		return panel != null && panel.transform.localPosition.x == 0f;
	}

	internal static int FriendCount()
	{
		FriendSellectPanel panel = Object.FindObjectOfType<FriendSellectPanel>();
		// Counts 0 while no friend-select panel is loaded.
		return panel != null ? panel.FriendsObjects.Count : 0;
	}

	internal static bool HandReady()
	{
		GamePrev screen = Object.FindObjectOfType<GamePrev>();
		// An enabled shuffle button is taken as the sign that the hand is ready; a missing screen
		// reads false.
		return screen != null && screen.ShufflePanel.ShuffleButton.Enabled;
	}

	private static int[] Hand()
	{
		// The unique ids of the battle cards, in their order.
		return KjUser.BattleCards.Select(card => card.card_uniq_id).ToArray();
	}

	[Fact]
	public void FriendSelectListsHelpersAndFriendsAndTakesTheChosenOneToThePreBattleScreen()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			FreeRunToFriendSelect(game);
			Assert.Equal(1, game.Requests("friend/getHelperList.php"));
			Assert.Equal(1, game.Requests("friend/getFriendList.php"));
			Assert.Equal("Satomi", GameHost.Text("Grid/FriendPanel(Clone)[1]/Name"));
			Assert.Equal("30", GameHost.Text("Grid/FriendPanel(Clone)[1]/Level"));
			Assert.Equal("cr_000202", GameHost.Find("Grid/FriendPanel(Clone)[1]/LeaderCard").GetComponent<UISprite>().spriteName);
			Assert.Equal("Kana", GameHost.Text("Grid/FriendPanel(Clone)[3]/Name"));

			game.Tap("Grid/FriendPanel(Clone)[3]/BG/SelectButton");
			game.Until(() => Application.loadedLevelName == "GamePrev");
			// The third player is taken along as a friend, with the friend's id and level stored.
			Assert.Equal(1002, KjUser.Friend.FriendID);
			Assert.True(KjUser.Friend.IsFriend);
			Assert.Equal(6, KjUser.Friend.Migy._int_lv);
		}
	}

	[Fact]
	public void PreBattleDealsThreeCardsKeepsOneShufflesTheOthersAndStartsTheRunWithBothMigis()
	{
		using (GameHost game = new GameHost())
		{
			// The player's str level is raised from 1 to 4, so the run's player STR becomes 4.
			game.EditData(User, "\"str_lv\":1", "\"str_lv\":4");
			StartToQuests(game);
			FreeRunToFriendSelect(game);
			ChooseAndWaitForCards(game, 1);
			Assert.Equal(1, game.Requests("card/get3Cards.php {quest_id=0,"));
			// The free run's hand is dealt as ids 3, 4 and 1.
			Assert.Equal(new[] { 3, 4, 1 }, Hand());
			Assert.Equal("Card 3", GameHost.Text("Card2/Card/Name"));

			game.Tap("Card1/KeepButton");
			Assert.True(GameHost.Shown("Card1/KeepButton/Mark"));
			game.Tap("ShuffleButton");
			game.Until(HandReady);
			// The shuffle sends all three ids in order, with keep flags 1, 0 and 0 from the single
			// kept card.
			Assert.Equal(1, game.Requests("shuffleCards.php {uniq_id1=3, uniq_id2=4, uniq_id3=1, keep1=1, keep2=0, keep3=0,"));
			// The kept first card stays 3; the other two are replaced by 6 and 5.
			Assert.Equal(new[] { 3, 6, 5 }, Hand());
			Assert.Equal("Card 2", GameHost.Text("Card2/Card/Name"));

			// What a boss run left does not carry into this one.
			LevelData.IsBossMode = true;
			game.Tap("StartButton");
			game.Until(() => Application.loadedLevelName == DistanceManager.RunnerScene);
			Assert.Equal(1, game.Requests("consumeStamina.php {stamina=3,"));
			// The start costs 3 stamina: 10 - 3 = 7.
			Assert.Equal(7, KjUser.User.sta);
			Assert.False(LevelData.IsBossMode);
			Assert.Equal(4, LevelData.PlayerCharacs.STR);
			// The helper's stats and style are carried into the run for the friend side.
			Assert.Equal(6, LevelData.FriendCharacs.STR);
			Assert.Equal(7, LevelData.FriendCharacs.LUK);
			Assert.Equal(AttackController.AttackStyle.RANGED, LevelData.FriendCharacs.Style);
			Assert.True(LevelData.UseFriend);
			Assert.Equal("Satomi", KjUser.Friend.Name);
			Assert.Equal(new[] { 3, 6, 5 }, Hand());
		}
	}

	[Fact]
	public void DealtCardsStayForTheNextPreBattle()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			FreeRunToFriendSelect(game);
			ChooseAndWaitForCards(game, 2);
			game.Tap("StatusBar/BackButton");
			game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Icons/StoryIcon"));
			game.Tap("Icons/StoryIcon");
			FreeRunToFriendSelect(game);
			ChooseAndWaitForCards(game, 1);
			Assert.Equal(1, game.Requests("card/get3Cards.php"));
			// The hand dealt on the first visit is reused without a second request, while the
			// helper is the one chosen now.
			Assert.Equal(new[] { 3, 4, 1 }, Hand());
			Assert.Equal("Satomi", KjUser.Friend.Name);
		}
	}

	[Fact]
	public void StartNeedsTheStaminaAndTheServersConsentAndARefusedShuffleKeepsTheHand()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			FreeRunToFriendSelect(game);
			ChooseAndWaitForCards(game, 1);

			KjUser.User.sta = 2;
			game.Tap("StartButton");
			game.Until(() => GameHost.DialogContent() == "short_Stamina");
			game.TapDialog("CancelButton");
			// With 2 stamina, below the cost of 3, the dialog shows and no request is sent.
			Assert.Equal(0, game.Requests("consumeStamina.php"));

			KjUser.User.sta = 10;
			// A refused consume keeps the screen, leaves the stamina at 10 and applies none of the
			// helper's stats.
			game.WriteData("api/stamina/consumeStamina.php.json", "{\"result\":false}");
			game.Tap("StartButton");
			game.Until(() => game.Requests("consumeStamina.php") == 1 && HandReady());
			game.Run(1f);
			Assert.Equal("GamePrev", Application.loadedLevelName);
			Assert.Equal(10, KjUser.User.sta);
			Assert.Equal(1, LevelData.FriendCharacs.STR);

			game.WriteData("api/card/shuffleCards.php.json", "{\"result\":false}");
			game.Tap("ShuffleButton");
			game.Until(() => game.Requests("shuffleCards.php") == 1 && HandReady());
			// A refused shuffle leaves the hand unchanged.
			Assert.Equal(new[] { 3, 4, 1 }, Hand());

			game.WriteData("api/stamina/consumeStamina.php.json", "{\"result\":true,\"entry\":{\"stamina\":7}}");
			game.Tap("StartButton");
			game.Until(() => Application.loadedLevelName == DistanceManager.RunnerScene);
			// The stamina is then taken from the server's answer, 7.
			Assert.Equal(7, KjUser.User.sta);
		}
	}

	/// <summary>
	/// Waits until the tutorial waits for a tap on its back panel, then taps it; the message shown.
	/// </summary>
	internal static string TapThrough(GameHost game)
	{
		// Waits until the tutorial panel has a back-panel handler, so the tap lands while the
		// tutorial is waiting for it.
		game.Until(() => TutorialCore.instance.TutorialPanel != null && TutorialCore.instance.TutorialPanel.BackPanelClicked != null);
		// Null is returned when the introduction is hidden.
		string message = GameHost.Shown("TutorialPanel(Clone)/Introduction") ? GameHost.Text("TutorialPanel(Clone)/Introduction/Message") : null;
		game.Tap("TutorialPanel(Clone)/BackPanel");
		return message;
	}

	[Fact]
	public void FirstRunTutorialLeadsThroughFriendSelectAndTheBattleCardsIntoTheRun()
	{
		using (GameHost game = new GameHost())
		{
			game.EditData(User, "\"tutorial\":99", "\"tutorial\":0");
			// The tutorial is set back to 0 and no notices are served, so the new player's
			// tutorial starts at the menu.
			game.WriteData("api/login/getInformation.php.json", "{\"result\":true,\"entry\":[]}");
			game.SignUp("Shinichi");
			game.Until(() => Application.loadedLevelName == "MainMenu", 40f);
			// Three panels are tapped through at the menu before the story icon.
			for (int i = 0; i < 3; i++)
			{
				TapThrough(game);
			}
			game.Tap("Icons/StoryIcon");
			game.Until(() => GameHost.Shown("TutorialPanel(Clone)/Prologue") && QuestPanelOpen());
			// The events are not offered during the tutorial.
			Assert.False(GameHost.Shown("StoryPanel/ToButton"));
			game.Tap("Prologue");

			game.Until(() => Application.loadedLevelName == "Friend");
			// The tutorial's message keys are checked one step at a time, in their order.
			Assert.Equal("Menu_Tutorial_Step_003", TapThrough(game));
			game.Until(() => GameHost.Shown("TutorialPanel(Clone)/SelectButton"));
			game.Tap("TutorialPanel(Clone)/SelectButton");

			game.Until(() => Application.loadedLevelName == "GamePrev" && GameHost.Shown("GamePrev/TipPanel"));
			Assert.Equal("Satomi", KjUser.Friend.Name);
			// The start waits for the tutorial.
			game.Tap("StartButton");
			Assert.Equal(0, game.Requests("consumeStamina.php"));
			TapThrough(game);
			Assert.False(GameHost.Shown("GamePrev/TipPanel"));
			Assert.Equal("Menu_Tutorial_Step_005", TapThrough(game));
			Assert.Equal("Menu_Tutorial_Step_006", TapThrough(game));
			Assert.Equal("Menu_Tutorial_Step_007", TapThrough(game));
			game.Until(() => GameHost.Shown("TutorialPanel(Clone)/KeepButton"));
			Assert.Equal("Menu_Tutorial_Step_008", TapThrough(game));
			Assert.Equal("Menu_Tutorial_Step_009", TapThrough(game));
			Assert.Equal("Menu_Tutorial_Step_010", TapThrough(game));
			Assert.Equal("Menu_Tutorial_Step_011", TapThrough(game));
			game.Until(() => GameHost.Shown("TutorialPanel(Clone)/StartButton"));
			game.Tap("TutorialPanel(Clone)/StartButton");

			game.Until(() => Application.loadedLevelName == DistanceManager.RunnerScene);
			// The tutorial run deals its cards for quest 1 and consumes 0 stamina, and the
			// tutorial is left at step 80.
			Assert.Equal(1, game.Requests("card/get3Cards.php {quest_id=1,"));
			Assert.Equal(1, game.Requests("consumeStamina.php {stamina=0,"));
			Assert.Equal(80, TutorialCore.instance.Step);
		}
	}
}
