// After a run: the battle result, the helper's reward and the friend request, and the end of the
// menu tutorial (issue: results and tutorials, jobs 1 and 2, and the first half of job 3).
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Every run here is a free run through friend select, with a helper picked by its one-based
/// position in the list.
/// </summary>
public class ResultTests
{
	private const string User = "api/game/load.php.json";
	/// <summary>
	/// The canned end-of-run save; its level and exp are what the result pages show.
	/// </summary>
	private const string Save = "api/game/saveOtpEnd.php.json";

	/// <summary>
	/// A new player through the quest screen's free run and friend select with the n-th (from 1)
	/// player taken along, to the dealt battle cards.
	/// </summary>
	private static void ToBattleCards(GameHost game, int helper)
	{
		RunStartTests.StartToQuests(game);
		RunStartTests.FreeRunToFriendSelect(game);
		RunStartTests.ChooseAndWaitForCards(game, helper);
	}

	/// <summary>
	/// The run started: the player falls in the first hole, the run is saved and the result opens.
	/// </summary>
	private static void RunToResult(GameHost game)
	{
		game.Tap("StartButton");
		// Up to 60 s of game time for the run to end, be saved and bring up the helper's reward.
		game.Until(RewardShown, 60f);
	}

	// The helper's reward is up.
	private static bool RewardShown()
	{
		// Either reward panel counts, since which one shows depends on whether the helper is a
		// guest or a friend.
		return Application.loadedLevelName == "BattleResult" && (GameHost.Shown("Reward/FriendGuest") || GameHost.Shown("Reward/Friend"));
	}

	private static void ToResultPage(GameHost game, string button)
	{
		game.Tap(button);
		// Taps the given button, then waits for the result page.
		game.Until(() => GameHost.Shown("Result"));
	}

	// The free run's score: the run's records by the settings' weights (kills 10, combos 5, distance
	// 1, civil kills -20).
	private static int FreeRunScore()
	{
		DistanceManager run = DistanceManager.instance;
		// Math.Max keeps the score from going below 0, and the distance is truncated: 2 kills, a
		// combo of 3, 50.7 distance and 3 civil kills give 20 + 15 + 50 - 60 = 25, while 4 civil
		// kills would give -15 and so 0.
		return Math.Max(0, run.CurrentTotalKill * 10 + run.HighestComboCount * 5 + (int)run.CurrentTotalDistance - run.CivilKills * 20);
	}

	[Fact]
	public void FreeRunResultShowsTheScoreCoinsAndExpWithARankUpWindowAfterTheSaveThenGoesBack()
	{
		using (GameHost game = new GameHost())
		{
			ToBattleCards(game, 1);
			RunToResult(game);
			// The run is saved once by each save request.
			Assert.Equal(1, game.Requests("game/saveOtp.php"));
			Assert.Equal(1, game.Requests("game/saveOtpEnd.php"));
			Assert.True((int)DistanceManager.instance.CurrentTotalDistance > 0);
			// The coins are read from the run's DropManager now and compared with the result page
			// later.
			int coins = DropManager.instance.CoinObtained;

			ToResultPage(game, "Reward/FriendGuest/NoButton");
			Assert.Equal("Free run", GameHost.Text("Result/StoryName"));
			// The rank-up window comes up after the save, with the back button held hidden until
			// it is closed.
			game.Until(() => GameHost.Shown("RankUpWindow"));
			Assert.Equal("1", GameHost.Text("RankUpWindow/RankFrom"));
			Assert.Equal("2", GameHost.Text("RankUpWindow/RankTo"));
			// The rank-up raises the stamina from 10 to 11.
			Assert.Equal("10", GameHost.Text("RankUpWindow/LastStamina"));
			Assert.Equal("11", GameHost.Text("RankUpWindow/NewStamina"));
			Assert.False(GameHost.Shown("Result/BackButton"));

			game.Tap("RankUpWindow/OKButton");
			game.Until(() => GameHost.Shown("Result/BackButton"));
			Assert.Equal(FreeRunScore().ToString(), GameHost.Text("Result/ScorePanel/Score"));
			Assert.Equal(coins.ToString(), GameHost.Text("Result/Coins"));
			Assert.Equal("0", GameHost.Text("Result/Cards"));
			Assert.Equal("120", GameHost.Text("Result/GetExp"));
			Assert.Equal("2", GameHost.Text("Result/Rank"));
			Assert.Equal("130", GameHost.Text("Result/Exp"));
			// The bar's fill is compared with 20/150, about 0.133, to three decimal places.
			Assert.Equal(20f / 150f, GameHost.Find("Result/ExpBar").GetComponent<UISprite>().fillAmount, 3);
			Assert.True(GameHost.Shown("Result/RetryButton"));
			// With no card collected, there is no card-open button.
			Assert.False(GameHost.Shown("Result/CardOpenButton"));
			Assert.False(GameHost.Shown("RankUpWindow"));

			game.Tap("Result/BackButton");
			game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Icons/StoryIcon"), 20f);
		}
	}

	[Fact]
	public void EachLevelGainedHasItsRankUpWindowAndCardsOfferTheBoxes()
	{
		using (GameHost game = new GameHost())
		{
			// The save now returns level 3 and 300 exp, two ranks above 1, so the windows come one
			// rank at a time.
			game.EditData(Save, "\"plv\":2,\"pexp\":120,", "\"plv\":3,\"pexp\":300,");
			ToBattleCards(game, 1);
			game.Tap("StartButton");
			game.Until(() => Application.loadedLevelName == DistanceManager.RunnerScene);
			game.Run(1f);
			// A card picked up on the way.
			DropManager.instance.ReceivedCards.Add(new DropManager.CardValues { Id = "cr_000100", RarityLevel = 1 });
			game.Until(RewardShown, 60f);

			ToResultPage(game, "Reward/FriendGuest/NoButton");
			game.Until(() => GameHost.Shown("RankUpWindow"));
			Assert.Equal("1", GameHost.Text("RankUpWindow/RankFrom"));
			Assert.Equal("2", GameHost.Text("RankUpWindow/RankTo"));
			game.Tap("RankUpWindow/OKButton");
			game.Until(() => GameHost.Shown("RankUpWindow"));
			Assert.Equal("2", GameHost.Text("RankUpWindow/RankFrom"));
			Assert.Equal("3", GameHost.Text("RankUpWindow/RankTo"));
			game.Tap("RankUpWindow/OKButton");
			// The card-open button shows only after the last rank-up window is closed.
			game.Until(() => GameHost.Shown("Result/CardOpenButton"));
			Assert.Equal("300", GameHost.Text("Result/GetExp"));
			Assert.Equal("3", GameHost.Text("Result/Rank"));
			Assert.Equal("1", GameHost.Text("Result/Cards"));
			Assert.True(GameHost.Shown("Result/BackButton"));

			game.Tap("Result/CardOpenButton");
			game.Until(() => Application.loadedLevelName == "CardOpen", 20f);
		}
	}

	[Fact]
	public void AFriendHelperGivesTenThenATouchSkipsTheCountsToTheirEndAndRetryOpensTheRanking()
	{
		using (GameHost game = new GameHost())
		{
			// The third player in friend select is a friend, so the friend reward panel shows.
			ToBattleCards(game, 3);
			RunToResult(game);
			Assert.Equal("Kana", GameHost.Text("Reward/FriendPanel/Name"));
			// The friend gives 10, for a total of 20; the guest's panel stays hidden.
			Assert.Equal("10", GameHost.Text("Reward/GetGrass"));
			Assert.Equal("20", GameHost.Text("Reward/UserGrass"));
			Assert.False(GameHost.Shown("Reward/FriendGuest"));

			ToResultPage(game, "Reward/Friend/OKButton");
			// A touch on the result page skips the counting to its end values.
			game.Touch();
			game.Until(() => GameHost.Shown("Result/RetryButton"));
			Assert.False(GameHost.Shown("RankUpWindow"));
			Assert.Equal("120", GameHost.Text("Result/GetExp"));
			Assert.Equal("2", GameHost.Text("Result/Rank"));
			Assert.Equal(FreeRunScore().ToString(), GameHost.Text("Result/ScorePanel/Score"));

			game.Tap("Result/RetryButton");
			// Retry goes to the ranking, not back into a run.
			game.Until(() => Application.loadedLevelName == "Ranking", 20f);
		}
	}

	[Fact]
	public void AGuestHelperGivesFiveShardsAndTakesAFriendRequest()
	{
		using (GameHost game = new GameHost())
		{
			// A canned accepting answer for this friend id; without it, the server refuses, as the
			// next test shows.
			game.WriteData("api/friend/sendInvitation.php@friend_id=1003.json", "{\"result\":true}");
			ToBattleCards(game, 1);
			RunToResult(game);
			Assert.Equal("Satomi", GameHost.Text("Reward/FriendPanel/Name"));
			Assert.Equal("5", GameHost.Text("Reward/GetGrass"));
			Assert.Equal("15", GameHost.Text("Reward/UserGrass"));
			Assert.False(GameHost.Shown("Reward/Friend"));
			// The result page waits until the guest panel is answered.
			Assert.False(GameHost.Shown("Result"));

			ToResultPage(game, "Reward/FriendGuest/InviteButton");
			Assert.Equal(1, game.Requests("friend/sendInvitation.php {friend_id=1003,"));
			// An accepted request brings up no dialog.
			Assert.Null(GameHost.DialogContent());
		}
	}

	[Fact]
	public void ARefusedFriendRequestSaysWhyThenMovesOn()
	{
		using (GameHost game = new GameHost())
		{
			// Satomi has a request waiting already: the server refuses with 370.
			ToBattleCards(game, 1);
			RunToResult(game);
			game.Tap("Reward/FriendGuest/InviteButton");
			// A refused request shows its dialog, and the result page opens only after OK.
			game.Until(() => GameHost.DialogContent() == "BATTLE_RESULT_TEXT4");
			Assert.False(GameHost.Shown("Result"));
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Shown("Result"));
			// The refused request is sent once and not retried.
			Assert.Equal(1, game.Requests("friend/sendInvitation.php"));
		}
	}

	[Fact]
	public void TheMenuTutorialEndsAtTheResultSavedAndItsRewardsShowOnTheMenu()
	{
		using (GameHost game = new GameHost())
		{
			ToBattleCards(game, 1);
			game.Tap("StartButton");
			game.Until(() => Application.loadedLevelName == DistanceManager.RunnerScene);
			// The tutorial as it is in its run (step 80): not yet done on the server.
			game.EditData(User, "\"tutorial\":99", "\"tutorial\":0");
			game.EditData(Save, "\"tutorial\":99", "\"tutorial\":0");
			KjUser.User.tutorial = 0;
			KjUser.instance.StartCoroutine(KjTutorial.RunTutorialRoutine());
			// The routine is started here and jumped to step 80, where the run stands.
			TutorialCore.instance.Step = 80;

			game.Until(RewardShown, 60f);
			// Ending the tutorial saves it as 15.
			game.Until(() => game.Requests("game/saveTutorial.php {tutorial=15,") == 1);
			game.Run(0.5f);
			Assert.Equal((int)KjTutorial.TutorialStep.NoNeed, KjUser.User.tutorial);
			Assert.Equal(2, KjUser.TutorialRewards.Count);
			Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialCore>());
			Assert.True(KjUser.ShowDialogInNetworkError);
			// The load response now matches the saved 15 for the menu that loads next.
			game.EditData(User, "\"tutorial\":0", "\"tutorial\":15");

			ToResultPage(game, "Reward/FriendGuest/NoButton");
			game.Until(() => GameHost.Shown("RankUpWindow"));
			game.Tap("RankUpWindow/OKButton");
			game.Until(() => GameHost.Shown("Result/BackButton"));
			game.Tap("Result/BackButton");
			game.Until(() => GameHost.Shown("RookieHelpPanel/NextButton"), 20f);
			// Next is tapped four times for pages 2 to 5; then Close brings up the reward dialog.
			for (int page = 2; page <= 5; page++)
			{
				game.Tap("RookieHelpPanel/NextButton");
			}
			game.Tap("RookieHelpPanel/CloseButton");
			game.Until(() => GameHost.Shown("TutorialRewardDialog(Clone)/OKButton"));
			Assert.Equal("cr_000100", GameHost.Find("Grid/Slot1/Image").GetComponent<UISprite>().spriteName);
			Assert.Equal("x100", GameHost.Text("Grid/Slot2/Count"));
			game.Tap("TutorialRewardDialog(Clone)/OKButton");
			// OK on the reward dialog saves the tutorial as 99.
			game.Until(() => game.Requests("game/saveTutorial.php {tutorial=99,") == 1);
		}
	}
}
