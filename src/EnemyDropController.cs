using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What an enemy leaves when it dies: its own drop item, and, at the rate the treasure table gives
/// for the stage, a treasure; each as its drop object (a coin or a card).
/// </summary>
public class EnemyDropController : MonoBehaviour
{
	List<string> drops = new List<string>();

	public void AddDrop(string itemId)
	{
		drops.Add(itemId);
	}

	public void Drop()
	{
		List<string> items = new List<string>(drops);
		string stage = KjUser.CurrentQuest != null ? KjUser.CurrentQuest.CurrentStageId : null;
		if (KjUser.TreasureSpawn != null && stage != null && KjUser.TreasureSpawn.ContainsKey(stage))
		{
			Dictionary<string, string> treasure = KjUser.TreasureSpawn[stage];
			int rate;
			if (int.TryParse(BaseEnemy.Value(treasure, "rate"), out rate) && UnityEngine.Random.Range(0, 100) < rate)
			{
				items.Add(treasure["item_id"]);
			}
		}
		foreach (string itemId in items)
		{
			if (!Enum.IsDefined(typeof(SpawnTableManager.ItemType), itemId))
			{
				continue;
			}
			string prefabName = SpawnTableManager.PairGenericItemTypeToPrefab[(SpawnTableManager.ItemType)Enum.Parse(typeof(SpawnTableManager.ItemType), itemId)];
			GameObject dropped = Instantiate(AssetLoader.LoadAsset(prefabName, true), transform.position, Quaternion.identity) as GameObject;
			if (dropped == null)
			{
				continue;
			}
			dropped.transform.parent = PersistentController.GetInstanceParent().transform;
			if (dropped.GetComponent<Drop>() != null)
			{
				dropped.GetComponent<Drop>().SetItemInfos(new BaseItem(itemId));
			}
		}
	}
}
