// The host's part of the scenes: sets the engine stand-in up, registers the device's activity,
// builds the title scene's objects from the descriptions in Scene/, applies the settings once
// OnlineConstants has initialised, and builds a scene again whenever the game loads one that has a
// description there (the title, the asset download, maintenance, the main menu, the login bonus, the
// quests and the story scenes, the card screens: inventory, fuse, educate and its result, the gacha
// and its result movie, the treasure boxes and their movie, the mail box, support, the weekly ranking,
// friend select, the pre-battle cards, the run, the battle result). A scene named on the command line
// is built alone instead of the title: the developer screen and the offer wall and ad screens.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Host
{
	public const string TitleSceneName = "KJ_Title";

	private static Settings settings;

	// The scenes after the title that have a description in Scene/: built when the game loads them.
	private static readonly Dictionary<string, string> SceneFiles = new Dictionary<string, string>
	{
		{ "AssetDownloading", "AssetDownloading.json" },
		{ "Maintenance", "Maintenance.json" },
		{ "MainMenu", "MainMenu.json" },
		{ KjUser.LoginBonusScene, "LoginBonus.json" },
		{ "Quest", "Quest.json" },
		{ "Story", "Story.json" },
		{ "Runner00", "Runner00.json" },
		{ "Inventory", "Inventory.json" },
		{ "InventoryFuse", "InventoryFuse.json" },
		{ "Educate", "Educate.json" },
		{ "MigyEditMovie", "MigyEditMovie.json" },
		{ "MailCheck", "MailCheck.json" },
		{ "Support", "Support.json" },
		{ "Ranking", "Ranking.json" },
		{ "Friend", "Friend.json" },
		{ "GamePrev", "GamePrev.json" },
		{ "Gacha", "Gacha.json" },
		{ "GachaMovie2", "GachaMovie2.json" },
		{ "CardOpen", "CardOpen.json" },
		{ "TGachaMovie2", "TGachaMovie2.json" },
		{ "BattleResult", "BattleResult.json" },
	};
	private static GameObject sceneRoot;
	private static string sceneRootLevel;

	public static string SceneFolder
	{
		get { return Path.Combine(Settings.StartFolder, "Scene"); }
	}

	/// <summary>
	/// Starts in the title scene, or in the named scene alone (as the editor plays one scene).
	/// </summary>
	public static void Setup(Settings hostSettings, string scene = null)
	{
		settings = hostSettings;
		Directory.CreateDirectory(settings.Persistent);
		EngineHost.Reset(settings.Persistent, settings.Resources);
		AndroidJavaRegistry.Clear();
		AndroidJavaRegistry.Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
		AndroidJavaRegistry.Register("net.metaps.sdk.UnityWrapper", typeof(MetapsUnityWrapper));
		EngineHost.LevelLoading = level => BuildLoaded();
		if (scene == null)
		{
			BuildTitle();
			return;
		}
		EngineHost.SetLoadedLevel(scene);
		PrefabLoader.Instantiate(File.ReadAllText(Path.Combine(SceneFolder, scene + ".json")));
		ApplySettings();
	}

	public static void BuildTitle()
	{
		EngineHost.SetLoadedLevel(TitleSceneName);
		if (UnityEngine.Object.FindObjectOfType<ScreenTransition>() == null)
		{
			PrefabLoader.Instantiate(File.ReadAllText(Path.Combine(SceneFolder, "ScreenTransition.json")));
		}
		GameObject online = PrefabLoader.Instantiate(File.ReadAllText(Path.Combine(SceneFolder, "NxOnline.json")));
		ApplySettings();
		GameObject uiRoot = PrefabLoader.Instantiate(File.ReadAllText(Path.Combine(SceneFolder, "UIRoot.json")));
		online.GetComponent<KjOnlineInitialize>().TitlePanel = uiRoot.GetComponentInChildren<TitlePanel>();
	}

	// After OnlineConstants has initialised: its hosts and placeholder key give way to the settings.
	private static void ApplySettings()
	{
		NxOnlineConstants.GameServerUrl = settings.GameServerUrl;
		NxOnlineConstants.ApiUrl = settings.ApiServerUrl;
		NxOnlineConstants.encryptionKey = settings.Key;
		NxOnlineConstants.ivS = settings.IV;
	}

	// One frame.
	public static void Step()
	{
		EngineHost.Step();
		BuildLoaded();
	}

	/// <summary>
	/// A reload of the title scene builds it again, as the scene file would, and so does a load of a
	/// scene in SceneFiles (its objects from the last load are gone).
	/// </summary>
	static void BuildLoaded()
	{
		string level = Application.loadedLevelName;
		string file;
		if (level == TitleSceneName && UnityEngine.Object.FindObjectOfType<KjOnlineInitialize>() == null)
		{
			BuildTitle();
		}
		else if (SceneFiles.TryGetValue(level, out file) && (sceneRoot == null || sceneRootLevel != level))
		{
			sceneRoot = PrefabLoader.Instantiate(File.ReadAllText(Path.Combine(SceneFolder, file)));
			sceneRootLevel = level;
		}
	}

	public static void Run(float seconds)
	{
		RunUntil(() => false, seconds);
	}

	/// <summary>
	/// Runs frames until the condition holds; the game's clock stands still while a request is on
	/// its way, so runs repeat whatever the network's speed.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, float maxSeconds)
	{
		int frames = (int)Math.Ceiling(maxSeconds / EngineHost.FrameStep);
		for (int i = 0; i < frames; i++)
		{
			if (condition())
			{
				return true;
			}
			EngineHost.WaitForRequests();
			Step();
		}
		return condition();
	}
}
