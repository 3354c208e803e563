// The first-run tutorial's run (issue: results and tutorials, the rest of job 3).
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialRunTests
{
	private const string User = "api/game/load.php.json";

	/// <summary>
	/// A new player through the menu tutorial (friend select, the battle cards) into its run.
	/// </summary>
	internal static void IntoTheTutorialRun(GameHost game)
	{
		game.EditData(User, "\"tutorial\":99", "\"tutorial\":0");
		// DEX 100 keeps the blows at their full damage, so that one blow opens the chest.
		game.EditData(User, "\"dex_lv\":1", "\"dex_lv\":100");
		game.WriteData("api/login/getInformation.php.json", "{\"result\":true,\"entry\":[]}");
		game.SignUp("Shinichi");
		game.Until(() => Application.loadedLevelName == "MainMenu", 40f);
		for (int i = 0; i < 3; i++)
		{
			RunStartTests.TapThrough(game);
		}
		game.Tap("Icons/StoryIcon");
		game.Until(() => GameHost.Shown("TutorialPanel(Clone)/Prologue") && RunStartTests.QuestPanelOpen());
		game.Tap("Prologue");
		game.Until(() => Application.loadedLevelName == "Friend");
		RunStartTests.TapThrough(game);
		game.Until(() => GameHost.Shown("TutorialPanel(Clone)/SelectButton"));
		game.Tap("TutorialPanel(Clone)/SelectButton");
		game.Until(() => Application.loadedLevelName == "GamePrev" && GameHost.Shown("GamePrev/TipPanel"));
		for (int i = 0; i < 8; i++)
		{
			RunStartTests.TapThrough(game);
		}
		game.Until(() => GameHost.Shown("TutorialPanel(Clone)/StartButton"));
		game.Tap("TutorialPanel(Clone)/StartButton");
		game.Until(() => Application.loadedLevelName == DistanceManager.RunnerScene);
	}

	/// <summary>
	/// Waits until play stops for a lesson whose action is open; play stays stopped until it is done.
	/// Returns the lesson's prompt.
	/// </summary>
	private static string Lesson(GameHost game, System.Func<bool> open)
	{
		game.Until(() => Time.timeScale == 0f && open(), 20f);
		float x = RunnerTests.Player.position.x;
		game.Run(1f);
		Assert.Equal(x, RunnerTests.Player.position.x);
		return GameHost.Text("TutorialElements/Dialog/Label");
	}

	private static bool Over(float x)
	{
		return RunnerTests.Player.position.x > x && RunnerTests.Player.GetComponent<PlayerController>().IsGrounded;
	}

	[Fact]
	public void TheTutorialRunStopsAtEachLessonUntilItsActionIsDoneAndGoesOnToTheResult()
	{
		using (GameHost game = new GameHost())
		{
			IntoTheTutorialRun(game);
			PlayerCharacteristics hero = RunnerTests.Player.GetComponent<PlayerCharacteristics>();
			DistanceManager records = Common.MonoSingleton<DistanceManager>.instance;

			// The screen's parts are explained; a touch goes on once its hint is up, 3 s later.
			game.Until(() => GameHost.Shown("TutorialElements/Explanation") && Time.timeScale == 0f, 15f);
			float x = RunnerTests.Player.position.x;
			RunnerTests.TouchAt(game, 480, 320);
			game.Run(1f);
			Assert.Equal(x, RunnerTests.Player.position.x);
			game.Until(() => GameHost.Shown("TutorialElements/Click"));
			RunnerTests.TouchAt(game, 480, 320);
			game.Run(0.5f);
			Assert.True(RunnerTests.Player.position.x > x + 1f);

			// A jump over the first hole, a jump by key and a second one in the air over the wide hole.
			Assert.Equal("Battle_Tutorial_Jump2", Lesson(game, () => RunnerInputManager.CanPressJump));
			RunnerTests.TouchAt(game, 100, 300);
			game.Until(() => Over(88f));
			Lesson(game, () => RunnerInputManager.CanPressJump);
			EngineHost.PressKey(KeyCode.Space);
			game.Run(0.1f);
			Assert.Equal("Battle_Tutorial_DoubleJump", Lesson(game, () => RunnerInputManager.CanPressJump));
			Assert.True(RunnerTests.Player.position.y > 1f);
			RunnerTests.TouchAt(game, 100, 300);
			game.Until(() => Over(112f));

			// Over the obstacle; the next one cannot be jumped and hurts.
			Assert.Equal("Battle_Tutorial_Obstacle", Lesson(game, () => RunnerInputManager.CanPressJump));
			RunnerTests.TouchAt(game, 100, 300);
			game.Until(() => Over(150f));
			Assert.Equal(hero.MaxHP, hero.CurrentHP);
			game.Until(() => RunnerTests.Player.position.x > 175f);
			Assert.True(hero.CurrentHP < hero.MaxHP);

			// An attack on the parasite, the rope's anchor touched, an attack that opens the chest.
			Assert.Equal("Battle_Tutorial_AttackParasite", Lesson(game, () => RunnerInputManager.CanPressAttack));
			RunnerTests.TouchAt(game, 860, 300);
			game.Run(0.5f);
			Assert.Equal(1, records.CurrentTotalKill);
			Assert.Equal("Battle_Tutorial_Rope2", Lesson(game, () => GameHost.Shown("TutorialElements/Click")));
			Vector3 anchor = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<RopeAnchorSpawner>().transform.position);
			RunnerTests.TouchAt(game, anchor.x, anchor.y);
			game.Run(0.5f);
			Assert.NotEqual(0f, Time.timeScale);
			Assert.Equal("Battle_Tutorial_Treasure2", Lesson(game, () => RunnerInputManager.CanPressAttack));
			Assert.Contains(Object.FindObjectsOfType<AIBase>(), e => e.Type == AIBase.EnemyTypes.Chest);
			RunnerTests.TouchAt(game, 860, 300);
			game.Run(0.5f);
			Assert.DoesNotContain(Object.FindObjectsOfType<AIBase>(), e => e.Type == AIBase.EnemyTypes.Chest);

			// The civilian is passed unharmed; the skill's button is pointed at until it is used.
			Assert.Equal("Battle_Tutorial_Skill", Lesson(game, () => GameHost.Shown("TutorialElements/Click")));
			Assert.Equal(0, records.CivilKills);
			game.Tap("SkillBar/Skill0");
			Assert.NotEqual(0f, Time.timeScale);

			// The last lesson completes the tutorial's quest; the level's end clears it (here shortened
			// from 500 m), and the result saves the tutorial.
			LevelData.DistanceForEachLevel = 400f;
			game.Until(() => Common.MonoSingleton<QuestWatcher>.instance.IsMainQuestCompleted(), 15f);
			game.Until(() => Application.loadedLevelName == "BattleResult", 15f);
			Assert.Equal(1, game.Requests("clear=1,"));
			game.Until(() => game.Requests("game/saveTutorial.php {tutorial=15,") == 1, 20f);
		}
	}
}
