// The host's entry into the engine stand-in (not a Unity API): the start and the tests set the engine up,
// run frames on a fixed clock (FrameStep seconds a frame, 1/30 by default, so runs repeat), press keys and
// read what is in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		static float s_FrameStep = 1f / 30f;

		public static float FrameStep
		{
			get { return s_FrameStep; }
			set { s_FrameStep = value; }
		}

		// Called with the scene's name when a scene is loaded, after the old scene's objects are gone and
		// before OnLevelWasLoaded is sent: the host builds the scene's objects here, as Unity's exist by then.
		public static Action<string> LevelLoading;

		// Application.Quit was called.
		public static bool QuitRequested
		{
			get { return Application.s_QuitRequested; }
		}

		// Destroys every object, coroutine and Invoke; Time and frameCount back to 0; no pending loads, keys or GUI clicks;
		// the data folder and the Resources folder as given, the scripts' execution order from the .meta files
		// beside that folder; loadedLevelName ""; PlayerPrefs read again from
		// the data folder. A device opens as many connections to a host as its scripts ask for (.NET allows two).
		public static void Reset(string persistentDataPath, string resourcesPath)
		{
			System.Net.ServicePointManager.DefaultConnectionLimit = 64;
			EngineCore.Clear();
			Resources.Reset(resourcesPath);
			EngineCore.ReadExecutionOrder(resourcesPath);
			Time.Reset();
			Input.Reset();
			Application.Reset(persistentDataPath);
			SystemInfo.Reset();
			PlayerPrefs.Reload();
			GUIHost.Reset();
		}

		// Runs one frame. HTTP requests in flight get up to a second of real time to finish first, so a
		// local server's replies arrive between frames whatever the machine's speed.
		public static void Step()
		{
			WWW.WaitForRequests(1000);
			Time.Advance(s_FrameStep);
			Input.NextFrame();
			EngineCore.RunFrame();
		}

		// Waits (real time) until no HTTP request (WWW) is in flight: the game's clock stands still meanwhile.
		public static void WaitForRequests()
		{
			WWW.WaitForRequests(int.MaxValue);
		}

		// KeyDown (and Key) during the next frame, KeyUp the frame after.
		public static void PressKey(KeyCode key)
		{
			Input.PressKey(key);
		}

		// A press of the screen at the position (pixels from the bottom left): the left mouse button is down during
		// the next frame (GetMouseButtonDown), up the frame after.
		public static void PressScreen(Vector3 position)
		{
			Input.PressMouse(position);
		}

		// The scene the start begins in; nothing is destroyed.
		public static void SetLoadedLevel(string name)
		{
			Application.SetLevel(name);
		}

		// Live scene objects (not prefab templates), in creation order.
		public static IEnumerable<GameObject> AllObjects(bool includeInactive)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineCore.s_GameObjects)
			{
				if (!go.m_Destroyed && (includeInactive || go.activeInHierarchy))
				{
					found.Add(go);
				}
			}
			return found;
		}
	}
}
