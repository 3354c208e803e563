/*
 * Loads Unity assets by path, trying a downloaded asset bundle first and falling back to
 * Resources. GetAssetBundleName splits a "bundle/asset" path into a platform-suffixed bundle name
 * and an asset name, and the load methods pass these to AssetBundleManager. When the bundle yields
 * nothing, the whole path goes to Resources. The static LoadFromAssetBundle flag decides whether
 * the bundle step runs at all.
 */
using System;
using UnityEngine;

public class AssetLoader : MonoBehaviour
{
	/// <summary>
	/// Only the first two slash-separated segments are used: "ui/icons" gives bundle "ui_ANDROID"
	/// and asset "icons", "a/b/c" gives "a_ANDROID" and "b", and a path with no slash leaves both
	/// empty.
	/// </summary>
	private static string GetAssetBundleName(string assetPath, out string assetName)
	{
		string result = string.Empty;
		assetName = string.Empty;
		string[] parts = assetPath.Split(new string[]
		{
			"/"
		}, StringSplitOptions.None);
		if (parts.Length > 1)
		{
			result = parts[0] + "_ANDROID";
			assetName = parts[1];
		}
		return result;
	}

	public static T[] LoadAllAssets<T>(string assetPath, bool loadFromAssetBundle = true) where T : UnityEngine.Object
	{
		// The static LoadFromAssetBundle setting decides, as in LoadAsset.
		loadFromAssetBundle = AssetLoader.LoadFromAssetBundle;
		T[] assets = null;
		if (string.IsNullOrEmpty(assetPath))
		{
			return null;
		}
		if (loadFromAssetBundle)
		{
			string assetName = string.Empty;
			string assetBundleName = AssetLoader.GetAssetBundleName(assetPath, out assetName);
			UnityEngine.Object[] allAssetsFromBundle = AssetBundleManager.GetAllAssetsFromBundle(assetBundleName, typeof(T));
			assets = Array.ConvertAll<UnityEngine.Object, T>(allAssetsFromBundle, (UnityEngine.Object x) => (T)x);
		}
		// Falls back to Resources when the bundle is off or holds none of them.
		if (assets == null || assets.Length == 0)
		{
			assets = Resources.LoadAll<T>(assetPath);
		}
		return assets;
	}

	public static T LoadAsset<T>(string assetPath, bool loadFromAssetBundle = true) where T : UnityEngine.Object
	{
		loadFromAssetBundle = AssetLoader.LoadFromAssetBundle;
		T result = null;
		if (string.IsNullOrEmpty(assetPath))
		{
			return null;
		}
		if (loadFromAssetBundle)
		{
			string assetName = string.Empty;
			string assetBundleName = AssetLoader.GetAssetBundleName(assetPath, out assetName);
			// An empty name on either side skips the bundle lookup, and the "as T" cast yields
			// null on a type mismatch; both leave result null, so Resources.Load receives the full
			// path.
			if (assetBundleName != string.Empty && assetName != string.Empty)
			{
				result = (AssetBundleManager.GetAssetFromBundle(assetBundleName, assetName) as T);
			}
		}
		if (result == null)
		{
			result = Resources.Load<T>(assetPath);
		}
		return result;
	}

	public static UnityEngine.Object LoadAsset(string assetPath, bool loadFromAssetBundle = true)
	{
		return AssetLoader.LoadAsset<UnityEngine.Object>(assetPath, loadFromAssetBundle);
	}

	public static void InitAtlas(UIAtlas atlas, string texturename)
	{
		atlas.spriteMaterial.mainTexture = AssetLoader.LoadAsset<Texture>(texturename, true);
	}

	public static UIAtlas GetAtlas(string atlasname, string texturename)
	{
		// Returns null when the prefab is not found or carries no UIAtlas; otherwise the texture
		// is loaded into the atlas's sprite material before the atlas is returned.
		GameObject atlasPrefab = AssetLoader.LoadAsset<GameObject>(atlasname, true);
		if (atlasPrefab)
		{
			UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
			if (atlas)
			{
				atlas.spriteMaterial.mainTexture = AssetLoader.LoadAsset<Texture>(texturename, true);
				return atlas;
			}
		}
		return null;
	}

	/// <summary>
	/// ManagedAssetBundle sets this to false when it skips downloading, which sends every later
	/// load straight to Resources.
	/// </summary>
	public static bool LoadFromAssetBundle = true;
}
