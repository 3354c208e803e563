// Runner combat: melee, rope and Migi attacks, enemies and obstacles, damage, battle-card skills,
// bosses (issue: runner combat).
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	private static Transform Player
	{
		get { return RunnerTests.Player; }
	}

	/// <summary>
	/// A quest run whose red spawners all make parasites (no passers-by), until play begins.
	/// </summary>
	private static void QuestRunAmongParasites(GameHost game)
	{
		game.WriteData("api/game/getEnemySpawnData.php.json",
			"{\"result\":true,\"entry\":[{\"e_spawn_id\":\"1\",\"stage\":\"1\",\"enemy_id\":\"en_900000\",\"rate\":\"100\"}]}");
		RunnerTests.QuestRun(game);
	}

	/// <summary>
	/// The nearest live enemy of that kind ahead of the player.
	/// </summary>
	private static T Ahead<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>().Where(e => e.transform.position.x > Player.position.x)
			.OrderBy(e => e.transform.position.x).First();
	}

	[Fact]
	public void ARightTapStrikesTheEnemyInReachWhichDiesAndDropsItsCoin()
	{
		using (GameHost game = new GameHost())
		{
			// Parasites of 5 HP, which a blow kills before they reach the player (a parasite that
			// runs into the player dies without its drop); DEX 100 keeps the blow at its full damage.
			game.EditData("api/game/getEnemyData.php.json", "\"hp\":\"10\"", "\"hp\":\"5\"");
			game.EditData("api/game/load.php.json", "\"dex_lv\":1", "\"dex_lv\":100");
			QuestRunAmongParasites(game);
			// Past the map's coins (columns 5-7) first.
			game.Until(() => Player.position.x > 18f);
			AIParasite parasite = Ahead<AIParasite>();
			Characteristics enemy = parasite.GetComponent<Characteristics>();
			DropManager drops = Common.MonoSingleton<DropManager>.instance;
			int coins = drops.CoinObtained;
			game.Until(() => parasite.transform.position.x - Player.position.x < 3f);
			RunnerTests.TouchAt(game, 860, 300);
			game.Run(0.2f);
			Assert.Equal(0, enemy.CurrentHP);
			Assert.Equal(enemy.MaxHP, Common.MonoSingleton<DistanceManager>.instance.CumulatedDamage);
			Assert.False(parasite.gameObject.activeSelf);
			Assert.Equal(1, Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill);
			// Its coin lies where it died, and the player runs into it.
			game.Until(() => drops.CoinObtained == coins + 1, 1f);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	/// <summary>
	/// A tap on the object, where the screen shows it.
	/// </summary>
	private static void TapOn(GameHost game, Transform target)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(target.position + Vector3.up);
		RunnerTests.TouchAt(game, screen.x, screen.y);
	}

	[Fact]
	public void ATapOnAnEnemyInRangeThrowsTheRopeWhichHitsOnceRetractsAndCanBeThrownAgain()
	{
		using (GameHost game = new GameHost())
		{
			game.EditData("api/game/load.php.json", "\"atk_type\":0", "\"atk_type\":1");
			QuestRunAmongParasites(game);
			AIParasite parasite = Ahead<AIParasite>();
			Characteristics enemy = parasite.GetComponent<Characteristics>();
			game.Until(() => parasite.transform.position.x - Player.position.x < 10f);
			TapOn(game, parasite.transform);
			Assert.NotNull(Object.FindObjectOfType<FakeRope>());
			game.Run(0.4f);
			int taken = enemy.MaxHP - enemy.CurrentHP;
			Assert.True(taken > 0);
			// One blow, though the ray to the target crosses the target's own colliders.
			Assert.Equal(1, PlayerCharacteristics.GetInstance.Combo);
			Assert.Equal(taken, Common.MonoSingleton<DistanceManager>.instance.CumulatedDamage);
			game.Run(0.4f);
			Assert.Null(Object.FindObjectOfType<FakeRope>());

			if (parasite.gameObject.activeSelf)
			{
				TapOn(game, parasite.transform);
				Assert.NotNull(Object.FindObjectOfType<FakeRope>());
				game.Run(0.4f);
				Assert.True(Common.MonoSingleton<DistanceManager>.instance.CumulatedDamage > taken);
			}
		}
	}
	[Fact]
	public void MigiSentOutRunsAheadStrikesAnEnemyAndComesBackOnATap()
	{
		using (GameHost game = new GameHost())
		{
			game.EditData("api/game/load.php.json", "\"atk_type\":0", "\"atk_type\":2");
			QuestRunAmongParasites(game);
			AttackMigiController owner = Player.GetComponent<AttackMigiController>();
			AIParasite parasite = Ahead<AIParasite>();
			RunnerTests.TouchAt(game, 860, 300);
			Assert.False(owner.IsMigiAttached);
			Assert.True(GameHost.Shown("UI/MigiTimer"));
			MigiController migi = Object.FindObjectOfType<MigiController>();
			game.Run(0.5f);
			Assert.True(migi.transform.position.x > Player.position.x + 1f);

			game.Until(() => parasite.GetComponent<Characteristics>().CurrentHP < parasite.GetComponent<Characteristics>().MaxHP, 3f);
			RunnerTests.TouchAt(game, 860, 300);
			game.Until(() => owner.IsMigiAttached, 3f);
			Assert.True(migi == null);
			Assert.False(GameHost.Shown("UI/MigiTimer"));
		}
	}

	[Fact]
	public void MigiComesBackByItselfAfterTwentySeconds()
	{
		using (GameHost game = new GameHost())
		{
			game.EditData("api/game/load.php.json", "\"atk_type\":0", "\"atk_type\":2");
			QuestRunAmongParasites(game);
			Player.GetComponent<PlayerController>().PauseMovement();
			AttackMigiController owner = Player.GetComponent<AttackMigiController>();
			RunnerTests.TouchAt(game, 860, 300);
			game.Run(19.5f);
			Assert.False(owner.IsMigiAttached);
			game.Until(() => owner.IsMigiAttached, 3f);
		}
	}
	[Fact]
	public void EnemiesAndObstaclesHurtThePlayerWhoBlinksUnhurtForAWhile()
	{
		using (GameHost game = new GameHost())
		{
			QuestRunAmongParasites(game);
			PlayerCharacteristics player = PlayerCharacteristics.GetInstance;
			InvincibilityController invincibility = Player.GetComponent<InvincibilityController>();
			// The first parasite (attack 1) runs into the player.
			game.Until(() => player.CurrentHP < player.MaxHP);
			float hit = Time.time;
			Assert.Equal(player.MaxHP - 1, player.CurrentHP);
			Assert.True(invincibility.IsInvicible);
			Assert.True(Player.GetComponent<ModelController>().ModelHelper.BodyAlphaController.enabled);
			game.Run(1f);
			Assert.Equal((float)player.CurrentHP / player.MaxHP, GameHost.Find("UI/HPGauge").GetComponent<UISlider>().value, 2);
			game.Until(() => !invincibility.IsInvicible, 2f);
			Assert.InRange(Time.time - hit, 1.9f, 2.1f);

			// The obstacle at column 34 (attack 1) goes when it hurts.
			AIObstacle obstacle = Ahead<AIObstacle>();
			int hp = player.CurrentHP;
			game.Until(() => !obstacle.gameObject.activeSelf, 3f);
			Assert.Equal(hp - 1, player.CurrentHP);
		}
	}
	[Fact]
	public void TheSkillBarLaunchesTheCardsSkillsForTheirTimeThenRecastsThem()
	{
		using (GameHost game = new GameHost())
		{
			// Battle cards: Card 2 (switch to the rope), Card 3 (passive: rescue at 5 HP), Card 1
			// (attack up 25 %); the leader Card 1, the helper's leader Card 3.
			QuestRunAmongParasites(game);
			Player.GetComponent<PlayerController>().PauseMovement();
			for (int i = 0; i < 5; i++)
			{
				Assert.True(GameHost.Shown("SkillBar/Skill" + i));
			}
			Assert.Equal(2, BattleCardManager.GetCardCount(BattleCardManager.CardTarget.RescueFromHPDeath));

			TouchScreen.Tap("SkillBar/Skill2");
			TouchScreen.Tap("SkillBar/Skill0");
			game.Run(0.1f);
			Assert.Equal(0.25f, BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUp), 2);
			Assert.Equal(AttackController.AttackStyle.RANGED, Player.GetComponent<AttackController>().CurrentStyle);
			game.Run(5f);
			Assert.Equal(0f, BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUp), 2);
			Assert.Equal(AttackController.AttackStyle.NEAR, Player.GetComponent<AttackController>().CurrentStyle);
			TouchScreen.Tap("SkillBar/Skill2");
			game.Run(5f);
			Assert.Equal(0f, BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUp), 2);
			// A third of its recast is done: the radial shows the two thirds to go.
			Assert.InRange(GameHost.Find("Skill2/Radial").GetComponent<UISprite>().fillAmount, 0.6f, 0.7f);
			// The leader's own attack up is still there to launch.
			TouchScreen.Tap("SkillBar/Skill3");
			game.Run(0.1f);
			Assert.Equal(0.25f, BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUp), 2);

			// Each rescue card saves the player from death once.
			PlayerCharacteristics player = PlayerCharacteristics.GetInstance;
			player.SubHP(player.MaxHP, false);
			Assert.Equal(5, player.CurrentHP);
			player.SubHP(player.MaxHP, false);
			Assert.Equal(5, player.CurrentHP);
			player.SubHP(player.MaxHP, false);
			Assert.Equal(0, player.CurrentHP);
			game.Until(() => RunnerTests.Phase() == PhaseManager.Phases.DeathAnim);
		}
	}
	/// <summary>
	/// The first event's quest, a boss stage, until play begins.
	/// </summary>
	private static void BossStageRun(GameHost game)
	{
		RunStartTests.StartToQuests(game);
		game.Until(RunStartTests.QuestPanelOpen);
		game.Tap("StoryPanel/ToButton");
		EngineHost.PressKey(KeyCode.Escape);
		game.Run(0.5f);
		game.Tap("StoryPanel/ToButton");
		game.Tap("EventPanel/Grid/EventItem(Clone)[1]");
		game.Until(RunStartTests.QuestPanelOpen);
		game.Tap("QuestPanel/StartButton");
		game.Until(() => Application.loadedLevelName == "Friend" && RunStartTests.FriendCount() == 3);
		RunStartTests.ChooseAndWaitForCards(game, 1);
		game.Tap("StartButton");
		game.Until(() => RunnerTests.Phase() == PhaseManager.Phases.Game, 15f);
	}

	[Fact]
	public void ABossStageWarnsOpensWithItsAnimationAndTheBeatenBossCompletesTheQuest()
	{
		using (GameHost game = new GameHost())
		{
			// The first event's quest: its boss, whose defeat is the quest. DEX 100 keeps the blows
			// at their full damage.
			game.EditData("api/game/load.php.json", "\"dex_lv\":1", "\"dex_lv\":100");
			BossStageRun(game);
			Assert.True(LevelData.IsBossMode);
			Assert.False(GameHost.Shown("UI/GoAnim"));

			BossPhaseManager phases = BossPhaseManager.GetInstance;
			game.Until(() => GameHost.Shown("ParasiteDetector/CutIn"), 3f);
			Assert.Equal("BattleScreen_Boss_Warning", GameHost.Text("CutIn/Label"));
			Assert.True(RunnerInputManager.IgnoreInput);
			game.Until(() => phases.GetCurrentPhase() == BossPhaseManager.Phases.StartBoss, 3f);
			Assert.True(GameHost.Shown("UI/BossStartAnim"));
			game.Until(() => phases.GetCurrentPhase() == BossPhaseManager.Phases.Game, 6f);
			Assert.False(GameHost.Shown("UI/BossStartAnim"));

			// The boss rushes at the player, who strikes it when it comes in reach.
			AIBoss boss = Object.FindObjectOfType<AIBoss>();
			Assert.Equal(15, boss.GetComponent<Characteristics>().MaxHP);
			for (int i = 0; i < 200 && boss.gameObject.activeSelf; i++)
			{
				if (boss.transform.position.x - Player.position.x < 2.5f)
				{
					RunnerTests.TouchAt(game, 860, 300);
				}
				game.Run(0.1f);
			}
			Assert.Equal(BossPhaseManager.Phases.End, phases.GetCurrentPhase());
			Assert.Equal(0.5f, Time.timeScale);
			game.Until(() => Application.loadedLevelName == "BattleResult", 15f);
			Assert.Equal(1, game.Requests("clear=1,"));
		}
	}

	[Fact]
	public void MigiSentOutInABossStageRunsAheadOnTheBossGround()
	{
		using (GameHost game = new GameHost())
		{
			game.EditData("api/game/load.php.json", "\"atk_type\":0", "\"atk_type\":2");
			BossStageRun(game);
			game.Until(() => BossPhaseManager.GetInstance.GetCurrentPhase() == BossPhaseManager.Phases.Game, 12f);
			RunnerTests.TouchAt(game, 860, 300);
			MigiController migi = Object.FindObjectOfType<MigiController>();
			game.Run(3f);
			Assert.True(migi.transform.position.x > Player.position.x + 1f);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	[Fact]
	public void MigiStrikesAnObstacleToDeathBeforeThePlayerReachesIt()
	{
		using (GameHost game = new GameHost())
		{
			// DEX 100 keeps Migi's blows at their full damage.
			game.EditData("api/game/load.php.json", "\"atk_type\":0", "\"atk_type\":2");
			game.EditData("api/game/load.php.json", "\"dex_lv\":1", "\"dex_lv\":100");
			QuestRunAmongParasites(game);
			AIObstacle obstacle = Ahead<AIObstacle>();
			RunnerTests.TouchAt(game, 860, 300);
			game.Until(() => !obstacle.gameObject.activeSelf, 8f);
			Assert.Equal(0, obstacle.GetComponent<Characteristics>().CurrentHP);
			Assert.True(Player.position.x < obstacle.transform.position.x);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
}
