/*
 * Chooses an enemy record for a spawn point and instantiates its AI prefab. The record comes from
 * the point's color: either a fixed enemy id, or a spawn table pick by enemy type. Boss mode and
 * then tutorial mode can replace that record. The record's ai value picks the prefab name before
 * base.Start instantiates it, and the record then sets the new object's model, texture, properties
 * and drops.
 */
using UnityEngine;

public class EnemySpawner : Spawner
{
	private BaseEnemy enemyInfos;

	protected override void Start ()
	{
		string enemyId = this.getEnemyIdFromColor();
		// An empty id means this color has no fixed enemy.
		if ( enemyId == string.Empty )
		{
			SpawnTableManager.EnemyType	enemyType = this.getSpawnTypeFromColor();
			this.enemyInfos = SpawnTableManager.instance.GetEnemyToSpawn(enemyType);
		}
		else
		{
			this.enemyInfos = new BaseEnemy(enemyId);
		}
		
		// This runs after the color choice and before the tutorial check, so tutorial wins over
		// boss, and boss wins over color.
		if ( LevelData.IsBossMode )
			this.enemyInfos = new BaseEnemy(LevelData.BossId);
		
		if ( TutorialManager.IsInTutorialMode )
		{
			if ( RunnerConstants.PairColorEnemyType.ContainsKey(this.color) 
				&& RunnerConstants.PairColorEnemyType[this.color] == SpawnTableManager.EnemyType.OnlyDummy )
			{
				this.enemyInfos = new BaseEnemy("en_900001");
			}
			else
				this.enemyInfos = new BaseEnemy("en_900000");
		}
		
		if ( this.enemyInfos != null )
		{
			// Outside the tutorial, an enemy with ai below 10 is skipped while any IgnorePublic
			// card is held; returning before base.Start means nothing is instantiated.
			if ( !TutorialManager.IsInTutorialMode && this.enemyInfos.ai < 10 && BattleCardManager.GetCardCount(BattleCardManager.CardTarget.IgnorePublic) > 0 )
				return;
			
			this.PrefabName = EnemySpawner.getPrefabNameFromAI(this.enemyInfos.ai);
			base.Start();
			if ( this.generatedObject != null )
			{
				this.generatedObject.GetComponent<AIModelGeneration>().ModelName = this.enemyInfos.model;
				this.generatedObject.GetComponent<AIModelGeneration>().ParasiteHeadModelName = this.GetParasiteHeadModelName(this.enemyInfos.parasiteHeadModel);
				this.generatedObject.GetComponent<AIModelGeneration>().TextureName = this.enemyInfos.texture;
				this.generatedObject.GetComponent<AIBase>().EnemyId = this.enemyInfos.enemy_id;
				this.generatedObject.GetComponent<AIBase>().LoadProperties(this.enemyInfos);
				if ( this.enemyInfos.drop_item != null )
					this.generatedObject.GetComponent<EnemyDropController>().AddDrop(this.enemyInfos.drop_item);
			}
		}
	}
	
	/// <summary>
	/// Null gives an empty string; a comma-separated list such as "a,b" yields "a" or "b" at
	/// random, since the int overload of Random.Range excludes its upper bound.
	/// </summary>
	public string GetParasiteHeadModelName(string fullName)
	{
		string parasiteHeadModelString = (fullName == null) ? string.Empty : fullName;
		if ( parasiteHeadModelString.Contains(",") )
		{
			string[]	allModels = parasiteHeadModelString.Split(new char[] { ',' });
			int			index = Random.Range(0, allModels.Length);
			parasiteHeadModelString = allModels[index];
		}
		return parasiteHeadModelString;
	}
	
	/// <summary>
	/// For example, 5 gives the dummy prefab, 40 flying, 41 jumping and 51 Boss01; 53 falls back to
	/// Boss00, and 25 or 45 give the parasite prefab.
	/// </summary>
	public static string getPrefabNameFromAI(int aiType)
	{
		string	prefabName = string.Empty;
		if ( aiType < 10 )
		{
			prefabName = "EnemyAIDummy00";
		}
		else if ( aiType == 40 )
		{
			prefabName = "EnemyAIFlying00";
		}
		else if ( aiType == 41 )
		{
			prefabName = "EnemyAIJumping00";
		}
		else if ( aiType >= 50 )
		{
			switch(aiType)
			{
			case 50:
				prefabName = "EnemyAIBoss00";
				break;
			case 51:
				prefabName = "EnemyAIBoss01";
				break;
			case 52:
				prefabName = "EnemyAIBoss02";
				break;
			default:
				prefabName = "EnemyAIBoss00";
				break;
			}
		}
		else
		{
			prefabName = "EnemyAIParasite00";
		}
		return prefabName;
	}
	
	private SpawnTableManager.EnemyType		getSpawnTypeFromColor()
	{
		SpawnTableManager.EnemyType	enemyType = SpawnTableManager.EnemyType.Mix;
		if ( RunnerConstants.PairColorEnemyType.ContainsKey(this.color) )
		{
			enemyType = RunnerConstants.PairColorEnemyType[this.color];
		}
		else
		{
			Debug.LogWarning("no enemy spawn type found for color type : " + this.color);
		}
		
		return enemyType;
	}
	
	private string getEnemyIdFromColor()
	{
		string	enemyId = string.Empty;
		if ( RunnerConstants.PairColorEnemyId.ContainsKey(this.color) )
		{
			enemyId = RunnerConstants.PairColorEnemyId[this.color];
		}
		return enemyId;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, 1);
	}
}
