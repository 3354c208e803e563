using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks what the runner's spawners place, from the spawn tables of the quest's stage (enemies,
/// obstacles, items: each row a rate); an item's name is its id.
/// </summary>
public class SpawnTableManager : MonoBehaviour
{
	public enum EnemyType
	{
		// Any enemy of the table.
		Mix,
		// Passers-by only (AI below 10).
		OnlyDummy,
		// Parasites only.
		OnlyParasite,
	}

	// Power-up items by their effect (Item.ItemElement), then the coin and the card drops.
	public enum ItemType
	{
		it_000000,
		it_000001,
		it_000002,
		it_000003,
		it_000004,
		it_000005,
		it_000006,
		it_000007,
		it_000008,
		it_001001,
		it_001002,
	}

	const string PowerUpPrefab = "Prefabs/GenericPowerUp";

	public static SpawnTableManager instance;

	public static Dictionary<ItemType, string> PairGenericItemTypeToPrefab = new Dictionary<ItemType, string>
	{
		{ ItemType.it_000000, PowerUpPrefab },
		{ ItemType.it_000001, PowerUpPrefab },
		{ ItemType.it_000002, PowerUpPrefab },
		{ ItemType.it_000003, PowerUpPrefab },
		{ ItemType.it_000004, PowerUpPrefab },
		{ ItemType.it_000005, PowerUpPrefab },
		{ ItemType.it_000006, PowerUpPrefab },
		{ ItemType.it_000007, PowerUpPrefab },
		{ ItemType.it_000008, PowerUpPrefab },
		{ ItemType.it_001001, "Prefabs/Coin" },
		{ ItemType.it_001002, "Prefabs/Card" },
	};

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public BaseEnemy GetEnemyToSpawn(EnemyType type)
	{
		string id = Pick(KjUser.EnemySpawns, "enemy_id", delegate(string enemyId)
		{
			BaseEnemy enemy = new BaseEnemy(enemyId);
			return type == EnemyType.Mix || (type == EnemyType.OnlyDummy) == (enemy.ai < 10);
		});
		return id != null ? new BaseEnemy(id) : null;
	}

	/// <summary>
	/// A random item of the stage, with its prefab.
	/// </summary>
	public string GetItemPrefabName(out BaseItem itemInfos)
	{
		string id = Pick(KjUser.ItemSpawns, "item_id", null);
		itemInfos = id != null ? new BaseItem(id) : null;
		ItemType type;
		if (id != null && Enum.IsDefined(typeof(ItemType), id))
		{
			type = (ItemType)Enum.Parse(typeof(ItemType), id);
			return PairGenericItemTypeToPrefab[type];
		}
		return string.Empty;
	}

	public BaseObstacle GetObstacleInfos()
	{
		string id = Pick(KjUser.ObstacleSpawns, "obstacle_id", null);
		return id != null ? new BaseObstacle(id) : null;
	}

	/// <summary>
	/// A row of the current stage by the rates: its value in the column. Rows that the filter
	/// refuses are left out.
	/// </summary>
	static string Pick(Dictionary<string, Dictionary<string, string>> table, string column, Predicate<string> filter)
	{
		if (table == null)
		{
			return null;
		}
		string stage = KjUser.CurrentQuest != null ? KjUser.CurrentQuest.CurrentStageId : null;
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		int total = 0;
		foreach (Dictionary<string, string> row in table.Values)
		{
			int rate;
			string value = BaseEnemy.Value(row, column);
			if ((stage == null || BaseEnemy.Value(row, "stage") == stage) && int.TryParse(BaseEnemy.Value(row, "rate"), out rate) && rate > 0
				&& value != null && (filter == null || filter(value)))
			{
				rows.Add(row);
				total += rate;
			}
		}
		int roll = UnityEngine.Random.Range(0, total);
		foreach (Dictionary<string, string> row in rows)
		{
			roll -= int.Parse(row["rate"]);
			if (roll < 0)
			{
				return row[column];
			}
		}
		return null;
	}
}
