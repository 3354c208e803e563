// Runs the program as the start does: the game server stand-in in-process on a free port with its
// own copy of the data, and the title scene on the engine stand-in with its own device folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameHost : IDisposable
{
	public readonly string Folder;
	public readonly string DataFolder;
	public readonly Settings Settings;
	public GameServer Server;
	private readonly StringWriter console = new StringWriter();
	// The server stand-in writes from its own threads.
	private readonly TextWriter synchronizedConsole;
	private readonly TextWriter originalOut = Console.Out;
	private readonly TextWriter originalError = Console.Error;

	public GameHost()
	{
		Folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		DataFolder = Path.Combine(Folder, "data");
		CopyFolder(Path.Combine(Settings.StartFolder, "../stubs/GameServer/data"), DataFolder);
		Settings = Settings.Load(Path.Combine(Settings.StartFolder, "settings.json"));
		Settings.Data = DataFolder;
		Settings.Persistent = Path.Combine(Folder, "device");
		synchronizedConsole = TextWriter.Synchronized(console);
		Console.SetOut(synchronizedConsole);
		Console.SetError(synchronizedConsole);
		StartServer();
	}

	public string Output
	{
		get
		{
			lock (synchronizedConsole)
			{
				return console.ToString();
			}
		}
	}

	public void StartServer()
	{
		Server = new GameServer(DataFolder, 0, Settings.Key, Settings.IV);
		Server.Start();
		Settings.GameServerUrl = Server.BaseUrl;
		Settings.ApiServerUrl = Server.BaseUrl;
		if (NxOnlineConstants.GameServerUrl != null)
		{
			NxOnlineConstants.GameServerUrl = Server.BaseUrl;
			NxOnlineConstants.ApiUrl = Server.BaseUrl;
		}
	}

	/// <summary>
	/// Starts the program (again): the device keeps its files, the process state is new (the
	/// statics a new process starts without are reset). A scene named starts alone (--scene).
	/// </summary>
	public void Launch(string scene = null)
	{
		NxWWW.sessionId = null;
		NxWWW.secureTicket = null;
		NxOnlineConstants.UserId = -1;
		NxOnlineConstants.Nickname = string.Empty;
		KjUser.User = null;
		KjUser.LoginBonus = null;
		KjUser.TutorialRewards = null;
		KjUser.CurrentEvent = null;
		KjUser.CurrentStory = null;
		KjUser.CurrentQuest = KjUser.FreeRunQuest = KjUser.TutorialQuest = null;
		KjUser.CurrentDialogId = null;
		RankingInitializer.LastScene = string.Empty;
		KjUser.ShowDialogInNetworkError = true;
		KjUser.OwnCards = new List<BaseCard>();
		KjUser.OwnCardInited = false;
		KjUser.Friend = null;
		KjUser.BattleCards = new List<BaseCard>();
		KjTutorial.isStartable = false;
		TutorialManager.WaitingForSkill = false;
		LevelData.ResetValues();
		LevelData.PlayerCharacs = new LevelData.PlayerCharacteristics();
		LevelData.FriendCharacs = new LevelData.PlayerCharacteristics();
		EducateInitializer.OriginMigi = null;
		EducateInitializer.FuseCards = new List<BaseCard>();
		InventoryFuseInitializer.OriginCard = InventoryFuseInitializer.TargetCard = null;
		InventoryFuseInitializer.FuseCards = null;
		KJGachaController2.ResultCards = new List<BaseCard>();
		KJGachaController2.NowGachaType = BaseGacha.UseCostType.Crystal;
		CardOpenPanel.ResultCards = new List<BaseCard>();
		CardOpenPanel.StartSlotTarget = CardOpenPanel.FinishSlotTarget = null;
		SetStatic(typeof(KjUser), "loginBonusChecked", false);
		SetStatic(typeof(KjUser), "topicShown", false);
		SetStatic(typeof(MainMenuController), "once", true);
		KjConfirmDialog.DialogOpend = false;
		CustomCardAtlasMaker.ClearAtlas();
		SetStatic(typeof(ReadJsonFromFile), "once", true);
		KjUser.Settings = KjUser.Stages = KjUser.Cards = KjUser.Items = KjUser.ItemSpawns = KjUser.Enemies = KjUser.EnemySpawns = null;
		KjUser.Obstacles = KjUser.ObstacleSpawns = KjUser.PlayerExps = KjUser.MigiExps = KjUser.TreasureSpawn = KjUser.Dialogues = KjUser.CardExps = null;
		// ManagedAssetBundle is internal to the game.
		Type assetScreen = typeof(KjUser).Assembly.GetType("ManagedAssetBundle");
		assetScreen.GetField("stageName").SetValue(null, string.Empty);
		assetScreen.GetField("nextLevel").SetValue(null, string.Empty);
		AssetLoader.LoadFromAssetBundle = true;
		Maintenance.errorTitle = null;
		Maintenance.errorText = null;
		((IDictionary)typeof(AssetBundleManager).GetField("bundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		SetStatic(typeof(ShopController), "MainShopObject", null);
		NxPayment.billingSupportedResponse = false;
		GoogleIAB.TestPurchaseAnswer = null;
		typeof(ShopItem).GetMethod("InitMap", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		// Developer screen, sharing, offer wall and ads.
		Screen.SetResolution(960, 640, false);
		FB.Reset();
		MetapsUnityWrapper.Reset();
		MetapsOfferBoard.Instance = null;
		SetStatic(typeof(MetapsPluginAndroid), "factory", null);
		foreach (Type plugin in new[] { typeof(MetapsPluginAndroid), typeof(DirectTapPluginAndroid) })
		{
			foreach (FieldInfo field in plugin.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(null, null);
				}
			}
		}
		Host.Setup(Settings, scene);
		Host.Run(1f);
	}

	private static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	public void WriteData(string path, string json)
	{
		File.WriteAllText(Path.Combine(DataFolder, path), json);
	}

	/// <summary>
	/// Changes a reply file: the text must be there.
	/// </summary>
	public void EditData(string path, string text, string replacement)
	{
		string json = File.ReadAllText(Path.Combine(DataFolder, path));
		Assert.Contains(text, json);
		WriteData(path, json.Replace(text, replacement));
	}

	public void Run(float seconds)
	{
		Host.Run(seconds);
	}

	public void Until(Func<bool> condition, float seconds = 10f)
	{
		Assert.True(Host.RunUntil(condition, seconds), "timed out; log:\n" + Tail());
	}

	public void Tap(string path)
	{
		Assert.True(TouchScreen.Tap(path), "cannot tap " + path + "\n" + TouchScreen.Tree());
		Host.Run(0.5f);
	}

	/// <summary>
	/// Touches the screen where no button is.
	/// </summary>
	public void Touch()
	{
		TouchScreen.Touch();
		Host.Run(0.2f);
	}

	/// <summary>
	/// A long press: the finger stays on the object for a second.
	/// </summary>
	public void Hold(string path)
	{
		Assert.True(TouchScreen.Press(path), "cannot press " + path + "\n" + TouchScreen.Tree());
		Host.Run(1f);
		TouchScreen.Release();
		Host.Run(0.5f);
	}

	public void Type(string path, string text)
	{
		Assert.True(TouchScreen.Type(path, text), "cannot type into " + path);
		Host.Run(0.2f);
	}

	public static GameObject Find(string path)
	{
		return TouchScreen.Find(path);
	}

	public static bool Shown(string path)
	{
		GameObject go = TouchScreen.Find(path);
		return go != null && go.activeInHierarchy;
	}

	public static string Text(string path)
	{
		return TouchScreen.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The open confirmation dialog's content, or null.
	/// </summary>
	public static string DialogContent()
	{
		KjConfirmDialog dialog = UnityEngine.Object.FindObjectOfType<KjConfirmDialog>();
		return dialog != null && dialog.ContentLabel != null ? dialog.ContentLabel.text : null;
	}

	public void TapDialog(string button)
	{
		KjConfirmDialog dialog = UnityEngine.Object.FindObjectOfType<KjConfirmDialog>();
		Assert.True(dialog != null, "no dialog\n" + TouchScreen.Tree());
		Tap(dialog.name + "/" + button);
		Host.Run(0.5f);
	}

	public int Requests(string path)
	{
		lock (Server.RequestLog)
		{
			return Server.RequestLog.Count(r => r.Contains(path));
		}
	}

	/// <summary>
	/// A new player through the title up to the nickname input: tap, agree, new game.
	/// </summary>
	public void SignUpUntilNickname()
	{
		Launch();
		Tap("TapStartButton");
		Until(() => Shown("EULADialog(Clone)/AgreeButton"));
		Tap("EULADialog(Clone)/AgreeButton");
		Until(() => Shown("FirstTimeButton"));
		Tap("FirstTimeButton");
		Until(() => Shown("InputDialog(Clone)/Input"));
	}

	/// <summary>
	/// A new player through the title: the nickname typed and confirmed.
	/// </summary>
	public void SignUp(string nickname)
	{
		SignUpUntilNickname();
		Type("InputDialog(Clone)/Input", nickname);
		Tap("InputDialog(Clone)/OKButton");
		Until(() => DialogContent() != null);
		TapDialog("OKButton");
	}

	/// <summary>
	/// A new player into the main menu with no notices and no login bonus, the news closed.
	/// </summary>
	public void StartToMenu()
	{
		WriteData("api/login/getInformation.php.json", "{\"result\":true,\"entry\":[]}");
		WriteData("api/login/getLoginBonus.php.json", "{\"result\":false}");
		SignUp("Shinichi");
		Until(() => Application.loadedLevelName == "MainMenu" && Shown("Information(Clone)/CloseButton"), 40f);
		Tap("Information(Clone)/CloseButton");
	}

	public string Tail()
	{
		string text = Output;
		return text.Length > 4000 ? text.Substring(text.Length - 4000) : text;
	}

	public void Dispose()
	{
		Console.SetOut(originalOut);
		Console.SetError(originalError);
		Server.Stop();
		EngineHost.Reset(Settings.Persistent, Settings.Resources);
		try
		{
			Directory.Delete(Folder, true);
		}
		catch (IOException)
		{
		}
	}

	private static void CopyFolder(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, file.Substring(from.Length).TrimStart('/'));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
	}
}
