// The runner stage: loading a level from its map, running and jumping, pickups, pause, death and
// continue, clear (issue: into a run and the runner stage, jobs 3-8).
using System.Linq;
using UnityEngine;
using Xunit;

public class RunnerTests
{
	/// <summary>
	/// Server data file for the story details. The clear test rewrites its main_value through
	/// EditData before QuestRun, so the quest loads with the changed goal.
	/// </summary>
	private const string Details = "api/story/getStoryDetails.php@story_id=so_000002.json";

	/// <summary>
	/// Free run from the quest screen through friend select and the battle cards, until play begins.
	/// </summary>
	internal static void FreeRun(GameHost game)
	{
		// Reaches friend select through the free-run entry on the quest screen, then shares
		// IntoTheRun with QuestRun.
		RunStartTests.StartToQuests(game);
		RunStartTests.FreeRunToFriendSelect(game);
		IntoTheRun(game);
	}

	/// <summary>
	/// The quest the quest screen centres (Quest 2-2: pick up 3 items), after its story, until play begins.
	/// </summary>
	internal static void QuestRun(GameHost game)
	{
		RunStartTests.StartToQuests(game);
		// The quest panel must be open before its start button exists; a quest start plays its
		// story first, which is skipped here.
		game.Until(RunStartTests.QuestPanelOpen);
		game.Tap("QuestPanel/StartButton");
		game.Until(() => GameHost.Shown("Story/SkipButton"));
		game.Tap("Story/SkipButton");
		// Waits for the Friend scene with all three friends listed, so that ChooseAndWaitForCards
		// has its entries to pick from.
		game.Until(() => Application.loadedLevelName == "Friend" && RunStartTests.FriendCount() == 3);
		IntoTheRun(game);
	}

	private static void IntoTheRun(GameHost game)
	{
		// Picks through ChooseAndWaitForCards with 1 and waits for the cards. The Game phase gets
		// up to 15 seconds because the level build, the stage title and the Start phase come
		// first.
		RunStartTests.ChooseAndWaitForCards(game, 1);
		game.Tap("StartButton");
		game.Until(() => Phase() == PhaseManager.Phases.Game, 15f);
	}

	internal static PhaseManager.Phases? Phase()
	{
		// Null while no PhaseManager exists, for example before the runner scene loads, so Until
		// predicates can poll it from any scene without throwing.
		return PhaseManager.GetInstance != null ? PhaseManager.GetInstance.GetCurrentPhase() : (PhaseManager.Phases?)null;
	}

	internal static Transform Player
	{
		// Looked up by tag on every read. When no object carries the Player tag,
		// FindGameObjectWithTag returns null and the transform access throws.
		get { return GameObject.FindGameObjectWithTag("Player").transform; }
	}

	/// <summary>
	/// A tap on the screen where no button is (left half jumps, right half attacks), then a short run.
	/// </summary>
	internal static void TouchAt(GameHost game, float x, float y)
	{
		// The 0.1 seconds of play let the touch be handled before the caller's next assertion.
		TouchScreen.Touch(x, y);
		game.Run(0.1f);
	}

	[Fact]
	public void AFreeRunBuildsItsLevelFromTheMapShowsTheTitleAndGoThenPlays()
	{
		// FreeRun is not used here because it waits past the Start phase, which this test has to
		// see.
		using (GameHost game = new GameHost())
		{
			RunStartTests.StartToQuests(game);
			RunStartTests.FreeRunToFriendSelect(game);
			RunStartTests.ChooseAndWaitForCards(game, 1);
			game.Tap("StartButton");
			game.Until(() => Phase() == PhaseManager.Phases.Start);
			Assert.True(GameHost.Shown("UI/StageTitle"));
			// During the Start phase the stage title shows and touches are ignored.
			Assert.True(RunnerInputManager.IgnoreInput);
			game.Until(() => Phase() == PhaseManager.Phases.Game);
			Assert.True(GameHost.Shown("UI/GoAnim"));
			Assert.True(GameHost.Shown("UI/PauseButton"));

			// e_001: a hole at columns 40-42, an enemy at 18, a dummy at 25, an obstacle at 34.
			AIBase[] enemies = Object.FindObjectsOfType<AIBase>();
			// One enemy of each type from the e_001 map must have been built.
			Assert.Contains(enemies, e => e.Type == AIBase.EnemyTypes.Parasite);
			Assert.Contains(enemies, e => e.Type == AIBase.EnemyTypes.Dummy);
			Assert.Contains(enemies, e => e.Type == AIBase.EnemyTypes.Obstacle);
			Assert.NotNull(GameObject.Find("GroundHoleLeft(Clone)"));
			game.Run(2f);
			// After 2 seconds of running, the label shows the total distance truncated to an int,
			// followed by " m".
			Assert.Equal((int)Common.MonoSingleton<DistanceManager>.instance.CurrentTotalDistance + " m", GameHost.Text("UI/Distance"));
			// The whole run must log no exception.
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
	[Fact]
	public void ThePlayerRunsTheCameraFollowsALeftTapJumpsTwiceInTheAirAndAHoleKills()
	{
		using (GameHost game = new GameHost())
		{
			FreeRun(game);
			float playerX = Player.position.x;
			float cameraX = Camera.main.transform.position.x;
			game.Run(1f);
			// One second of running moves the player and the camera by the same 5 to 12 units,
			// which shows the camera follows.
			Assert.InRange(Player.position.x - playerX, 5f, 12f);
			Assert.InRange(Camera.main.transform.position.x - cameraX, 5f, 12f);

			float ground = Player.position.y;
			// x = 100 lies in the left half of the screen, so this tap jumps; 0.2 seconds later
			// the player is more than 0.5 above the ground height.
			TouchAt(game, 100, 300);
			game.Run(0.1f);
			Assert.True(Player.position.y > ground + 0.5f);
			TouchAt(game, 100, 300);
			TouchAt(game, 100, 300);
			// Three left taps, the last two in the air, leave TotalJumps at 2.
			Assert.Equal(2, Common.MonoSingleton<DistanceManager>.instance.TotalJumps);
			// A right tap attacks and does not jump.
			game.Until(() => Player.GetComponent<PlayerController>().IsGrounded);
			// x = 860 lies in the right half, which attacks, so the jump count stays 2.
			TouchAt(game, 860, 300);
			Assert.Equal(2, Common.MonoSingleton<DistanceManager>.instance.TotalJumps);

			// The first hole (columns 40-42) ends the free run: its save, then the results.
			game.Until(() => PlayerDeathController.IsPlayerDead);
			// With column n at x = n + 10, the hole at columns 40-42 spans x 50-52, inside the
			// asserted 45-60.
			Assert.InRange(Player.position.x, 45f, 60f);
			game.Until(() => game.Requests("saveOtpEnd.php") == 1);
			// The end save reports clear=0: the free run ended by death, not by a clear.
			Assert.Equal(1, game.Requests("clear=0,"));
		}
	}
	private static UISprite EffectIcon(int slot)
	{
		// Slot n is the icon "ItemEffects/Effect" + n; slot 0 shows the first timed effect.
		return GameHost.Find("ItemEffects/Effect" + slot).GetComponent<UISprite>();
	}

	[Fact]
	public void CoinsAndItemsArePickedUpCountedAndGiveTheirTimedEffectWithItsIcon()
	{
		using (GameHost game = new GameHost())
		{
			FreeRun(game);
			// e_001 (column n at x = n + 10): three coins at columns 5-7, a cure at 12, a speed up at 30.
			game.Until(() => Player.position.x > 24f);
			Assert.Equal(3, Common.MonoSingleton<DropManager>.instance.CoinObtained);
			Assert.Equal("3", GameHost.Text("UI/Coins"));
			// The cure acts at once and takes no icon, so slot 0 is still off.
			Assert.False(EffectIcon(0).enabled);

			game.Until(() => Player.position.x > 41f);
			Assert.True(EffectIcon(0).enabled);
			Assert.Equal("it_000002", EffectIcon(0).spriteName);
			// The speed up raises SpeedFactor to 2.25, compared to two decimal places.
			Assert.Equal(2.25f, Player.GetComponent<PlayerController>().SpeedFactor, 2);
		}
	}
	[Fact]
	public void EachItemEffectLastsItsTimeAndASpeedDownCancelsASpeedUp()
	{
		using (GameHost game = new GameHost())
		{
			FreeRun(game);
			// Movement stops so that map items, enemies and the hole cannot change the values
			// checked below.
			Player.GetComponent<PlayerController>().PauseMovement();
			PlayerItemController items = Player.GetComponent<PlayerItemController>();
			PlayerController controller = Player.GetComponent<PlayerController>();
			PlayerCharacteristics characs = Player.GetComponent<PlayerCharacteristics>();

			items.StartItem(Item.ItemElement.SpeedUp, 5f);
			items.StartItem(Item.ItemElement.SpeedDown, 5f);
			game.Run(0.1f);
			// A speed down started while a speed up runs cancels it, leaving a factor of 1.
			Assert.Equal(1f, controller.SpeedFactor, 2);
			items.StartItem(Item.ItemElement.SpeedDown, 5f);
			// A second speed down, now with no speed up to cancel, gives 0.75 and the icon
			// it_000000.
			Assert.Equal(0.75f, controller.SpeedFactor, 2);
			Assert.Equal("it_000000", EffectIcon(0).spriteName);

			characs.SubHP(5, false);
			int hurt = characs.CurrentHP;
			items.StartItem(Item.ItemElement.Cure, 0f);
			// The cure restores a fifth of MaxHP to the HP left after the 5-point hit.
			Assert.Equal(hurt + characs.MaxHP / 5, characs.CurrentHP);
			items.StartItem(Item.ItemElement.Invincible, 3f);
			items.StartItem(Item.ItemElement.AttackUp, 3f);
			items.StartItem(Item.ItemElement.Flying, 3f);
			items.StartItem(Item.ItemElement.EnableBlock, 3f);
			Assert.True(Player.GetComponent<InvincibilityController>().IsInvicible);
			Assert.True(characs.BonusDamageRatio > 0f);
			Assert.True(Player.GetComponent<JumpController>().AllowLongJump);
			Assert.True(StageTheme.FillBlockEnabled);
			// After these four 3-second effects, slot 4 shows it_000006.
			Assert.Equal("it_000006", EffectIcon(4).spriteName);

			// The bomb kills the parasites within 30 of the player.
			AIParasite parasite = Object.FindObjectsOfType<AIParasite>().Where(p => p.transform.position.x > Player.position.x).OrderBy(p => p.transform.position.x).First();
			AIParasite far = Object.FindObjectsOfType<AIParasite>().First(p => p.transform.position.x > parasite.transform.position.x + 30f);
			Player.position = new Vector3(parasite.transform.position.x - 10f, Player.position.y, 0f);
			int kills = Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill;
			items.StartItem(Item.ItemElement.Bomb, 0f);
			// One short step lets the bomb act. The near parasite is deactivated and counted as a
			// kill; the far one stays.
			game.Run(0.1f);
			Assert.False(parasite.gameObject.activeSelf);
			Assert.True(far.gameObject.activeSelf);
			Assert.Equal(kills + 1, Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill);

			// 3.5 seconds outlast the 3-second effects, but not the 5-second speed down started
			// about 0.1 seconds earlier.
			game.Run(3.5f);
			Assert.False(Player.GetComponent<InvincibilityController>().IsInvicible);
			Assert.Equal(0f, characs.BonusDamageRatio, 2);
			Assert.False(Player.GetComponent<JumpController>().AllowLongJump);
			Assert.False(StageTheme.FillBlockEnabled);
			// Two more seconds bring the speed down past its 5 seconds, so speed returns to 1 and
			// slot 0 empties.
			game.Run(2f);
			Assert.Equal(1f, controller.SpeedFactor, 2);
			Assert.False(EffectIcon(0).enabled);
		}
	}
	[Fact]
	public void PauseStopsThePlayAndResumeCountsDownThreeTwoOneFirst()
	{
		using (GameHost game = new GameHost())
		{
			QuestRun(game);
			TouchScreen.Tap("UI/PauseButton");
			game.Run(0.5f);
			Assert.True(GameHost.Shown("PauseScreen/PauseWindow"));
			float x = Player.position.x;
			game.Run(1f);
			// While paused, a full second of game time does not move the player.
			Assert.Equal(x, Player.position.x);

			TouchScreen.Tap("PauseWindow/ResumeButton");
			game.Run(0.1f);
			Assert.False(GameHost.Shown("UI/PauseScreen"));
			// Resuming hides the pause screen and counts from 3, one step per second, with the
			// player held still.
			Assert.Equal("3", GameHost.Text("ResumeCountdown/Count"));
			game.Run(1f);
			Assert.Equal("2", GameHost.Text("ResumeCountdown/Count"));
			Assert.Equal(x, Player.position.x);
			game.Until(() => !GameHost.Shown("UI/ResumeCountdown"));
			Assert.True(GameHost.Shown("UI/GoAnim"));
			game.Run(0.5f);
			// After the countdown the Go animation plays and running resumes: more than 2 units in
			// half a second.
			Assert.True(Player.position.x > x + 2f);
		}
	}

	[Fact]
	public void DeathOffersAPaidContinueTheShopWhenShortAndGivingUpSavesAndLeaves()
	{
		using (GameHost game = new GameHost())
		{
			QuestRun(game);
			// Left to run with no input, the player dies within 15 seconds. The death window shows
			// the 100 crystals and stops time.
			game.Until(() => GameHost.Shown("UI/DeathHUD"), 15f);
			Assert.Equal("BattleScreen_DeathWindow_Text", GameHost.Text("DeathHUD/Text"));
			Assert.Equal("100", GameHost.Text("DeathHUD/Crystals"));
			Assert.Equal(0f, Time.timeScale);

			TouchScreen.Tap("DeathHUD/ContinueButton");
			game.Until(() => Phase() == PhaseManager.Phases.Game);
			// The continue charges 5 crystals through consumeMoney with item_cd 1010: 100 - 5 =
			// 95. The player then revives at full HP.
			Assert.Equal(1, game.Requests("consumeMoney.php {item_cd=1010, item_name=continue, item_unit_price=5,"));
			Assert.Equal(95, KjUser.User.money);
			Assert.False(GameHost.Shown("UI/DeathHUD"));
			game.Until(() => !PlayerDeathController.IsPlayerDead);
			Assert.Equal(Player.GetComponent<PlayerCharacteristics>().MaxHP, Player.GetComponent<PlayerCharacteristics>().CurrentHP);

			game.Until(() => GameHost.Shown("UI/DeathHUD"), 15f);
			// 4 crystals are short of the price of 5. The age check is recorded so that the
			// continue opens the shop itself instead of the age dialog.
			KjUser.User.money = 4;
			PlayerPrefs.SetInt("BuyFirstTime", 1);
			PlayerPrefs.SetString("BirthDay", new System.DateTime(1990, 5, 1).ToString());
			TouchScreen.Tap("DeathHUD/ContinueButton");
			game.Run(0.5f);
			Assert.True(ShopController.IsShopActive);
			Assert.Equal(1, game.Requests("consumeMoney.php"));
			// No second consumeMoney is sent and the phase stays Death while the shop is open.
			Assert.Equal(PhaseManager.Phases.Death, Phase());

			// The shop window is removed so the give-up button can be tapped.
			Object.Destroy(Object.FindObjectOfType<MainShop>().gameObject);
			TouchScreen.Tap("DeathHUD/GiveUpButton");
			game.Until(() => Application.loadedLevelName != DistanceManager.RunnerScene);
			Assert.Equal(1, game.Requests("saveOtpEnd.php"));
			// Giving up leaves the runner scene with one end save that reports clear=0.
			Assert.Equal(1, game.Requests("clear=0,"));
		}
	}
	[Fact]
	public void TheLevelsEndClearsTheQuestWithTheClearWindowSavesAWinAndOpensTheResult()
	{
		using (GameHost game = new GameHost())
		{
			// Quest 2-2 asks for one item; its level ends at 40 m.
			game.EditData(Details, "\"main_value\":\"3\"", "\"main_value\":\"1\"");
			QuestRun(game);
			// Set only after play has begun, this makes the current level end at 40 m.
			LevelData.DistanceForEachLevel = 40f;
			game.Until(() => Phase() == PhaseManager.Phases.Clear);
			// The 1.5 seconds give the clear window time to show its letters.
			game.Run(1.5f);
			Assert.True(GameHost.Shown("ClearWindow/Window/Letter0"));
			Assert.True(Common.MonoSingleton<QuestWatcher>.instance.IsMainQuestCompleted());
			game.Until(() => Application.loadedLevelName == "BattleResult");
			Assert.Equal(1, game.Requests("saveOtpEnd.php"));
			// A clear saves clear=1 and opens the BattleResult scene.
			Assert.Equal(1, game.Requests("clear=1,"));
		}
	}

	[Fact]
	public void AFreeRunGoesOnToItsNextLevelWithStrongerEnemies()
	{
		using (GameHost game = new GameHost())
		{
			FreeRun(game);
			// In a free run, reaching the shortened level end loads the next level instead of
			// clearing.
			LevelData.DistanceForEachLevel = 40f;
			game.Until(() => Phase() == PhaseManager.Phases.LoadNextLevel || Phase() == PhaseManager.Phases.Wait);
			game.Until(() => Phase() == PhaseManager.Phases.Start);
			Assert.Equal(1, StageTheme.Instance.totalLevelIndex);
			Assert.True(GameHost.Shown("UI/StageTitle"));
			Assert.True(Player.position.x < 20f);
			// The next level is at index 1, starts the player near the beginning, and raises
			// EnemyHPStart to 1.25.
			Assert.Equal(1.25f, LevelData.EnemyHPStart, 2);
			// Restores a long level so the new level cannot end during the rest of the test.
			LevelData.DistanceForEachLevel = 500f;
			game.Until(() => Phase() == PhaseManager.Phases.Game);
			// Moving on to the next level sends no saveOtp request.
			Assert.Equal(0, game.Requests("saveOtp.php"));
		}
	}
}
