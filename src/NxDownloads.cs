using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NxDownloads: AssetBundles ダウンロード
/// </summary>
public class NxDownloads : NxMonoSingleton<NxDownloads> {

	public int NumberOfDownloads = 0;

	private string downloadListURL; // Stores the url to check for existing bundles 格納するには、既存のバンドルを確認するのurlます。
	private bool _isDoneList = false; // コルーチンの完了を判別
	private bool _isDoneDownloads = false;
	private int  currentDownload = 0;

#if true
	public enum AssetType {
		Texture,
		Atlas,
		Prefab,
		AudioClip,
		Material,
		Xml,
		Text,
		Unknown
	};
#endif

#if true
	public struct AssetBundleInfo {
		public string name;
		public string ios;
		public string android;
		public int version;
		public AssetBundle assetBundle;
		public AssetBundleInfo(string _name, string _ios, string _android, int _version){
			name = _name;
			ios = _ios;
			android = _android;
			version = _version;
			assetBundle = null;
		}
	};
#endif

#if true
	public struct AssetInfo {
		public string name;
		public AssetType type;
		public string alias;
		public AssetBundleInfo info;
		public UnityEngine.Object obj;
		public AssetInfo(string _name, AssetType _type, string _alias){
			name = _name;
			type = _type;
			alias = _alias;
			info = new AssetBundleInfo(null, null, null, 0);
			obj = null;
		}
	};
#endif

#if true
	public struct AtlasInfo {
		public string name;
		public string alias;
		public UIAtlas atlas;
		public AtlasInfo(string _name, string _alias, UIAtlas _atlas){
			name = _name;
			alias = _alias;
			atlas = _atlas;
		}
	};
#endif

#if true
	public delegate void ResultType(string errorCode);
#endif

#if true
	private const string iosPath = "https://ios-assets.example/bundles/";
	private const string androidPath = "https://android-assets.example/UnityTest/";
	private const string extention = ".unity3d";
#endif

	// ダウンロードリスト
	public static Dictionary<int, AssetBundleInfo> downloads = new Dictionary<int, AssetBundleInfo>();
	// アセットコンテンツ
	private static Dictionary<string, int> acv;

	/////////////////////////////////////////////////////

	// ダウンロードリストを作成

	/// <summary>
	/// Gets the download list.
	///  ダウンロードリスト作成
	/// </summary>
	/// <returns>The download list.</returns>
	/// <param name="filename">Filename.</param>
	/// <param name="callback">Callback.</param>
	public void GetDownloadList(string filename, ResultType callback){
#if true
		Debug.Log("Application.platform=" + Application.platform);
		if(Application.platform == RuntimePlatform.Android) {
			downloadListURL = androidPath  + filename; // Android
		}else{
			downloadListURL  = iosPath     + filename; // iOS
		}
#endif
		_isDoneList = false;
		StartCoroutine(_GetDownloadList(callback));
	}
	
	private IEnumerator _GetDownloadList(ResultType callback){

		Debug.Log("_GetDownloadList(): " + downloadListURL);

		// Start a download of the given URL
		WWW www = new WWW(downloadListURL);
		
		// Wait for download to complete
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("  ### Load failed: " + www.error);
			callback(NxWWW.GetErrorCode(www.error));
			NumberOfDownloads = 0;
			_isDoneList = true;
			yield break;
		}

		Debug.Log("  ### www.text::");
		Debug.Log(www.text);

		// Use XmlDocument
		XmlDocument xDoc = new XmlDocument();
		xDoc.XmlResolver = null;
		xDoc.LoadXml(www.text);
		int cnt = 0;
		downloads.Clear();
		foreach (XmlNode xn in xDoc.SelectSingleNode("downloads").ChildNodes) {
			Debug.Log("" + cnt + ":::");
			AssetBundleInfo info;
			info.name = xn.SelectSingleNode(".").Attributes["name"].Value;
			info.ios = xn.SelectSingleNode(".").Attributes["ios"].Value;
			info.android = xn.SelectSingleNode(".").Attributes["android"].Value;
			info.version = Int32.Parse(xn.SelectSingleNode(".").Attributes["version"].Value);
			info.assetBundle = null;
			downloads.Add(cnt, info);
			cnt++;
		}

		NumberOfDownloads = cnt;

		_isDoneList = true;

		callback("OK");
	}

	public bool IsDoneList(){
		return _isDoneList;
	}

	// ダウンロードリストからダウンロード実行
	public void DoDownloads(ResultType callback){
		if (_isDoneList == false) return;
		_isDoneDownloads = false;
		StartCoroutine(_DoDownloads(callback));
	}
	
	private IEnumerator _DoDownloads(ResultType callback){
		Debug.Log("DoDownloads()");
		for(int i=0;i<NumberOfDownloads;i++){
			AssetBundleInfo inf = downloads[i];
			string url;
			if(Application.platform == RuntimePlatform.Android) {
				url  = androidPath  + inf.android + extention; // Android
			}else{
				url  = iosPath      + inf.ios     + extention; // iOS
			}

			Debug.Log("  ### " + i + "LoadFromCacheOrDownload: " + url);
			currentDownload = i + 1;
			WWW www = WWW.LoadFromCacheOrDownload(url, inf.version);

			while(!www.isDone) {
				Debug.Log(" ### www.progress=" + www.progress);
				yield return new WaitForSeconds(0.2f);
			}

			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("  ### Load failed: " + www.error);
				callback(NxWWW.GetErrorCode(www.error));
				currentDownload = 0;
				_isDoneDownloads = true;
				yield break;
			}


			if (www.isDone) {
				inf.assetBundle = www.assetBundle;
				downloads[i] = inf;
			}

		}

		currentDownload = 0;
		_isDoneDownloads = true;

		callback("OK");
	}

	public bool IsDoneDownloads(){
		return _isDoneDownloads;
	}

	public int NowDownload(){
		return currentDownload;
	}

	// Contents取得
	public Dictionary<int, AssetInfo> LoadContents(string assetBundleName){

		AssetBundleInfo inf = new AssetBundleInfo(null, null, null, 0);
		int i;
		for(i=0;i<downloads.Count;i++){
			inf = downloads[i];
			if(inf.name == assetBundleName){
				Debug.Log("LoadContents(): found " + assetBundleName);
				break;
			}
		}

		if(i >= downloads.Count){
			Debug.Log("LoadContents(): NOT found " + assetBundleName);
			return null;
		}

		UnityEngine.Object[] objs = inf.assetBundle.LoadAll();
		for(i=0;i<objs.Length;i++){
			Debug.Log("LoadAll: " + i + ": " + objs[i].name);
		}

		Dictionary<int, AssetInfo> assetDict = new Dictionary<int, AssetInfo>();
		TextAsset txt = inf.assetBundle.Load("contents", typeof(TextAsset)) as TextAsset;
		XmlDocument xDoc = new XmlDocument();
		xDoc.XmlResolver = null;
		xDoc.LoadXml(txt.text);
		i = 0;
		foreach (XmlNode xn in xDoc.SelectSingleNode("contents").ChildNodes) {
			AssetInfo info;
			info.name = xn.SelectSingleNode(".").Attributes["name"].Value;
			string typestr = xn.SelectSingleNode(".").Attributes["type"].Value;
			switch(typestr){
			case "Texture":    info.type = AssetType.Texture;    break;
			case "Atlas":      info.type = AssetType.Atlas;      break;
			case "Prefab":     info.type = AssetType.Prefab;     break;
			case "AudioClip":  info.type = AssetType.AudioClip;  break;
			case "Material":   info.type = AssetType.Material;   break;
			case "Xml":        info.type = AssetType.Xml;        break;
			case "Text":       info.type = AssetType.Text;       break;
			default:           info.type = AssetType.Unknown;    break;
			}
			info.alias = xn.SelectSingleNode(".").Attributes["alias"].Value;
			info.info = inf;
			info.obj = null;
			assetDict.Add(i, info);
			i++;
		}

		return assetDict;
	}

	public Dictionary<int, AtlasInfo> LoadAtlas(Dictionary<int, AssetInfo> assetDict, string atlasName){

		AssetInfo inf = assetDict[0];
		AssetBundle assetBundle = inf.info.assetBundle;
		string str = (assetBundle == null) ? "null" : "NOT null";          // アセットバンドル取得
		Debug.Log( "LoadAtlas(): bundle is " + str );

		GameObject materialObject = (GameObject)assetBundle.Load( atlasName, typeof(GameObject) );        // アセットを名前で指定

		if (materialObject == null) return null;

		UIAtlas atlas = materialObject.GetComponent<UIAtlas>();

		TextAsset txt = (TextAsset)assetBundle.Load( atlasName, typeof(TextAsset) );        // アセットを名前で指定

		XmlDocument xDoc = new XmlDocument();
		xDoc.XmlResolver = null;
		xDoc.LoadXml(txt.text);
		int cnt = 0;
		Dictionary<int, AtlasInfo> ret = new Dictionary<int, AtlasInfo>();
		foreach (XmlNode xn in xDoc.SelectSingleNode("atlas").ChildNodes) {
			AtlasInfo info;
			info.name = xn.SelectSingleNode(".").Attributes["name"].Value;
			info.alias = xn.SelectSingleNode(".").Attributes["alias"].Value;
			info.atlas = atlas;
			ret.Add(cnt++, info);
		}

		return ret;
	}

	public AtlasInfo FindSprite(Dictionary<int, AtlasInfo> dict, string alias){
		foreach (KeyValuePair<int, AtlasInfo> p in dict) {
			AtlasInfo info = p.Value;
			if(info.alias == alias){
				return p.Value;
			}
		}

		return new AtlasInfo(null, null, null);
	}

	public bool ReplaceSprites(UISprite[] sprites, Dictionary<int, AtlasInfo> dict){
		foreach (UISprite s in sprites) {
			AtlasInfo inf = FindSprite(dict, s.transform.name);
			if(inf.name != null){
				Debug.Log("Replace: " + inf.name + " --> " + s.transform.name);
				s.atlas = inf.atlas;
				s.spriteName = inf.name.Substring(0, inf.name.Length - 4);
			}else{
				Debug.Log("Not found " + s.transform.name);
			}
		}
		return true;
	}

	public AssetInfo FindAsset(Dictionary<int, AssetInfo> dict, string alias){
		foreach (KeyValuePair<int, AssetInfo> p in dict) {
			AssetInfo info = p.Value;
			if(info.alias == alias){
				AssetInfo inf = p.Value;
				inf.obj = inf.info.assetBundle.Load(p.Value.name);
				return inf;
			}
		}
		
		return new AssetInfo(null, AssetType.Unknown, null);
	}


////////////////////////

}
