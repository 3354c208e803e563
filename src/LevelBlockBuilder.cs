/*
 * Builds an endless side-scrolling level as a left-to-right chain of block prefabs, each placed
 * with its left joint against the previous block's right joint. Each new block is filled with
 * random obstacles, enemies, scenery and items at its spawner points. Every frame, Update destroys
 * tracked objects that have scrolled past the camera's left edge, then tops the chain back up to
 * MinBlockInList. Block choice alternates between transition pieces and main blocks, and the main
 * blocks switch between a ground phase and a fly phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBlockBuilder : MonoBehaviour {
	public GameObject BlockParent;
	public GameObject ObstacleParent;
	public GameObject SceneryParent;
	public GameObject ItemParent;
	public GameObject EnemyParent;

	public List<GameObject> MainGroundBlockPrefabs=new List<GameObject>();
	public List<GameObject> MainFlyBlockPrefabs=new List<GameObject>();
	public List<GameObject> TransitionPrefabs=new List<GameObject>();

	public List<GameObject> ObstaclePrefabs=new List<GameObject>();
	public List<GameObject> SceneryPrefabs=new List<GameObject>();
	public List<GameObject> ItemsPrefabs=new List<GameObject>();
	public List<GameObject> DummyEnemyPrefabs=new List<GameObject>();
	public List<GameObject> ParasitePrefabs=new List<GameObject>();
	public int MinBlockInList=15;

	private List<GameObject> currentBlocks=new List<GameObject>();

	private List<GameObject> obstacles=new List<GameObject>();
	private List<GameObject> sceneryElements=new List<GameObject>();
	private List<GameObject> items=new List<GameObject>();

	/// <summary>
	/// 0 selects ground blocks and 1 selects fly blocks; getBlockPrefab flips it.
	/// </summary>
	private int currentPhase;
	private float creationInPhase=0;
	private int transitionInRow=0;

	public float ObstacleSpawnProbability=0.7f;
	public float EnemySpawnProbability=0.5f;
	public float ParasiteSpawnProbability=0.5f;
	public float ItemProbability=0.5f;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		// On level 0 every spawned enemy is drawn from ParasitePrefabs.
		if(KjUser.CurrentQuest.Level==0) {
			ParasiteSpawnProbability=1;
		}
		createBlocks();
	}
	
	private void AddSceneryElement(GameObject newBlock) {
		if(SceneryPrefabs.Count<=0)
			return;

		// Scenery sits 2.2 units above the block's left joint, one piece per block, with no
		// probability roll.
		Vector3 spawnPosition=newBlock.GetComponent<StageBlock>().LeftJoint.transform.position+Vector3.up*2.2f;
		GameObject prefab=SceneryPrefabs[Random.Range(0,SceneryPrefabs.Count)];
		GameObject newObj=Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
		if(SceneryParent!=null) {
			newObj.transform.parent=SceneryParent.transform;
		}
		sceneryElements.Add(newObj);
	}

	private void AddItem(GameObject newBlock) {
		if(ItemsPrefabs.Count<=0)
			return;

		if(Random.Range(0f, 1f)>ItemProbability) {
			return;
		}

		Collider[] colliders=newBlock.GetComponentsInChildren<Collider>();
		// The item is placed above a random child collider's top: its centre plus its half-height
		// plus 3.5.
		GameObject parentObj=colliders[Random.Range(0,colliders.Length)].gameObject;
		Vector3 spawnPosition=parentObj.transform.position;
		spawnPosition.y+=parentObj.collider.bounds.extents.y+3.5f;
		GameObject prefab=ItemsPrefabs[Random.Range(0,ItemsPrefabs.Count)];
		GameObject newObj=Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
		newObj.name=prefab.name;
		if(ItemParent!=null) {
			newObj.transform.parent=ItemParent.transform;
		}
		items.Add(newObj);
	}

	private void AddObstacle(GameObject newBlock) {
		if(ObstaclePrefabs.Count<=0)
			return;

		ObstacleSpawner[] allObstaclesSpawners=newBlock.GetComponentsInChildren<ObstacleSpawner>();
		foreach(ObstacleSpawner obstacleSpawner in allObstaclesSpawners) {
			if(Random.Range(0f, 1f)<ObstacleSpawnProbability) {
				GameObject parentObj=allObstaclesSpawners[Random.Range(0,allObstaclesSpawners.Length)].gameObject;
				Vector3 spawnPosition=parentObj.transform.position;
				GameObject prefab=ObstaclePrefabs[Random.Range(0,ObstaclePrefabs.Count)];
				GameObject newObj=Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
				if(ObstacleParent!=null) {
					newObj.transform.parent=ObstacleParent.transform;
				}
				obstacles.Add(newObj);
			}
		}
	}

	private void AddEnemy(GameObject newBlock) {
		// Enemies are not added to any list, so Update's off-screen cleanup never destroys them.
		EnemySpawner[] enemySpawners=newBlock.GetComponentsInChildren<EnemySpawner>();
		foreach(EnemySpawner enemySpawner in enemySpawners) {
			if(Random.Range(0f, 1f)<EnemySpawnProbability) {
				List<GameObject> enemyPrefabs=DummyEnemyPrefabs;
				if(Random.Range(0f, 1f)<ParasiteSpawnProbability) {
					enemyPrefabs=ParasitePrefabs;
				}
				if(enemyPrefabs.Count<=0)
					continue;

				GameObject parentObj=enemySpawner.gameObject;
				Vector3 spawnPosition=parentObj.transform.position;
				GameObject prefab=enemyPrefabs[Random.Range(0,enemyPrefabs.Count)];
				GameObject newObj=Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
				if(EnemyParent!=null) {
					newObj.transform.parent=EnemyParent.transform;
				}
			}
		}
	}

	private GameObject getBlockPrefab() {
		GameObject prefab=null;
		// The first two blocks are always the first ground prefab.
		if(currentBlocks.Count==0 || currentBlocks.Count==1) {
			prefab=MainGroundBlockPrefabs[0];
		} else if(Random.Range(0f, 1f)>transitionInRow*10) {
			transitionInRow++;
			prefab=TransitionPrefabs[Random.Range(0,TransitionPrefabs.Count)];
		} else {
			transitionInRow=0;
			creationInPhase++;
			if(currentPhase==0) {
				prefab=MainGroundBlockPrefabs[Random.Range(0,MainGroundBlockPrefabs.Count)];
				// A ground block counts half (1 - 0.5), so a ground phase runs longer than a fly phase.
				creationInPhase-=0.5f;
			} else if(currentPhase==1) {
				prefab=MainFlyBlockPrefabs[Random.Range(0,MainFlyBlockPrefabs.Count)];
				// A fly block adds 3 in total, so a single fly block already passes the >2
				// threshold.
				creationInPhase+=2;
			}
		}


		// The switch needs a count above 2 in the phase and a draw below count/10, so it grows
		// likelier the longer a phase runs.
		if(Random.Range(0f, 1f)<creationInPhase/10f && creationInPhase>2) {
			currentPhase=currentPhase==0?1:0;
			creationInPhase=0;
		}
		return prefab;
	}

	private void createBlocks() {
		while(currentBlocks.Count<MinBlockInList) {

			GameObject prefab=getBlockPrefab();
			GameObject newBlock=Instantiate(prefab) as GameObject;
			if(BlockParent!=null) {
				newBlock.transform.parent=BlockParent.transform;
			}

			if(currentBlocks.Count==0){
			} else {
				// The new block's left joint is moved onto the last block's right joint. The
				// joint's local offset is subtracted, and the two joints' collider half-widths are
				// added so the joints sit side by side instead of overlapping.
				GameObject currentRightJoint=currentBlocks[currentBlocks.Count-1].GetComponent<StageBlock>().RightJoint;
				GameObject newLeftJoint=newBlock.GetComponent<StageBlock>().LeftJoint;
				Vector3 newBlockPos=currentRightJoint.transform.position;
				newBlockPos-=newLeftJoint.transform.localPosition;
				newBlockPos.x+=currentRightJoint.collider.bounds.extents.x+newLeftJoint.collider.bounds.extents.x;
				newBlockPos.y-=newLeftJoint.transform.parent.localPosition.y;
				newBlock.transform.position=newBlockPos;
			}

			// The first block gets no obstacles or enemies, which keeps the start clear.
			if(currentBlocks.Count>0) {
				AddObstacle(newBlock);
				AddEnemy(newBlock);
			}
			AddSceneryElement(newBlock);
			AddItem(newBlock);

			currentBlocks.Add(newBlock);
		}
	}

	private bool isElementInFrustrum(GameObject element) {
		// This is the world point at the camera's left edge, at mid-height and at the element's
		// depth.
		Vector3 viewport=Camera.main.ViewportToWorldPoint(new Vector3(0,0.5f,
		                         element.transform.position.z-Camera.main.transform.position.z));
		// Blocks are judged by their right joint's collider and other objects by a child renderer.
		// An element is off screen once its right edge is left of the view.
		if((bool)element.GetComponent<StageBlock>()) {
			if(element.GetComponent<StageBlock>().RightJoint.GetComponentInChildren<Collider>().bounds.max.x<viewport.x)
				return false;
		} else
		{
			if(element.GetComponentInChildren<Renderer>().bounds.max.x<viewport.x)
				return false;
		}
		return true;
	}

	private void checkElementsToDestroy(List<GameObject> objList) {
		// The scan stops at the first visible element, so the lists must stay ordered left to
		// right. Append order keeps them that way.
		for(int i=0; i<objList.Count; i++) {
			if(!isElementInFrustrum(objList[i])) {
				Destroy(objList[i]);
				// Entries are nulled during the loop and removed afterwards, so indices stay
				// stable while iterating.
				objList[i]=null;
			} else {
				break;
			}
		}
		objList.RemoveAll(x=>x==null);
	}
	
	void Update () {
		checkElementsToDestroy(currentBlocks);
		checkElementsToDestroy(obstacles);
		checkElementsToDestroy(sceneryElements);
		checkElementsToDestroy(items);

		createBlocks();
	}
	
	public GameObject GetBlockAtIndex(int index) {
		// Returns null for an index past the end of the chain.
		if(currentBlocks.Count<=index)
			return null;
		return currentBlocks[index];
	}
}
