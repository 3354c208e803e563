// The weekly ranking, its score and reward dialogs, and the free-run panel's way to it (issue: ranking).
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts at the main menu and opens the ranking from its score icon.
/// </summary>
public class RankingTests
{
	/// <summary>
	/// The canned ranking and reward responses; tests overwrite or edit them before opening the
	/// scene to get empty, reordered or refused lists.
	/// </summary>
	private const string Ranking = "api/ranking/getWeeklyScoreRanking.php.json";
	private const string Rewards = "api/ranking/getWeeklyScoreRankingReward.php.json";

	private static void OpenRanking(GameHost game)
	{
		game.Until(() => GameHost.Shown("Icons/ScoreIcon"));
		game.Tap("Icons/ScoreIcon");
		// The wait also needs the initializer's reward list to be set; the null check comes first,
		// so RankRewardList is never read on a missing initializer.
		game.Until(() => Application.loadedLevelName == "Ranking" && Initializer() != null && Initializer().RankRewardList != null);
	}

	private static RankingInitializer Initializer()
	{
		// FindObjectOfType gives null while no RankingInitializer is loaded, which callers check
		// for.
		return UnityEngine.Object.FindObjectOfType<RankingInitializer>();
	}

	private static void Back(GameHost game, string scene)
	{
		EngineHost.PressKey(KeyCode.Escape);
		// No fixed run time: the wait returns as soon as the named scene is the loaded one.
		game.Until(() => Application.loadedLevelName == scene);
	}

	[Fact]
	public void RankingListsTheNeighboursAndOpensTheScoreAndRewardDialogsOneAtATime()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenRanking(game);
			// The ranking is requested once, with type self and range 10.
			Assert.Equal(1, game.Requests("getWeeklyScoreRanking.php {type=self, range=10,"));
			Assert.Equal("Kana", GameHost.Text("rank_0/NickName"));
			Assert.Equal("12", GameHost.Text("rank_0/Level"));
			Assert.Equal("9800", GameHost.Text("rank_0/Score"));
			Assert.Equal("Card 3", GameHost.Text("rank_0/LeaderCard/Name"));
			Assert.Equal("type02", GameHost.Find("rank_0/Type").GetComponent<UISprite>().spriteName);
			Assert.Equal("type03", GameHost.Find("rank_1/Type").GetComponent<UISprite>().spriteName);
			Assert.Equal("4", GameHost.Text("rank_3/R"));
			Assert.Equal(-255f, GameHost.Find("rank_3").transform.localPosition.y);
			// Only the first place is highlighted; the top three have the large number.
			Assert.True(GameHost.Find("rank_0/First").GetComponent<UISprite>().enabled);
			Assert.False(GameHost.Find("rank_1/First").GetComponent<UISprite>().enabled);
			Assert.Equal(60, GameHost.Find("rank_2/RankNumber").GetComponent<UILabel>().fontSize);
			Assert.Equal(30, GameHost.Find("rank_3/RankNumber").GetComponent<UILabel>().fontSize);
			// The free-run button shows its stamina text key followed by the cost, 3.
			Assert.Equal("Common_Stamina 3", GameHost.Text("FreeRunButton/Stamina"));
			// With rows to list, the empty-list notice stays hidden.
			Assert.False(GameHost.Shown("Ranking/AddUp"));

			game.Tap("ScoreInfoButton");
			Assert.Equal("5200", GameHost.Text("RankScorePanel(Clone)/Info/WeeklyBest"));
			Assert.Equal("31", GameHost.Text("RankScorePanel(Clone)/Info/Kills"));
			Assert.Equal("840", GameHost.Text("RankScorePanel(Clone)/Info/Distance"));
			// While the score panel is open, the reward button creates no reward list.
			game.Tap("RewardButton");
			Assert.Null(GameHost.Find("RankRewardList(Clone)"));
			game.Tap("RankScorePanel(Clone)/CloseButton");
			// Closing destroys the score panel rather than hiding it, as Find then returns null.
			Assert.Null(GameHost.Find("RankScorePanel(Clone)"));

			game.Tap("RewardButton");
			// The reward list has one RankReward per tier, each holding its items as
			// RankRewardItem children; a tier with one item has a single unindexed clone.
			Assert.Equal("RankingOrder2", GameHost.Text("RankReward(Clone)[1]/RankText"));
			Assert.Equal("RankingOrder1", GameHost.Text("RankReward(Clone)[2]/RankText"));
			Assert.Equal("Card 3", GameHost.Text("RankReward(Clone)[1]/Items/RankRewardItem(Clone)[1]/Name"));
			Assert.Equal("Item 1", GameHost.Text("RankReward(Clone)[1]/Items/RankRewardItem(Clone)[2]/Name"));
			Assert.Equal("Item 2", GameHost.Text("RankReward(Clone)[3]/Items/RankRewardItem(Clone)/Name"));
			// The list's start and end times are parsed from the response, the end being the last
			// second of its day.
			Assert.Equal(new DateTime(2015, 6, 1), Initializer().RankRewardList.start_dt);
			Assert.Equal(new DateTime(2015, 6, 7, 23, 59, 59), Initializer().RankRewardList.end_dt);
			game.Tap("ScoreInfoButton");
			// With the reward list open, the score button likewise opens nothing.
			Assert.Null(GameHost.Find("RankScorePanel(Clone)"));
		}
	}

	[Fact]
	public void FreeRunGoesToFriendSelectAndBackToTheMenu()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenRanking(game);
			// Entered from the menu, back from the ranking returns to the menu.
			Back(game, "MainMenu");
			OpenRanking(game);
			game.Tap("FreeRunButton");
			game.Until(() => Application.loadedLevelName == "Friend");
			// Free run from the ranking sets free-run mode before friend select.
			Assert.True(KjUser.IsFreeRun());
		}
	}

	[Fact]
	public void TheFreeRunPanelsRankingButtonOpensTheRankingAndBackReturnsToTheQuests()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			game.Tap("Icons/StoryIcon");
			game.Until(() => Application.loadedLevelName == "Quest" && GameHost.Shown("FreeRunPanel/ToButton"));
			// Half a second lets the free-run panel settle before its stamina is read.
			game.Run(0.5f);
			Assert.Equal("3", GameHost.Text("FreeRunPanel/Stamina"));
			game.Tap("FreeRunPanel/ToButton");
			game.Until(() => Application.loadedLevelName == "Ranking" && GameHost.Shown("rank_0"));
			// Entered from the quests, back returns to Quest and leaves LastScene empty.
			Back(game, "Quest");
			Assert.Equal(string.Empty, RankingInitializer.LastScene);
			// Once used, back from the ranking goes to the menu again.
			ScreenTransition.LoadLevel("Ranking");
			game.Until(() => Application.loadedLevelName == "Ranking" && GameHost.Shown("rank_0"));
			Back(game, "MainMenu");
		}
	}

	[Fact]
	public void AnEmptyRankingSaysWhetherThePlayerHasRunThisWeek()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			// A best score of "0" with no rows shows the not-yet-run notice and builds no rows.
			game.WriteData(Ranking, "{\"result\":true,\"entry\":{\"best_score\":\"0\",\"ranking\":[]}}");
			OpenRanking(game);
			Assert.Equal("RankScoreiszero", GameHost.Text("Ranking/AddUp"));
			Assert.Null(GameHost.Find("rank_0"));

			// Written before the back, so the reopened ranking loads it: a nonzero best score with
			// no rows shows the other notice.
			game.WriteData(Ranking, "{\"result\":true,\"entry\":{\"best_score\":\"5200\",\"ranking\":[]}}");
			Back(game, "MainMenu");
			OpenRanking(game);
			Assert.Equal("RankListisNull", GameHost.Text("Ranking/AddUp"));
			Assert.Null(GameHost.Find("rank_0"));
		}
	}

	[Fact]
	public void RanksAreSortedAndARefusedRewardListHasNoTiers()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			// The first entry's rank is moved from 1 to 5; it then lists as the fifth row, so rows
			// follow their rank, not the response's order.
			game.EditData(Ranking, "{\"ranking\":\"1\",\"nickname\":\"Kana\"", "{\"ranking\":\"5\",\"nickname\":\"Kana\"");
			// The reward request is refused.
			game.WriteData(Rewards, "{\"result\":false}");
			OpenRanking(game);
			Assert.Equal("Ryo", GameHost.Text("rank_1/NickName"));
			Assert.Equal("Kana", GameHost.Text("rank_4/NickName"));
			Assert.Equal(-255f, GameHost.Find("rank_4").transform.localPosition.y);

			game.Tap("RewardButton");
			// The list still opens, but with no tiers and a default start time.
			Assert.True(GameHost.Shown("RankRewardList(Clone)"));
			Assert.Null(GameHost.Find("RankReward(Clone)"));
			Assert.Equal(default(DateTime), Initializer().RankRewardList.start_dt);
		}
	}
}
