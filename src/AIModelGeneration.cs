/*
 * When the enemy starts, instantiates the body and head prefabs named in its fields under itself,
 * then puts the named texture on every renderer below it, the new models included. An empty name,
 * or an asset that loads as null, is skipped.
 */
using UnityEngine;

/// <summary>
/// Builds an enemy's model under it from the model, head and texture the spawner names.
/// </summary>
public class AIModelGeneration : MonoBehaviour
{
	const string ModelFolder = "Prefabs/Models/Enemies/";
	const string TextureFolder = "Textures_Game/";

	public string ModelName;
	public string ParasiteHeadModelName;
	public string TextureName;

	void Start()
	{
		AddModel(ModelName);
		AddModel(ParasiteHeadModelName);
		Texture texture = string.IsNullOrEmpty(TextureName) ? null : AssetLoader.LoadAsset<Texture>(TextureFolder + TextureName, true);
		if (texture != null)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				// Reading material gives each renderer its own material copy, so the prefab's
				// shared material keeps its texture.
				r.material.mainTexture = texture;
			}
		}
	}

	void AddModel(string modelName)
	{
		GameObject prefab = string.IsNullOrEmpty(modelName) ? null : AssetLoader.LoadAsset<GameObject>(ModelFolder + modelName, true);
		if (prefab != null)
		{
			GameObject model = Instantiate(prefab) as GameObject;
			Common.PrefabController.SetParent(model, gameObject);
		}
	}
}
