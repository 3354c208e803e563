/*
 * Shows floating text such as damage, heals, coins and combos over game objects, reusing hidden
 * instances instead of creating new ones. Awake builds one combo object and a pool of five hidden
 * instances for each other prefab. GenerateTextPopup takes an inactive instance from the matching
 * pool, growing the pool when all are in use, then sets the instance's label and hands the target
 * position to UITextPopUp. Coin text stays on a single instance, and new amounts are added to the
 * shown one while it is still visible. Other code reaches the manager through the static
 * GetInstance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITextPopUpManager : MonoBehaviour
{
	public enum TextType
	{
		DamagePlayer,
		DamageEnemy, 
		DamageCriticalEnemy,
		Combo,
		Coin,
		Heal,
		Item,
		Skill,
		PenaltyDamagePlayer,
	}

	public Camera MainCamera;
	public Camera UICamera;

	public GameObject ComboPrefab;
	public GameObject DamageEnemyPrefab;
	public GameObject DamageCriticalEnemyPrefab;
	public GameObject DamagePlayerPrefab;
	public GameObject CoinPrefab;
	public GameObject HealPrefab;
	public GameObject ItemPrefab;
	public GameObject PenaltyDamagePlayerPrefab;

	private GameObject ComboObj;
	private GameObject CurrentUsedCoin;

	private List<GameObject> DamageEnemyPool = new List<GameObject>();
	private List<GameObject> DamageCriticalEnemyPool = new List<GameObject>();
	private List<GameObject> DamagePlayerPool = new List<GameObject>();
	private List<GameObject> CoinPool = new List<GameObject>();
	private List<GameObject> HealPool = new List<GameObject>();
	private List<GameObject> ItemPool = new List<GameObject>();
	private List<GameObject> PenaltyDamagePlayerPool = new List<GameObject>();

	/// <summary>
	/// Cached by GetInstance and cleared in OnDestroy, so a manager in a later scene is looked up
	/// again.
	/// </summary>
	private static UITextPopUpManager _instance = null;

	/// <summary>
	/// Maps a world position onto the UI camera's space. The main camera gives viewport
	/// coordinates, which the UI camera turns back into a world point with z set to 0. Returns the
	/// zero vector if either camera is unset.
	/// </summary>
	public static Vector3 GetNGUIPos(Vector3 worldPos)
	{
		if(GetInstance.MainCamera == null || GetInstance.UICamera == null)
			return Vector3.zero;

		// Get game world to camera viewport point
		Vector3 mobileViewport = GetInstance.MainCamera.WorldToViewportPoint(worldPos);
		
		// Get UI world viewport to UI pixel position (NGUI position)
		Vector3 targetUIPos = GetInstance.UICamera.ViewportToWorldPoint(mobileViewport);
		
		// Always flat
		targetUIPos.z = 0f;
		
		return targetUIPos;
	}

	void Awake()
	{
		ComboObj = Instantiate(ComboPrefab) as GameObject;
		ComboObj.transform.parent = transform;
		ComboObj.SetActive(false);

		// Each pool starts with five hidden instances parented to this object.
		while(DamageEnemyPool.Count < 5)
			addToPoolList(DamageEnemyPool, DamageEnemyPrefab);
		while(DamageCriticalEnemyPool.Count < 5)
			addToPoolList(DamageCriticalEnemyPool, DamageCriticalEnemyPrefab);
		while(DamagePlayerPool.Count < 5)
			addToPoolList(DamagePlayerPool, DamagePlayerPrefab);
		while(CoinPool.Count < 5)
			addToPoolList(CoinPool, CoinPrefab);
		while(HealPool.Count < 5)
			addToPoolList(HealPool, HealPrefab);
		while(ItemPool.Count < 5)
			addToPoolList(ItemPool, ItemPrefab);
		while(PenaltyDamagePlayerPool.Count < 5)
			addToPoolList(PenaltyDamagePlayerPool, PenaltyDamagePlayerPrefab);

		ResourceLoader.UploadObjectToVRAM(ComboObj);
		ResourceLoader.UploadObjectToVRAM(DamageEnemyPool[0]);
		ResourceLoader.UploadObjectToVRAM(DamageCriticalEnemyPool[0]);
		ResourceLoader.UploadObjectToVRAM(DamagePlayerPool[0]);
		ResourceLoader.UploadObjectToVRAM(CoinPool[0]);
		ResourceLoader.UploadObjectToVRAM(HealPool[0]);
		ResourceLoader.UploadObjectToVRAM(ItemPool[0]);
		ResourceLoader.UploadObjectToVRAM(PenaltyDamagePlayerPool[0]);
	}

	void addToPoolList(List<GameObject> currList, GameObject prefab)
	{
		GameObject currObj = Instantiate(prefab) as GameObject;
		currObj.transform.parent = transform;
		currObj.SetActive(false);
		currList.Add(currObj);
	}

	GameObject getPooledItem(List<GameObject> currList, GameObject prefab)
	{
		GameObject currObj = null;
		// Returns the first instance that is not active itself. If all are active, one new
		// instance is added and returned, so pools only grow.
		foreach(GameObject pooled in currList)
		{
			if(!pooled.activeSelf)
			{
				currObj = pooled;
				break;
			}
		}

		if(currObj == null)
		{
			addToPoolList(currList, prefab);
			currObj = currList[currList.Count - 1];
		}

		return currObj;
	}

	GameObject getPooledItem(TextType type)
	{
		GameObject popup = null;

		switch(type)
		{
		// Combo has no pool: the single object is reused every time and recreated only if it has
		// been destroyed.
		case TextType.Combo:
		{
			if(ComboObj == null)
				ComboObj = Instantiate(ComboPrefab) as GameObject;

			popup = ComboObj;
		}
		break;

		case TextType.DamageEnemy:
		{
			popup = getPooledItem(DamageEnemyPool, DamageEnemyPrefab);
		}
		break;
		
		case TextType.DamageCriticalEnemy:
		{
			popup = getPooledItem(DamageCriticalEnemyPool, DamageCriticalEnemyPrefab);
		}
		break;

		case TextType.DamagePlayer:
		{
			popup = getPooledItem(DamagePlayerPool, DamagePlayerPrefab);
		}
		break;

		case TextType.Coin:
		{
			// to ensure that only one instance of coin will be present at any point of time
			if(CurrentUsedCoin != null)
				popup = CurrentUsedCoin;
			else
			{
				popup = getPooledItem(CoinPool, CoinPrefab);
				CurrentUsedCoin = popup;
			}
		}
		break;
		
		case TextType.Heal:
		{
			popup = getPooledItem(HealPool, HealPrefab);
		}
		break;

		// Skill text shares the item pool and prefab.
		case TextType.Item:
		case TextType.Skill:
		{
			popup = getPooledItem(ItemPool, ItemPrefab);
		}
		break;

		case TextType.PenaltyDamagePlayer:
		{
			popup = getPooledItem(PenaltyDamagePlayerPool, PenaltyDamagePlayerPrefab);
		}
		break;
		}

		return popup;
	}

	public void GenerateTextPopup(TextType type, string text, Transform targetTransform, bool useTargetTransform)
	{
		GameObject currTextObj = null;

		currTextObj = getPooledItem(type);

		// CoinRaceEvent
		if(type == TextType.Coin)
		{
			// Current value ~ Text passed
			if(currTextObj != null && currTextObj.activeSelf)
			{
				// Both strings drop their first character before parsing, so a visible "+30" plus
				// a new "+20" becomes "+50".
				int currValue = System.Convert.ToInt32(currTextObj.GetComponentInChildren<UILabel>().text.Substring(1)) + 
								System.Convert.ToInt32(text.Substring(1));
				text = "+" + currValue;
			}
		}

		// Null only when the type matched no case.
		if(currTextObj == null)
			return;

		// Coin popups, and calls with useTargetTransform false, keep only the start position taken
		// from targetTransform, because their TargetTransform is set to null.
		currTextObj.SetActive(true);
		currTextObj.transform.parent = transform;
		currTextObj.transform.localScale = Vector3.one;

		// Set the text
		currTextObj.GetComponentInChildren<UILabel>().text = text;

		// Specify init pos first
		currTextObj.GetComponent<UITextPopUp>().SetInitPos(targetTransform.position);

		// CoinRaceEvent : Don't move with character
		currTextObj.GetComponent<UITextPopUp>().TargetTransform = (type != TextType.Coin && useTargetTransform) ? targetTransform : null;
	}

	/// <summary>
	/// Same as the four-argument overload with useTargetTransform set to true.
	/// </summary>
	public void GenerateTextPopup(TextType type, string text, Transform targetTransform)
	{
		GenerateTextPopup(type, text, targetTransform, true);
	}

	public static UITextPopUpManager GetInstance
	{
	     get
	    {
	        // Found once with FindObjectOfType and cached. Stays null while no manager exists in
	        // the scene.
	        if(_instance == null)
	            _instance = (UITextPopUpManager)FindObjectOfType(typeof(UITextPopUpManager));
	        return _instance;
	    }
	}

	void OnDestroy()
	{
		_instance = null;
	}
}
