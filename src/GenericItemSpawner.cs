/*
 * Picks an item prefab and item record for a spawn point from its color, instantiates the prefab,
 * and passes the record to any Drop or Item component on the new object. Magenta asks the spawn
 * table for both prefab and record; other colors map to an item type whose prefab comes from a
 * fixed table. Tutorial mode overrides two colors.
 */
using UnityEngine;

public class GenericItemSpawner : Spawner
{
	public bool UseDB = true;

	protected override void Start ()
	{
		BaseItem itemInfos = null;
		
		if ( this.UseDB )
		{
			if ( this.color == new Color(1, 0, 1) )
			{
				this.PrefabName = SpawnTableManager.instance.GetItemPrefabName(out itemInfos);
				// Emptied so that Spawner loads the prefab by PrefabName alone.
				this.PrefabPath = string.Empty;
			}
			else if ( this.color != new Color(1, 0, 1) )
			{
				SpawnTableManager.ItemType	itemType = this.GetItemTypeFromColor();
				this.PrefabName = SpawnTableManager.PairGenericItemTypeToPrefab[itemType];
				this.PrefabPath = string.Empty;
				itemInfos = new BaseItem(itemType.ToString());
			}
		}
		
		
		if ( TutorialManager.IsInTutorialMode )
		{
			if ( this.color == new Color(1, 0, 1) )
			{
				this.PrefabName = "Prefabs/GenericPowerUp";
				itemInfos = new BaseItem(SpawnTableManager.ItemType.it_000001.ToString());
			}
			else if ( this.color == new Color(1, 120 / (float)255, 0) )
			{
				// The second tutorial color swaps only the prefab and keeps whatever record was
				// chosen above.
				this.PrefabName = "Prefabs/Chest";
			}
		}
		
		if ( this.PrefabName != string.Empty )
		{
			base.Start();
			if ( this.generatedObject != null )
			{
				if ( this.generatedObject.GetComponent<Drop>() != null )
					this.generatedObject.GetComponent<Drop>().SetItemInfos(itemInfos);
				if ( this.generatedObject.GetComponent<Item>() != null )
					this.generatedObject.GetComponent<Item>().InitInfos(itemInfos);
			}
		}
	}
	
	private SpawnTableManager.ItemType	GetItemTypeFromColor()
	{
		SpawnTableManager.ItemType	itemType = SpawnTableManager.ItemType.it_000000;
		if ( RunnerConstants.PairColorItemType.ContainsKey(this.color) )
		{
			itemType = RunnerConstants.PairColorItemType[this.color];
		}
		else
		{
			Debug.LogWarning("Couldn't find an element for color : " + this.color);
		}
		
		return itemType;
	}
}
