// Stand-in for UnityEngine's Application: an Android device build. There is no scene data: LoadLevel
// destroys every root object not marked DontDestroyOnLoad, sets loadedLevelName, tells the console which
// scene was loaded, lets the host build the scene (EngineHost.LevelLoading) and sends OnLevelWasLoaded; a
// load asked for during a frame happens at the end of that frame. OpenURL, CaptureScreenshot and Quit only
// log (Quit also sets EngineHost.QuitRequested). The data paths are set by EngineHost.Reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22
	}

	public sealed class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel;
		internal static string s_PersistentDataPath = "";
		internal static string s_TemporaryCachePath = "";
		internal static bool s_QuitRequested;
		static List<string> s_LevelNames = new List<string>();
		static string s_PendingLevel;
		static AsyncOperation s_PendingOperation;
		static int s_TargetFrameRate = -1;
		static bool s_RunInBackground;

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		// There is no build list: a scene's index is the order in which it was first loaded.
		public static int loadedLevel
		{
			get { return s_LoadedLevel; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isMobilePlatform
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get { return s_PersistentDataPath; }
		}

		public static string temporaryCachePath
		{
			get { return s_TemporaryCachePath; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.Japanese; }
		}

		public static int targetFrameRate
		{
			get { return s_TargetFrameRate; }
			set { s_TargetFrameRate = value; }
		}

		public static bool runInBackground
		{
			get { return s_RunInBackground; }
			set { s_RunInBackground = value; }
		}

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("[Application] OpenURL " + url);
		}

		public static void CaptureScreenshot(string filename)
		{
			Console.Out.WriteLine("[Application] CaptureScreenshot " + filename);
		}

		public static void Quit()
		{
			Console.Out.WriteLine("[Application] Quit");
			if (!s_QuitRequested)
			{
				s_QuitRequested = true;
				EngineCore.SendToAll("OnApplicationQuit", null);
			}
		}

		public static void LoadLevel(string name)
		{
			s_PendingLevel = name;
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(index < s_LevelNames.Count ? s_LevelNames[index] : index.ToString());
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			LoadLevel(levelName);
			s_PendingOperation = new AsyncOperation();
			return s_PendingOperation;
		}

		// The end of a frame: the scene asked for last is loaded.
		internal static void RunPendingLoad()
		{
			if (s_PendingLevel == null)
			{
				return;
			}
			string name = s_PendingLevel;
			AsyncOperation operation = s_PendingOperation;
			s_PendingLevel = null;
			s_PendingOperation = null;
			foreach (GameObject go in EngineCore.s_GameObjects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
				{
					EngineCore.DestroyNow(go);
				}
			}
			SetLevel(name);
			Console.Out.WriteLine("[Scene] loaded " + name);
			if (EngineHost.LevelLoading != null)
			{
				EngineHost.LevelLoading(name);
			}
			if (operation != null)
			{
				operation.m_IsDone = true;
			}
			EngineCore.SendToAll("OnLevelWasLoaded", s_LoadedLevel);
		}

		internal static void SetLevel(string name)
		{
			s_LoadedLevelName = name;
			int index = s_LevelNames.IndexOf(name);
			if (index < 0)
			{
				index = s_LevelNames.Count;
				s_LevelNames.Add(name);
			}
			s_LoadedLevel = index;
		}

		internal static void Reset(string persistentDataPath)
		{
			s_PersistentDataPath = persistentDataPath;
			s_TemporaryCachePath = System.IO.Path.Combine(persistentDataPath, "Cache");
			System.IO.Directory.CreateDirectory(s_PersistentDataPath);
			System.IO.Directory.CreateDirectory(s_TemporaryCachePath);
			s_LoadedLevelName = "";
			s_LoadedLevel = 0;
			s_LevelNames.Clear();
			s_PendingLevel = null;
			s_PendingOperation = null;
			s_QuitRequested = false;
			s_TargetFrameRate = -1;
			s_RunInBackground = false;
		}
	}
}
