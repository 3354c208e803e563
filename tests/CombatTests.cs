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
			Assert.True(enemy.CurrentHP < enemy.MaxHP);
			Assert.Equal(enemy.MaxHP - enemy.CurrentHP, Common.MonoSingleton<DistanceManager>.instance.CumulatedDamage);

			for (int i = 0; i < 10 && parasite.gameObject.activeSelf; i++)
			{
				RunnerTests.TouchAt(game, 860, 300);
				game.Run(0.2f);
			}
			Assert.False(parasite.gameObject.activeSelf);
			Assert.Equal(1, Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill);
			// Its coin lies where it died, and the player runs into it.
			game.Until(() => drops.CoinObtained == coins + 1, 1f);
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
}
