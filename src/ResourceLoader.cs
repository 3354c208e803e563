/*
 * Loads a fixed set of effect, icon and drop prefabs once in Awake. It fills one inactive instance
 * list for each pooled prefab, and builds a table that maps item ids to sprites from the battle
 * atlas. Each typed getter passes its list and prefab to GetPooledObject, which reuses an inactive
 * instance or grows the list. An object goes back to its pool when its user deactivates it,
 * because an inactive entry is what counts as free. Pooled instances are children of this loader,
 * so they are destroyed with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Objects listed here are only passed to UploadObjectToVRAM at the end of Awake. They are not
    /// pooled.
    /// </summary>
    public GameObject[] ReferenceLoadables;

    // CASHED FX PREFABS.
    public GameObject CriticalHitFXPrefab       = null;
    public GameObject DefaultHitFXPrefab        = null;
    public GameObject DefaultGetItemFXPrefab    = null;
    public GameObject LockEnemyIconPrefab = null;
    public GameObject LockItemIconPrefab = null;

    // Item Sprites
    public  Dictionary<string, Sprite> DropItemSprites = new Dictionary<string, Sprite>();
    public GameObject FXCardGet;
    
    public GameObject LandingFXPrefab       = null;
    public GameObject DropCoinPrefab        = null;
    public GameObject DropCardPrefab        = null;

    public GameObject DefaultDeathFXPrefab = null;
    public GameObject DummyDeathFXPrefab = null;

    // POOLING VARIABLES. DECLARE ONE FOR EACH TYPE OF POLLED OBJECT.
    private List<GameObject> DefaultGetItemFXPool   = new List<GameObject>();
    private List<GameObject> DefaultHitFXPool       = new List<GameObject>();
    private List<GameObject> CriticalHitFXPool      = new List<GameObject>();
    private List<GameObject> LandingFXPool          = new List<GameObject>();
    private List<GameObject> CoinItemPool           = new List<GameObject>();
    private List<GameObject> CardItemPool           = new List<GameObject>();
    private List<GameObject> DefaultDeathFXPool = new List<GameObject>();
    private List<GameObject> DummyDeathFXPool = new List<GameObject>();

    // SINGLETON. DO NOT TOUCH.
    private static ResourceLoader _instance = null;

	// Use this for initialization
	void Awake () 
	{
        _instance = this;

        // Get References

        DefaultGetItemFXPrefab = AssetLoader.LoadAsset("Prefabs/ItemGetFX", true) as GameObject;
        DefaultHitFXPrefab = AssetLoader.LoadAsset("Prefabs/HitFX", true) as GameObject;
        CriticalHitFXPrefab = AssetLoader.LoadAsset("Prefabs/HitCriticalFX", true) as GameObject;
        LockEnemyIconPrefab = AssetLoader.LoadAsset("Prefabs/LockEnemy", true) as GameObject;
        LockItemIconPrefab = AssetLoader.LoadAsset("Prefabs/LockItem", true) as GameObject;
        FXCardGet = AssetLoader.LoadAsset("Prefabs/CardFX", true) as GameObject;
        LandingFXPrefab = AssetLoader.LoadAsset("Prefabs/LandingFX", true) as GameObject;
        DefaultDeathFXPrefab = AssetLoader.LoadAsset("Prefabs/ParasiteDeathFX", true) as GameObject;
        DummyDeathFXPrefab = AssetLoader.LoadAsset("Prefabs/DummyDeathFX", true) as GameObject;
        DropCoinPrefab = AssetLoader.LoadAsset("Prefabs/DropCoinDummy", true) as GameObject;
        DropCardPrefab = AssetLoader.LoadAsset("Prefabs/DropCardDummy", true) as GameObject;

        // Setup pool objects.

        // Get Item FX
        while(DefaultGetItemFXPool.Count < 5)
        {
            // Every pool starts with five instances except critical hits, which starts with three.
            // GetPooledObject can grow any of them later.
            AddNewElementInPool(DefaultGetItemFXPool, DefaultGetItemFXPrefab);
        }

        while (DefaultHitFXPool.Count < 5)
        {
            AddNewElementInPool(DefaultHitFXPool, DefaultHitFXPrefab);
        }

        while (CriticalHitFXPool.Count < 3)
        {
            AddNewElementInPool(CriticalHitFXPool, CriticalHitFXPrefab);
        }

        while (LandingFXPool.Count < 5)
        {
            AddNewElementInPool(LandingFXPool, LandingFXPrefab);
        }

        while (DefaultDeathFXPool.Count < 5)
        {
            AddNewElementInPool(DefaultDeathFXPool, DefaultDeathFXPrefab);
        }

        while (DummyDeathFXPool.Count < 5)
        {
            AddNewElementInPool(DummyDeathFXPool, DummyDeathFXPrefab);
        }

        while (CoinItemPool.Count < 5)
        {
            AddNewElementInPool(CoinItemPool, DropCoinPrefab);
        }


        while (CardItemPool.Count < 5)
        {
            AddNewElementInPool(CardItemPool, DropCardPrefab);
        }

        // Each item's "image" entry is matched by name against the whole atlas, so every item
        // costs one linear scan.
        Sprite[] atlas = Resources.LoadAll<Sprite>("Atlases/Battle/3DUI/Battle3DUIAtlas");
        foreach (var item in KjUser.Items)
        {
            DropItemSprites.Add(item.Key, LoadSpriteAsset(atlas, item.Value["image"]));
        }

        foreach(GameObject loadable in ReferenceLoadables)
            UploadObjectToVRAM(loadable);
	}

    /// <summary>
    /// Returns the first sprite whose name equals path exactly. Returns null when nothing matches
    /// or the array is empty.
    /// </summary>
    private Sprite LoadSpriteAsset(Sprite[] sprites, string path)
    {
        Sprite found = null;
        foreach (Sprite sprite in sprites)
            if (sprite.name == path)
            {
                found = sprite;
                break;
            }
        return found;
    }
	
	/// <summary>
	/// Walks every renderer under target, inactive children included, and reads the main texture
	/// width of each shared material that has one.
	/// </summary>
	static public void UploadObjectToVRAM(GameObject target)
	{
		int texWidth = 0;
		foreach (Renderer r in target.GetComponentsInChildren<Renderer>(true)) 
		{
			foreach (Material m in r.sharedMaterials)
			{
				if(m.mainTexture != null)
				{
					texWidth = m.mainTexture.width;
				}
			}
		}
	}

    private void OnDestroy()
    {

        // With the static reference cleared, the next GetInstance searches the scene again instead
        // of returning a destroyed loader.
        _instance = null;
    }

    /// <summary>
    /// Each new copy is created inactive and parented under this loader. Because of that, the pool
    /// treats it as free until GetPooledObject activates it.
    /// </summary>
    private GameObject AddNewElementInPool(List<GameObject> currList, GameObject prefab)
    {
        GameObject newObject = Instantiate(prefab) as GameObject;
        UploadObjectToVRAM(newObject);
        newObject.SetActive(false);
        newObject.transform.parent = this.transform;
        currList.Add(newObject);
        return newObject;
    }


    /// <summary>
    /// Takes the first entry whose own active flag is off. If every entry is active, one more
    /// instance is appended, so five live hit effects make the pool grow to six. The chosen object
    /// is activated, and each particle system in its hierarchy is rewound to time zero and played.
    /// A reused effect therefore starts from the beginning.
    /// </summary>
    private GameObject GetPooledObject(List<GameObject> currList, GameObject prefab)
    {
        GameObject objectReturned = null;

        for (int i = 0; i < currList.Count; i++)
        {
            if (currList[i].activeSelf == false)
            {
                objectReturned = currList[i];
                break;
            }
        }

        if(objectReturned == null)
        {
            objectReturned = AddNewElementInPool(currList, prefab);
        }

        if (objectReturned != null)
        {
            objectReturned.SetActive(true);
            
            ParticleSystem[] psList = objectReturned.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in psList)
            {
                if (ps != null)
                {
                    ps.Simulate(0.0f, true, true);
                    ps.Play(true);
                }
            }
        }

        return objectReturned;
    }

    public GameObject GetNewPooledItemFX()
    {
        return GetPooledObject(DefaultGetItemFXPool, DefaultGetItemFXPrefab);
    }
    public GameObject GetNewPooledHitFX()
    {
        return GetPooledObject(DefaultHitFXPool, DefaultHitFXPrefab);
    }

    public GameObject GetNewPooledCriticalHitFX()
    {
        return GetPooledObject(CriticalHitFXPool, CriticalHitFXPrefab);
    }

    public GameObject GetNewPooledLandingFX()
    {
        return GetPooledObject(LandingFXPool, LandingFXPrefab);
    }

    public GameObject GetDefaultDeathFX() 
    {
        return GetPooledObject(DefaultDeathFXPool, DefaultDeathFXPrefab);
    }
    public GameObject GetDummyDeathFX()
    {
        return GetPooledObject(DummyDeathFXPool, DummyDeathFXPrefab);
    }
    public GameObject GetPooledDummyCoin()
    {
        return GetPooledObject(CoinItemPool, DropCoinPrefab);
    }

    public GameObject GetPooledDummyCard()
    {
        return GetPooledObject(CardItemPool, DropCardPrefab);
    }

    /// <summary>
    /// Returns null for an id that was not in KjUser.Items at Awake, and also for one whose sprite
    /// was missing from the atlas.
    /// </summary>
    public Sprite GetSpriteFromItemInfo(BaseItem itemInfo)
    {
        if (DropItemSprites.ContainsKey(itemInfo.item_id))
            return DropItemSprites[itemInfo.item_id];
        else
            return null;
    }

    // Cleaning the current unused resources and unloading them from the RAM / VRAM.
    static public void CleanResources(bool clearDrawCalls = false)
    {
        // Resources.UnloadUnusedAssets returns an asynchronous operation that is not awaited here,
        // so memory is freed some time after this returns.
        Resources.UnloadUnusedAssets();
    }

    // Singleton Instance. Do not call in Awake or OnEnable.
    static public ResourceLoader GetInstance
    {
        get
        {
            if (_instance == null)
            {
                // If another script's Awake runs before this loader's Awake, the search can return
                // this loader with empty pools and null prefab fields.
                _instance = FindObjectOfType(typeof(ResourceLoader)) as ResourceLoader;
            }
            return _instance;
        }
    }

}
