/*
 * Runs the loading screen while asset bundles are fetched, then moves to the next scene. Start
 * shows a random localized tip, begins rotating banner images and loading text, downloads the
 * current stage's bundles, and asks the server for tutorial progress. If the tutorial value is
 * above zero, it downloads the "game" stage as well. DownloadData fills bundleList from the server
 * and downloads each listed bundle while updating the progress bar. The static stageName and
 * nextLevel carry the stage and destination in from other scenes; nextLevel is cleared once used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

internal class ManagedAssetBundle : MonoBehaviour
{
	private IEnumerator Start()
	{
		int tipsCount = 0;
		// Counts which keys Tips_Text_000 to Tips_Text_049 exist; the random pick then assumes
		// they are numbered from 000 without gaps.
		for (int j = 0; j < TIPS_COUNT_MAXBUF; j++)
		{
			if (Localization.instance.HasKey(baseLoc + string.Format("{0:D3}", j)))
			{
				tipsCount++;
			}
		}
		int tipsRand = UnityEngine.Random.Range(0, tipsCount);
		string tipsformat = string.Format("{0:D3}", tipsRand);
		this.TipsText.text = Localization.instance.Get(baseLoc + tipsformat);
		base.StartCoroutine(this.IEGetServer());
		// The loading dots advance every second and the tip and banner change every 5 seconds.
		base.InvokeRepeating("ChangeLoadingText", 1f, 1f);
		base.InvokeRepeating("ChangeTips", 5f, 5f);
		if (string.IsNullOrEmpty(ManagedAssetBundle.stageName))
		{
			ManagedAssetBundle.stageName = "tutorial";
			DebugHelper.Log("Resetting asset download string to: " + ManagedAssetBundle.stageName);
		}
		this.os = "android";
		yield return base.StartCoroutine(this.DownloadData());
		yield return base.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.Load(), delegate(string json)
		{
			this.tutorial = int.Parse(NorvaNoServer.GetKeyFromJson(json, "tutorial"));
			DebugHelper.Log("Tutorial Value: " + this.tutorial);
		}, true));
		// Skipped when the stage is already "game", so those bundles are not fetched twice.
		if (this.tutorial > 0 && ManagedAssetBundle.stageName != "game")
		{
			ManagedAssetBundle.stageName = "game";
			yield return base.StartCoroutine(this.DownloadData());
		}
		if (string.IsNullOrEmpty(ManagedAssetBundle.nextLevel))
		{
			ManagedAssetBundle.nextLevel = "MainMenu";
		}
		string level = ManagedAssetBundle.nextLevel;
		// Cleared so a later visit to this screen falls back to MainMenu unless a caller sets it
		// again.
		ManagedAssetBundle.nextLevel = string.Empty;
		ScreenTransition.LoadLevel(level, 1f, true, false, null);
		yield break;
	}

	private IEnumerator DownloadData()
	{
		// Each pass walks only its own stage's list.
		this.bundleList.Clear();
		yield return base.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.GetAssetBundleList(ManagedAssetBundle.stageName, this.os), delegate(string json)
		{
			DebugHelper.Log("GetAssetBundleList: " + json);
			JSONObject entry = NorvaNoServer.GetEntryFromJson(json, false);
			if (entry != null)
			{
				foreach (JSONObject bundle in entry.list)
				{
					this.bundleList.Add(bundle.ToDictionary());
				}
			}
		}, true));
		if (this.NeedDownload)
		{
			for (int i = 0; i < this.bundleList.Count; i++)
			{
				if (this.bundleList[i].ContainsKey("bundle_name") && this.bundleList[i].ContainsKey("bundle_version"))
				{
					string url = NxOnlineConstants.GameServerUrl + "assets/" + this.bundleList[i]["bundle_name"];
					int version = int.Parse(this.bundleList[i]["bundle_version"]);
					// The previous version of the same URL is unloaded first, so version 3 unloads
					// version 2 before downloading.
					if (version > 1)
					{
						AssetBundleManager.Unload(url, version - 1, true);
					}
					// The third entry of 8 shows "3/8" and fills 0.375; entries lacking either key
					// are skipped but still count in the total.
					int downloadCount = i + 1;
					this.ProgressBarLabel.text = downloadCount + "/" + this.bundleList.Count;
					this.ProgressBar.fillAmount = (float)downloadCount / (float)this.bundleList.Count;
					yield return base.StartCoroutine(this.DownloadAB(url, version));
				}
			}
		}
		AssetLoader.LoadFromAssetBundle = (this.NeedDownload ? AssetLoader.LoadFromAssetBundle : false);
		yield break;
	}

	private void ChangeTips()
	{
		base.StartCoroutine(this.IEGetServer());
		int tipsCount = 0;
		for (int i = 0; i < TIPS_COUNT_MAXBUF; i++)
		{
			if (Localization.instance.HasKey(baseLoc + string.Format("{0:D3}", i)))
			{
				tipsCount++;
			}
		}
		string tipsformat = string.Format("{0:D3}", UnityEngine.Random.Range(0, tipsCount));
		this.TipsText.text = Localization.instance.Get(baseLoc + tipsformat);
	}

	private IEnumerator IEGetServer()
	{
		// Fetches tips_1.jpg to tips_6.jpg in turn; the counter advances only on success, so a
		// failed image is requested again next time.
		WWW www = new WWW(NxOnlineConstants.GameServerUrl + "_banner/tips_" + (this.loadingImageCount + 1) + ".jpg");
		yield return www;
		if (www.error == null)
		{
			this.tipsTexture.mainTexture = www.texture;
			this.loadingImageCount++;
			if (this.loadingImageCount > 5)
			{
				this.loadingImageCount = 0;
			}
		}
		yield break;
	}

	private void ChangeLoadingText()
	{
		// Cycles through the four strings, index 0 to 3.
		this.loadingLabel.text = this.loadingText[this.loadingCount];
		this.loadingCount++;
		if (this.loadingCount > 3)
		{
			this.loadingCount = 0;
		}
	}

	private IEnumerator DownloadAB(string url, int version)
	{
		DebugHelper.Log("Downloading Bundle: " + url + version);
		yield return base.StartCoroutine(AssetBundleManager.DownloadAssetBundle(url, version));
		yield break;
	}

	private const string baseLoc = "Tips_Text_";

	private const int TIPS_COUNT_MAXBUF = 50;

	public UISprite ProgressBar;

	public UILabel ProgressBarLabel;

	public UILabel TipsText;

	public UITexture tipsTexture;

	public UILabel loadingLabel;

	public bool NeedDownload = true;

	private int loadingCount;

	private int loadingImageCount;

	private List<Dictionary<string, string>> bundleList = new List<Dictionary<string, string>>();

	private string[] loadingText = new string[]
	{
		"LOADING",
		"LOADING.",
		"LOADING..",
		"LOADING..."
	};

	public static string stageName = string.Empty;

	public static string nextLevel = string.Empty;

	private string os = string.Empty;

	private int tutorial;
}
