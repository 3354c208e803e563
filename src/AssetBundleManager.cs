/*
 * Keeps downloaded asset bundles in one static dictionary, keyed by the URL's file name without
 * extension. DownloadAssetBundle must finish as a coroutine before AssetLoader can find a bundle
 * by that name, and Unload removes the entry. A bundle already held is never downloaded again,
 * whatever version is asked for. A failed download is only logged and leaves no entry, so lookups
 * then give null or an empty array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads asset bundles and keeps them by file name ("Prefabs_ANDROID" for
/// ".../assets/Prefabs_ANDROID"), which is how AssetLoader looks them up.
/// </summary>
public static class AssetBundleManager
{
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	private static string GetKey(string url)
	{
		// The query and the extension are dropped, so two URLs that differ only there share one
		// entry.
		return Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
	}

	public static IEnumerator DownloadAssetBundle(string url, int version)
	{
		string key = GetKey(url);
		if (bundles.ContainsKey(key))
		{
			yield break;
		}
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
		yield return www;
		if (www.error != null)
		{
			Debug.LogWarning("AssetBundleManager: " + url + " " + www.error);
			yield break;
		}
		bundles[key] = www.assetBundle;
	}

	public static void Unload(string url, int version, bool allObjects)
	{
		string key = GetKey(url);
		AssetBundle bundle;
		if (bundles.TryGetValue(key, out bundle))
		{
			bundle.Unload(allObjects);
			bundles.Remove(key);
		}
	}

	public static UnityEngine.Object GetAssetFromBundle(string assetBundleName, string assetName)
	{
		AssetBundle bundle;
		if (!bundles.TryGetValue(assetBundleName, out bundle))
		{
			return null;
		}
		return bundle.Load(assetName);
	}

	public static UnityEngine.Object[] GetAllAssetsFromBundle(string assetBundleName, Type type)
	{
		AssetBundle bundle;
		if (!bundles.TryGetValue(assetBundleName, out bundle))
		{
			return new UnityEngine.Object[0];
		}
		return Array.FindAll(bundle.LoadAll(), asset => type.IsInstanceOfType(asset));
	}
}
