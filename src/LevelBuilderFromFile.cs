using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Extensions;

public class LevelBuilderFromFile : MonoBehaviour 
{
	[System.Serializable]
	public class Spawnable
	{
		public GameObject prefab = null;
		public Color color = Color.white;

		public bool checkForDelete = true;
	}

	public bool LoadFromWWW = false;
	Texture2D LevelTexture;

    public Spawner DefaultItemSpawner;
    public Spawner DefaultEnemySpawner;//default enemy type to spawn if color match no enemy type or enemy color

    #region Spawners
    public List<Spawner> EnemyList;
    public List<Spawner> ObstaclesList;
    public List<Spawner> ItemList;
    public List<Spawner> OtherList;
    #endregion

    private List<Spawner> Spawners = new List<Spawner>();

	List<GameObject> groundList = new List<GameObject>();
	List<GameObject> groundMagicFillerList = new List<GameObject>();
	List<GameObject> spawnableList = new List<GameObject>();

	GameObject GroundParent = null;
	GameObject SpawnableParent = null;

	GameObject lastGroundObj = null;
	Color[] currentColumnElements;
    public int RowCountFromLastFiles = 0;

	#region PARAMS
	public float RowLength = 1;
	public float LineHeight = 1;

	public float PosOffsetBeforeDestroy = 20f;
	public float DistanceOffsetToGenerate = 50f;
    #endregion

    int lastGroundLine = 0;

	bool isPosOffsetDone = false;
	float yOffset = 0;

	PoolManager groundPool = new PoolManager();
	public float XCreationOffset = -5.0f;//offset on x
	bool executedAwake = false;
	bool createdGround = false;
	bool createdFakeGround = false;

	static LevelBuilderFromFile instance = null;

    public bool IsInBossMode
    {
        get
        {
            return LevelData.IsBossMode;
        }
    }

    void Awake()
	{
		executedAwake = true;
	}

	void Start()
    {
		executedAwake = false;

		Spawners.Clear();
		Spawners.AddRange(EnemyList);
		Spawners.AddRange(ObstaclesList);
		Spawners.AddRange(ItemList);
		Spawners.AddRange(OtherList);

		StartCoroutine(PrepareLevel());
	}

	void OnLevelWasLoadedSecondPass(int level)
	{
		if (executedAwake)
		{
			executedAwake = false;
			return;
		}

		yOffset = 0;
		isPosOffsetDone = false;
		RowCountFromLastFiles = 0;
		groundList.Clear();
		spawnableList.Clear();

		StartCoroutine(PrepareLevel());
	}

    void PrepareBossGround()
    {
        GameObject prefabGround = AssetLoader.LoadAsset("Prefabs/GroundCenter", true) as GameObject;

        int i;
        for(i = 0; i < 20; ++i)
        {
            GameObject ground = groundPool.AddToPoolFromPrefab(prefabGround);
            ground.isStatic = false;
            ground.SetActive(true);
            Vector3 pos = getPosFromCoordinates(i, 0);
            InitGround(ground, pos);
            groundList.Add(ground);
        }
        RowCountFromLastFiles = i;
    }

    void PrepareBeginningGround()
    {
        int currentRow = 0;
        for(currentRow = 0; currentRow < (5 * (int)PhaseManager.GetInstance.TimeBeforeGameStart); ++currentRow)
            spawnGround(currentRow, 0, true);

        RowCountFromLastFiles = currentRow ;
    }

    void EndLevelGeneration()
    {
        LevelData.LevelMapList.Clear();

        Shader.WarmupAllShaders();

        LoadingFadeEffect.GetInstance.LaunchFadeOut(1.0f, true, (StageTheme.Instance.totalLevelIndex == 0 ? false : true));
        Time.timeScale = 1;

        PhaseManager.GetInstance.LevelInitialized();
    }

    IEnumerator PrepareLevel()
	{
        yield return StartCoroutine(PrepareLevel_Core());

        EndLevelGeneration();
    }

    IEnumerator PrepareLevel_Core()
    {
        if (IsInBossMode)
        {
            PrepareBossGround();
            yield break;
        }

        if (KjUser.CurrentQuest == null || KjUser.CurrentQuest.CurrentStage == null)
        {
            PhaseManager.GetInstance.EmergencyExit();
            yield break;
        }

        Time.timeScale = 1;

        LevelData.LoadRun();

        if (LoadFromWWW)
        {
            Time.timeScale = 0;
            LevelData.LevelMapList.Clear();

            for (int i = 0; i < KjUser.CurrentQuest.CurrentStage.Maps.Count; i++)
            {
                if (KjUser.CurrentQuest.CurrentStage.Maps[i].Name.Length <= 0)
                    continue;

				string url = "http://dev-maps.example/_maps/" + KjUser.CurrentQuest.CurrentStage.Maps[i].Name + ".png";
                DebugHelper.Log("start loading from WWW at address : " + url);
                WWW file = new WWW(url);
                yield return file;
                LevelData.LevelMapList.Add(file.texture);
            }
        }

        DebugHelper.Log("PrepareLevel map count " + LevelData.LevelMapList.Count);

        /// First prepare beginning ground
        PrepareBeginningGround();
        yield return 0;

        int levelMapIndex = -1;
        while (RowCountFromLastFiles * RowLength < (LevelData.DistanceForEachLevel + DistanceOffsetToGenerate))
        {
            ++levelMapIndex;

            if (levelMapIndex >= LevelData.LevelMapList.Count)
                levelMapIndex = KjUser.CurrentQuest.CurrentStage.repeat_from - 1;// loop back to map in repeat_from

            if (levelMapIndex >= LevelData.LevelMapList.Count)
                levelMapIndex = LevelData.LevelMapList.Count - 1;// if doesn't exist, take last map

            levelMapIndex = Mathf.Clamp(levelMapIndex, 0, LevelData.LevelMapList.Count - 1);//Safety to avoid unexplained crash

            LevelTexture = LevelData.LevelMapList[levelMapIndex];
            DebugHelper.Log("--------------------------- BUILD FILE : " + LevelTexture.name);

            yield return StartCoroutine(ParseFile());
        }
    }

    public Vector3 getPosFromCoordinates(int currentColumn, int currentLine, bool savePosOffset = true)
    {
        Vector3 pos = Vector3.zero;

        pos.x = ((RowCountFromLastFiles + currentColumn) * RowLength) + XCreationOffset;
        pos.y = (currentLine * LineHeight) + yOffset;

        if (!isPosOffsetDone)
        {
            if (savePosOffset)
                isPosOffsetDone = true;

            if (groundList.Count == 0)
            {
                yOffset = pos.y * -1;
                pos.y = 0;
            }
            else
            {
                Transform currentObjTransform = lastGroundObj.transform;
                Renderer renderer = lastGroundObj.GetComponentInChildren<Renderer>();

                pos.y -= yOffset;
                yOffset = (currentObjTransform.position.y + renderer.bounds.extents.y) - pos.y;
                pos.y = currentObjTransform.position.y + renderer.bounds.extents.y;
            }
        }
        return pos;
    }

    void spawnElement(int currentColumn, int currentLine, Spawner spawner, Color newColor)
    {
        if (spawner == null || spawner.gameObject == null)
        {
#if DEBUG
            DebugHelper.LogWarning("Cannot spawn NULL object !");
#endif
            return;
        }
        if (spawner is ObstacleSpawner && createdFakeGround) // WARNING HACK le jour où il deviendra obligatoire de poser un sol avec le sol bizarre, il faudra retirer cette ligne !
            return;

        Vector3 pos = getPosFromCoordinates(currentColumn, currentLine, false);
#if DEBUG
        DebugHelper.Log("Spawning element at " + pos.ToString() + " of type : " + spawner.name + " color : " + newColor.ToString());
#endif
        GameObject newObj = Instantiate(spawner.gameObject, pos, Quaternion.identity) as GameObject;
        newObj.GetComponent<Spawner>().color = newColor;

        if (createdGround && // L'objet a été crée pendant la frame actuelle
            !(spawner is RopeAnchorSpawner) && // C'est pas une ancre de corde
            !(spawner is GenericItemSpawner) && // C'est pas un item
            !(spawner is EnemySpawner)) // C'est pas un enemy
            OnStackGroundElement(newObj, groundList[groundList.Count - 1]);

        if (SpawnableParent != null)
        {
            newObj.transform.parent = SpawnableParent.transform;
        }
        spawnableList.Add(newObj);
    }

    public void OnStackGroundElement(GameObject newGround, GameObject currGround, bool applyScale = false, bool addYExtent = true)
    {
        Vector3 newPos = newGround.transform.position;

        if (applyScale)
        {
            Vector3 currScale = newGround.transform.localScale;
            currScale.y = 0.6f;
            newGround.transform.localScale = currScale;
        }

        float posy = 0;
        posy = currGround.transform.position.y + currGround.GetComponentInChildren<Renderer>().bounds.extents.y;

        if (addYExtent && newGround.GetComponentInChildren<Renderer>() != null)
            posy += newGround.GetComponentInChildren<Renderer>().bounds.extents.y;

        newPos.y = posy;
        newGround.transform.position = newPos;
    }

    GameObject forceSpawnElement(int currentColumn, int currentLine, Spawner spawner, Color color)
    {
        Vector3 pos = getPosFromCoordinates(currentColumn, currentLine);
#if DEBUG
        DebugHelper.Log("Force spawning ground at " + pos.ToString() + " of type : " + spawner.name + " color : " + color.ToString());
#endif
        GameObject newObj = Instantiate(spawner.gameObject, pos, Quaternion.identity) as GameObject;
        newObj.GetComponent<Spawner>().color = color;
        GameObject pooledObj = newObj.GetComponent<Spawner>().ForceInstance();
        GameObject lastGround = null;

        if (groundList.Count > 0)
            lastGround = groundList[groundList.Count - 1];

        if (lastGround != null && lastGround.tag == pooledObj.tag)
        {
            Vector3 currScale = pooledObj.transform.localScale;
            currScale.y = 0.6f;
            pooledObj.transform.localScale = currScale;
        }

        if (SpawnableParent != null)
        {
            newObj.transform.parent = SpawnableParent.transform;
        }
        return pooledObj;
    }

    void InitGround(GameObject newGround, Vector3 pos, bool applyHeightOffset = true)
    {
        if (applyHeightOffset)
            pos.y -= newGround.GetComponentInChildren<Renderer>().bounds.extents.y;

        newGround.transform.position = pos;

        if (GroundParent != null)
            newGround.transform.parent = GroundParent.transform;
        else
            newGround.transform.parent = PersistentController.GetInstanceParent().transform;
    }

    GameObject spawnGroundAtPos(GameObject prefab, Vector3 pos, bool applyHeightOffset = true)
    {
        GameObject newGround = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        InitGround(newGround, pos, applyHeightOffset);
        return newGround;
    }

    GameObject spawnGroundAtPos(string prefabName, Vector3 pos, bool applyHeightOffset = true)
    {
        return spawnGroundAtPos(AssetLoader.LoadAsset(prefabName, true) as GameObject, pos, applyHeightOffset);
    }

    void spawnHole(int currentColumn, int currentLine)
    {
        Vector3 pos = getPosFromCoordinates(currentColumn, currentLine);

        string prefabName = "Prefabs/GroundHoleCenter";

        if (LevelTexture != null)
        {
            bool notableToGoLeft = false;
            bool notableToGoRight = false;

            if (currentColumn > 0 && LevelTexture.GetPixel(currentColumn - 1, currentLine) == Color.black)
                notableToGoLeft = true;

            Color currColor = LevelTexture.GetPixel(currentColumn + 1, currentLine);
            if (LevelTexture.width > currentColumn + 1 && currColor == Color.black)
                notableToGoRight = true;

            if (notableToGoLeft && notableToGoRight)
                prefabName = "Prefabs/GroundHoleFull";
            else if (notableToGoLeft)
                prefabName = "Prefabs/GroundHoleLeft";
            else if (notableToGoRight)
                prefabName = "Prefabs/GroundHoleRight";
        }

        spawnGroundAtPos(prefabName, pos);

#if DEBUG
        DebugHelper.Log("Spawning hole at " + pos.ToString());
#endif
    }

    void spawnGround(int currentColumn, int currentLine, bool isFiller = false, bool setInactive = false)
    {
        if (LevelTexture != null)
        {
            while ((currentLine + 1) < LevelTexture.height && currentColumnElements[currentLine + 1] == Color.black)
                ++currentLine;
        }

        Vector3 pos = getPosFromCoordinates(currentColumn, currentLine);

        string prefabName = "Prefabs/GroundCenter";
        if (!isFiller && LevelTexture != null)
        {
            if (currentColumn > 0 && LevelTexture.GetPixel(currentColumn - 1, currentLine) != Color.black)
                prefabName = "Prefabs/GroundLeft";

            Color currColor = LevelTexture.GetPixel(currentColumn + 1, currentLine);
            if (LevelTexture.width > currentColumn + 1 && currColor != Color.black)
                prefabName = "Prefabs/GroundRight";
        }
        if (setInactive)
            prefabName = "Prefabs/GroundMagicFiller";

        lastGroundLine = currentLine;

        GameObject newGround = spawnGroundAtPos(prefabName, pos);

        if (setInactive)
        {
            newGround.SetActive(false);
            groundMagicFillerList.Add(newGround);
        }
        else
        {
            groundList.Add(newGround);
            lastGroundObj = newGround;
        }
    }

    void createNewParents()
    {
        GameObject persistentParent = PersistentController.GetInstanceParent();

        GameObject levelParent = new GameObject(LevelTexture.name);
        levelParent.transform.parent = persistentParent.transform;

        GameObject groundParent = new GameObject("grounds");
        groundParent.transform.parent = levelParent.transform;
        GroundParent = groundParent;

        GameObject spawnableParent = new GameObject("spawners");
        spawnableParent.transform.parent = levelParent.transform;
        SpawnableParent = spawnableParent;
    }

	IEnumerator ParseFile()
	{
		int currentRow = -1;
		isPosOffsetDone = false;
		bool forceBreak = false;
		int groundOffset = 0;

		createNewParents();

	    while (currentRow < LevelTexture.width - 1)
		{
			createdGround = false;
            createdFakeGround = false;

			currentRow++;

            currentColumnElements = LevelTexture.GetPixels(currentRow, 0, 1, LevelTexture.height);

			for (int i = 0; i < currentColumnElements.Length; i++)
			{
				if ((RowCountFromLastFiles + currentRow) * RowLength >= LevelData.DistanceForEachLevel)
				{
					while ((RowCountFromLastFiles + currentRow) * RowLength < (LevelData.DistanceForEachLevel + DistanceOffsetToGenerate))
					{
						isPosOffsetDone = false;
						spawnGround(currentRow, i, true);
						currentRow += 1;

						createdGround = true;
					}

					forceBreak = true;
					break;
				}

                Color element = currentColumnElements[i];

				if (element != Color.white)
				{
                    if (element == Color.black)
                    {
                        createdGround = true;
						groundOffset = i;
                        spawnGround(currentRow, i);

						if ((RowCountFromLastFiles + currentRow) * RowLength >= LevelData.DistanceForEachLevel)
						{
							while ((RowCountFromLastFiles + currentRow) * RowLength < (LevelData.DistanceForEachLevel + DistanceOffsetToGenerate))
							{
								currentRow++;
								spawnGround(currentRow, i, true);
							}

							forceBreak = true;
							break;
						}
                    }
                    else
                    {
                        Spawner spawner = Spawners.Find(x => x.color == element);
                        Color usedColor = element;//Color to use as init param for the new spawner

                        if (spawner == null)//Process non assigned item
                        {
                            if (DefaultItemSpawner != null && RunnerConstants.PairColorItemType.ContainsKey(element))
                            {
                                spawner = DefaultItemSpawner;
                                usedColor = element;
                            }
                            else if (DefaultEnemySpawner != null &&
                                     (RunnerConstants.PairColorEnemyType.ContainsKey(element) || RunnerConstants.PairColorEnemyId.ContainsKey(element)))
                            {
                                spawner = DefaultEnemySpawner;
                                usedColor = element;
                            }
                            else
                            {
                                Debug.LogError("Can not find element associated with the color : " + element + " on map file : " + LevelTexture.name);
                                continue;
                            }
                        }

                        if (spawner.ForceImmediateInstance)
                        {
                            GameObject newElem = forceSpawnElement(currentRow, i, spawner, usedColor);

							if (newElem.tag == "GroundBarrels")
							{
								createdFakeGround = true;

								// Am I replacing a base ground ?
								groundList.RemoveAt(groundList.Count - 1);

								// Save the ground_barrels (not a smart name, I mean, "fake ground" ???)
								groundList.Add(newElem);
							}
                        }
                        else
                            spawnElement(currentRow, i, spawner, usedColor);
                    }
                }
				else
				{
					// forget spawning indicators, we don't need them
				}

				if (forceBreak)
                {
                    break;
                }
			}

			if (createdGround == false)
				spawnHole(currentRow, lastGroundLine);

			// The level's end is reached: the rest of the map is not read.
			if (forceBreak)
				break;
		}

        RowCountFromLastFiles += (currentRow + 1);

		yield break;
	}

    bool isElementInFrustrum(GameObject element)
    {
        Vector3 leftWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, element.transform.position.z - Camera.main.transform.position.z));

		leftWorldPos.x -= PosOffsetBeforeDestroy;

		if (element.GetComponent<StageBlock>())
		{
			if (element.GetComponent<StageBlock>().RightJoint.GetComponentInChildren<Collider>().bounds.max.x < leftWorldPos.x)
				return false;
		}
		else if (element.GetComponentInChildren<Renderer>())
		{
			if (element.GetComponentInChildren<Renderer>().bounds.max.x < leftWorldPos.x)
				return false;
		}
		else // cas spécifique ?
		{
			if (element.transform.position.x < leftWorldPos.x)
				return false;
		}

        return true;
    }

    bool isElementInFrustrumRight(GameObject element)
    {
        Vector3 rightWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, element.transform.position.z - Camera.main.transform.position.z));

		if (element.GetComponentInChildren<Renderer>())
		{
			if (element.GetComponentInChildren<Renderer>().bounds.min.x > rightWorldPos.x)
				return false;
		}
		else
		{
			if (element.transform.position.x > rightWorldPos.x)
				return false;		
		}

        return true;
    }

	int checkElementsToDeactive(List<GameObject> objList)
	{
		int count = 0;
		for (int currentIndex = 0; currentIndex < objList.Count; currentIndex++)
		{
			if (objList[currentIndex] != null && !isElementInFrustrum(objList[currentIndex]) && objList[currentIndex].activeSelf)
			{
				objList[currentIndex].SetActive(false);
				count++;
			}
		}

		return count;
	}

    void Update()
    {
        if (IsInBossMode)
        {
            int deactivatedCount = 0;
            deactivatedCount = checkElementsToDeactive(groundPool.Pool);
            RefreshGroundList();
            for(; deactivatedCount > 0; deactivatedCount--)
            {
                GameObject activeGround = groundPool.Get();
                activeGround.SetActive(true);
                Vector3 pos = getPosFromCoordinates(0, 0);
                InitGround(activeGround, pos);

                // Don't forget it must scroll to the left 
                if(groundList.Contains(activeGround))
                    groundList.Remove(activeGround);
                groundList.Add(activeGround);
                RowCountFromLastFiles++;
            }
        }
    }

    public void RefreshGroundList()
    {
        groundList.RemoveAll(x => { return (null == x || false == x.activeSelf); });
    }

    public void ForceFlat()
    {
        if (IsInBossMode) return; // tried you evil wrench

        int index = 0;
        for (int currentIndex = 0; currentIndex < groundList.Count; currentIndex++)
        {
            if (groundList[currentIndex] == null) continue;

            bool shouldRemove = isElementInFrustrumRight(groundList[currentIndex]);
            if (!shouldRemove)
            {
                index = currentIndex;
                break;
            }
        }

        Vector3 posFlat = groundList[index].transform.position;
    }

    public void SetMagicFillerActive(bool isActive)
    {
        foreach (GameObject currentObj in groundMagicFillerList)
        {
            if (currentObj != null)
            {
                currentObj.GetComponent<Blinker>().StopBlink(isActive);
                currentObj.SetActive(isActive);
            }
        }
    }

    public void SetMagicFillerBlinking()
    {
        foreach (GameObject currentObj in groundMagicFillerList)
        {
            if (currentObj == null || !currentObj.activeSelf) continue;
            currentObj.GetComponent<Blinker>().LaunchBlink(999);
        }
    }

    public GameObject GetBlockAtIndex(int index)
    {
        if (index >= groundList.Count)
            return (null);
        return (groundList[index]);
    }

    public int GetIndexFromBlock(GameObject block)
    {
        return (groundList.IndexOf(block));
    }

    public int GetGroundCount()
    {
        return (groundList.Count);
    }

    public GameObject RemoveGroundAtIndex(int index)
    {
        GameObject current_ground = GetBlockAtIndex(index);

        if (current_ground != null)
        {
            groundList.RemoveAt(index);
            groundList.Insert(0, current_ground);
        }
        return (current_ground);
    }

    public void PutFakeGroundAtIndex(int index, GameObject newGround)
    {
        GameObject current_ground = GetBlockAtIndex(index);

        if (current_ground != null)
        {
            groundList.RemoveAt(index);
            groundList.Insert(index, newGround);
        }
    }

    #region Singleton
    public static LevelBuilderFromFile GetInstance
    {
        get
        {
            if (instance == null)
                instance = GameObject.FindObjectOfType(typeof(LevelBuilderFromFile)) as LevelBuilderFromFile;

            return instance;
        }
    }
	void OnDestroy() {
		instance = null;
	}

    #endregion
}
