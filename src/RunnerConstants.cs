using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The runner's map format and map lists: in a map image white is nothing and black is ground;
/// these colours place enemies and items (others are matched by the scene's spawners), and these
/// maps serve the tutorial and a free run without maps of its own.
/// </summary>
public static class RunnerConstants
{
	public static readonly string[] LevelTexturesTutorial = { "MapsGeneric_Game/tutorial_001" };
	public static readonly string[] LevelTexturesFreeRun = { "e_001" };

	public static readonly Dictionary<Color, SpawnTableManager.EnemyType> PairColorEnemyType = new Dictionary<Color, SpawnTableManager.EnemyType>
	{
		{ new Color(1f, 0f, 0f), SpawnTableManager.EnemyType.Mix },
		{ new Color(1f, 1f, 0f), SpawnTableManager.EnemyType.OnlyDummy },
		{ new Color(128 / 255f, 0f, 0f), SpawnTableManager.EnemyType.OnlyParasite },
	};

	public static readonly Dictionary<Color, string> PairColorEnemyId = new Dictionary<Color, string>
	{
		{ new Color(1f, 0f, 128 / 255f), "en_900000" },
	};

	public static readonly Dictionary<Color, SpawnTableManager.ItemType> PairColorItemType = new Dictionary<Color, SpawnTableManager.ItemType>
	{
		{ new Color(0f, 1f, 0f), SpawnTableManager.ItemType.it_000001 },
		{ new Color(0f, 1f, 1f), SpawnTableManager.ItemType.it_000002 },
		{ new Color(0f, 128 / 255f, 0f), SpawnTableManager.ItemType.it_001001 },
	};
}
