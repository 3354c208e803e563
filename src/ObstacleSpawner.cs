/*
 * Takes obstacle data from the spawn table, or a fixed record in the tutorial, uses its model as
 * the prefab name, and loads the data into the spawned AIObstacle.
 */
using UnityEngine;

public class ObstacleSpawner : Spawner
{
	private BaseObstacle ObstacleInfos;

	protected override void Start ()
	{
		this.ObstacleInfos = SpawnTableManager.instance.GetObstacleInfos();
		
		if ( TutorialManager.IsInTutorialMode )
			this.ObstacleInfos = new BaseObstacle("ob_001001");
		
		
		if ( this.ObstacleInfos != null )
		{
			this.PrefabName = this.ObstacleInfos.model;
			base.Start();
			if ( this.generatedObject != null )
				this.generatedObject.GetComponent<AIObstacle>().LoadProperties(this.ObstacleInfos);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, 1);
	}
}
