/*
 * Base spawn point: Start instantiates the prefab at PrefabPath plus PrefabName, at this
 * transform's position and rotation, and does so only once. Subclasses set the prefab fields
 * before calling base.Start, then configure the result through generatedObject. The new object
 * goes under Parent, which comes from the persistent controller or else from SpawnManager
 * according to Type.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public bool				ForceImmediateInstance	= false;
	protected GameObject	generatedObject			= null;
	protected bool			alreadySpawned			= false;
	
	#region public classes and methods
	public enum	SpawnableType
	{
		None = 0,
		Grounds,
		Enemies,
		RopeAnchors,
		Obstacles,
		Items,
	}
	public SpawnableType	Type;
	public Color			color			= Color.red;
	public	string			PrefabPath		= "Prefabs/";
	public	string			PrefabName		= "PrefabName";
	private GameObject		_parent			= null;
	public GameObject	Parent
	{
		get
		{
			// Re-read on every access; only when the persistent controller gives no parent does
			// Type pick a SpawnManager parent, and None leaves it null.
			this._parent = PersistentController.GetInstanceParent();
			if ( this._parent == null )
			{
				switch (this.Type)
				{
				case SpawnableType.Enemies:
					this._parent = SpawnManager.GetInstance.EnemyParent;
					break;
				case SpawnableType.Grounds:
					this._parent = SpawnManager.GetInstance.GroundParent;
					break;
				case SpawnableType.RopeAnchors:
					this._parent = SpawnManager.GetInstance.RopeAnchorParent;
					break;
				case SpawnableType.Obstacles:
					this._parent = SpawnManager.GetInstance.ObstacleParent;
					break;
				case SpawnableType.Items:
					this._parent = SpawnManager.GetInstance.ItemParent;
					break;
				default:
					Debug.LogWarning("Couldn't find the parent for spawnable type : " + this.Type.ToString());
					break;
				}
			}
			return this._parent;
		}
	}
	
	public GameObject	ForceInstance()
	{
		if ( this.alreadySpawned )
			return this.generatedObject;
		
		// Set before the attempt, so an empty PrefabName also counts as spawned and later calls
		// return null.
		this.alreadySpawned = true;
		if ( this.PrefabName != string.Empty )
		{
			this.generatedObject = Instantiate(AssetLoader.LoadAsset(this.PrefabPath + this.PrefabName), transform.position, transform.rotation) as GameObject;
			this.generatedObject.transform.parent = this.Parent.transform;
			ResourceLoader.UploadObjectToVRAM(this.generatedObject);
		}
		else
		{
			Debug.LogWarning("Prefab name empty in spawner, can't instantiate anything.");
		}
		
		return (this.generatedObject);
	}
	#endregion
	
	#region private classes
	protected virtual void	Start()
	{
		this.ForceInstance();
	}
	#endregion
}
