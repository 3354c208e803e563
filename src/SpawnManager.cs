/*
 * Holds the parent objects that Spawner.Parent reads for spawned content. The instance is found
 * lazily with FindObjectOfType and cached; OnDestroy clears the cache so the next access searches
 * again.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
	public static SpawnManager	GetInstance
	{
		get
		{
			if ( SpawnManager._instance == null )
				SpawnManager._instance = GameObject.FindObjectOfType(typeof(SpawnManager)) as SpawnManager;
			return SpawnManager._instance;
		}
	}
	
	public GameObject	GroundParent		= null;
	public GameObject	RopeAnchorParent	= null;
	public GameObject	ObstacleParent		= null;
	public GameObject	EnemyParent			= null;
	public GameObject	ItemParent			= null;
	public GameObject	DropParent			= null;
	private static SpawnManager _instance	= null;
	
	void	OnDestroy()
	{
		SpawnManager._instance = null;
	}
}
