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

		// Application.Quit was called.
		public static bool QuitRequested
		{
			get { return Application.s_QuitRequested; }
		}

		// Destroys every object, coroutine and Invoke; Time and frameCount back to 0; no pending loads or keys;
		// the data folder and the Resources folder as given; loadedLevelName ""; PlayerPrefs read again from
		// the data folder.
		public static void Reset(string persistentDataPath, string resourcesPath)
		{
			EngineCore.Clear();
			Resources.Reset(resourcesPath);
			Time.Reset();
			Input.Reset();
			Application.Reset(persistentDataPath);
			SystemInfo.Reset();
			PlayerPrefs.Reload();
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

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Step();
			}
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / s_FrameStep - 1e-4);
			RunFrames(frames);
		}

		// Waits (real time) until no HTTP request (WWW) is in flight: the game's clock stands still meanwhile.
		public static void WaitForRequests()
		{
			WWW.WaitForRequests(int.MaxValue);
		}

		// Runs frames until condition is true (checked before each frame) or maxSeconds of frame time
		// have passed (false then).
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			int frames = (int)Math.Ceiling(maxSeconds / s_FrameStep - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				if (condition())
				{
					return true;
				}
				Step();
			}
			return condition();
		}

		// KeyDown (and Key) during the next frame, KeyUp the frame after.
		public static void PressKey(KeyCode key)
		{
			Input.PressKey(key);
		}

		// The scene the start begins in; nothing is destroyed.
		public static void SetLoadedLevel(string name)
		{
			Application.SetLevel(name);
		}

		// Sends OnApplicationFocus/OnApplicationPause as a device does when the app goes to the background
		// (paused) and comes back.
		public static void SetApplicationPaused(bool paused)
		{
			if (paused)
			{
				EngineCore.SendToAll("OnApplicationFocus", false);
				EngineCore.SendToAll("OnApplicationPause", true);
			}
			else
			{
				EngineCore.SendToAll("OnApplicationPause", false);
				EngineCore.SendToAll("OnApplicationFocus", true);
			}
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
