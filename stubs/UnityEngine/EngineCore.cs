// Stand-in for the Unity engine's player loop and scene (not a Unity API): the live objects, the script
// lifecycle in Unity's order (Awake+OnEnable in the project's script execution order, Start before the first Update, FixedUpdate and the physics
// step, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, Destroy at the end of the frame, then a
// requested level load), and the searches behind Find/FindObjectOfType/GetComponent*. EngineHost drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		// Live scene objects and scripts in creation order; destroyed ones are dropped at the end of a frame.
		internal static List<GameObject> s_GameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Object> s_PendingDestroy = new List<Object>();
		static List<KeyValuePair<double, Object>> s_DelayedDestroy = new List<KeyValuePair<double, Object>>();

		internal static bool s_InFrame;
		internal static bool s_AfterLateUpdate;
		static double s_FixedTime;

		// ---------------- lifecycle ----------------

		internal static void ComponentAdded(Component component)
		{
			MonoBehaviour script = component as MonoBehaviour;
			if ((object)script == null || component.m_GameObject.m_IsTemplate)
			{
				return;
			}
			s_Behaviours.Add(script);
			if (component.m_GameObject.IsAlive)
			{
				WakeUp(script);
			}
		}

		static void WakeUp(MonoBehaviour script)
		{
			if (!script.m_Awoken)
			{
				script.m_Awoken = true;
				CallMagic(script, "Awake");
			}
			if (script.m_Enabled && !script.m_EnableCalled && !script.m_Destroyed && script.m_GameObject.IsAlive)
			{
				script.m_EnableCalled = true;
				CallMagic(script, "OnEnable");
			}
		}

		// The project's script execution order (Unity keeps it as executionOrder in each script's .meta file):
		// script class name -> order; scripts not named are at 0.
		static Dictionary<string, int> s_ExecutionOrder = new Dictionary<string, int>();

		// The scripts are in the folder that holds Resources.
		internal static void ReadExecutionOrder(string resourcesPath)
		{
			s_ExecutionOrder.Clear();
			if (string.IsNullOrEmpty(resourcesPath))
			{
				return;
			}
			string scriptsFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(resourcesPath).TrimEnd('/', '\\'));
			foreach (string meta in System.IO.Directory.GetFiles(scriptsFolder, "*.cs.meta", System.IO.SearchOption.AllDirectories))
			{
				foreach (string line in System.IO.File.ReadAllLines(meta))
				{
					string[] parts = line.Trim().Split(':');
					int order;
					if (parts.Length == 2 && parts[0] == "executionOrder" && int.TryParse(parts[1].Trim(), out order))
					{
						s_ExecutionOrder[System.IO.Path.GetFileName(meta).Replace(".cs.meta", "")] = order;
					}
				}
			}
		}

		static int ExecutionOrder(MonoBehaviour script)
		{
			int order;
			return s_ExecutionOrder.TryGetValue(script.GetType().Name, out order) ? order : 0;
		}

		// go has just become active in the scene: wake its scripts and those of its active children, in the
		// project's execution order, and in hierarchy order where that gives none.
		internal static void Activate(GameObject go)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectActive(go, objects);
			foreach (MonoBehaviour script in objects.SelectMany(each => each.m_Components).OfType<MonoBehaviour>().OrderBy(ExecutionOrder).ToList())
			{
				if (!script.m_Destroyed && script.m_GameObject.IsAlive)
				{
					WakeUp(script);
				}
			}
		}

		// go and its children that are active (activeSelf) in a tree that is active.
		internal static void CollectActive(GameObject go, List<GameObject> into)
		{
			if (!go.m_ActiveSelf || go.m_Destroyed)
			{
				return;
			}
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				CollectActive(child.m_GameObject, into);
			}
		}

		static void CollectAll(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				CollectAll(child.m_GameObject, into);
			}
		}

		// These objects have just gone inactive: OnDisable, and their coroutines stop (as Unity does).
		internal static void Deactivate(List<GameObject> objects)
		{
			foreach (GameObject go in objects)
			{
				foreach (Component component in go.m_Components.ToArray())
				{
					MonoBehaviour script = component as MonoBehaviour;
					if ((object)script == null)
					{
						continue;
					}
					if (script.m_EnableCalled)
					{
						script.m_EnableCalled = false;
						CallMagic(script, "OnDisable");
					}
					Coroutines.StopAll(script);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour script)
		{
			if (script.m_Destroyed || !script.m_Awoken || !script.m_GameObject.IsAlive)
			{
				return;
			}
			if (script.m_Enabled && !script.m_EnableCalled)
			{
				script.m_EnableCalled = true;
				CallMagic(script, "OnEnable");
			}
			else if (!script.m_Enabled && script.m_EnableCalled)
			{
				script.m_EnableCalled = false;
				CallMagic(script, "OnDisable");
			}
		}

		// Runs a magic method (any access level, declared in the class or a base) if the script has it. An
		// exception is logged and the frame goes on; a Start that returns IEnumerator runs as a coroutine.
		internal static void CallMagic(MonoBehaviour script, string name)
		{
			MethodInfo method = Messages.FindMagic(script.GetType(), name);
			if (method == null)
			{
				return;
			}
			// Any magic method that returns an IEnumerator is started as a coroutine here,
			// including Awake and Update, unlike Unity, which allows this for Start but logs an
			// error for Awake or Update written as a coroutine.
			object result = Messages.Invoke(script, method, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !script.m_Destroyed && script.m_GameObject.IsAlive)
			{
				Coroutines.Start(script, routine, null);
			}
		}

		internal static void CallMagic(MonoBehaviour script, string name, object arg)
		{
			MethodInfo method = Messages.FindMethod(script.GetType(), name, arg, true);
			if (method == null)
			{
				return;
			}
			Messages.Invoke(script, method, method.GetParameters().Length == 1 ? new object[] { arg } : null);
		}

		// Sends a magic message to every live script on an active object.
		internal static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
			{
				if (!script.m_Destroyed && script.m_GameObject.IsAlive)
				{
					CallMagic(script, name, arg);
				}
			}
		}

		// ---------------- the frame ----------------

		internal static void RunFrame()
		{
			s_InFrame = true;
			s_AfterLateUpdate = false;
			try
			{
				RunStarts();
				// Every fixed step that fits in the elapsed time runs, with no cap, unlike Unity,
				// whose maximum allowed timestep limits how many FixedUpdate and physics steps one
				// frame can catch up.
				while (s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-6)
				{
					s_FixedTime += Time.s_FixedDeltaTime;
					Time.s_InFixedUpdate = true;
					try
					{
						RunPhase("FixedUpdate");
						PhysicsStep.Step(Time.s_FixedDeltaTime);
					}
					finally
					{
						Time.s_InFixedUpdate = false;
					}
				}
				RunStarts();
				RunPhase("Update");
				Coroutines.RunInvokes();
				Coroutines.RunAfterUpdate();
				RunPhase("LateUpdate");
				s_AfterLateUpdate = true;
				GUIHost.BeginPass();
				// OnGUI is called once per frame here, unlike Unity, which calls it several times
				// per frame, once for layout and once for each event, including repaint.
				RunPhase("OnGUI");
				GUIHost.EndPass();
				Coroutines.RunEndOfFrame();
				RunDestroys();
				Application.RunPendingLoad();
				Compact();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
			{
				if (!script.m_Started && script.m_Awoken && script.m_Enabled && !script.m_Destroyed && script.m_GameObject.IsAlive)
				{
					script.m_Started = true;
					CallMagic(script, "Start");
				}
			}
		}

		static void RunPhase(string name)
		{
			// Start, FixedUpdate, Update, LateUpdate and OnGUI run in script creation order,
			// unlike Unity, where the project's script execution order applies to these calls too;
			// in this stub that order is used only when objects are woken in Activate.
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
			{
				if (script.m_Started && script.m_Enabled && !script.m_Destroyed && script.m_GameObject.IsAlive)
				{
					CallMagic(script, name);
				}
			}
		}

		static void Compact()
		{
			s_GameObjects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(script => script.m_Destroyed);
		}

		// Forgets every object, script, coroutine and pending destroy (EngineHost.Reset).
		internal static void Clear()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_PendingDestroy.Clear();
			s_DelayedDestroy.Clear();
			s_FixedTime = 0;
			PhysicsStep.Clear();
			s_InFrame = false;
			s_AfterLateUpdate = false;
			Coroutines.Clear();
		}

		// ---------------- destroying ----------------

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			if (delay > 0f)
			{
				s_DelayedDestroy.Add(new KeyValuePair<double, Object>(Time.s_Time + delay, obj));
			}
			else if (!s_PendingDestroy.Contains(obj))
			{
				s_PendingDestroy.Add(obj);
			}
		}

		static void RunDestroys()
		{
			for (int i = 0; i < s_DelayedDestroy.Count; i++)
			{
				if (s_DelayedDestroy[i].Key <= Time.s_Time + 1e-6)
				{
					if (!s_PendingDestroy.Contains(s_DelayedDestroy[i].Value))
					{
						s_PendingDestroy.Add(s_DelayedDestroy[i].Value);
					}
					s_DelayedDestroy.RemoveAt(i);
					i--;
				}
			}
			while (s_PendingDestroy.Count > 0)
			{
				Object obj = s_PendingDestroy[0];
				s_PendingDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component component)
		{
			MonoBehaviour script = component as MonoBehaviour;
			if ((object)script != null)
			{
				if (script.m_EnableCalled)
				{
					script.m_EnableCalled = false;
					CallMagic(script, "OnDisable");
				}
				if (script.m_Awoken && !script.m_Destroyed)
				{
					CallMagic(script, "OnDestroy");
				}
				Coroutines.StopAll(script);
				Coroutines.CancelInvoke(script, null);
			}
			component.m_Destroyed = true;
			if ((object)component.m_GameObject != null)
			{
				component.m_GameObject.m_Components.Remove(component);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.IsAlive)
			{
				List<GameObject> active = new List<GameObject>();
				CollectActive(go, active);
				Deactivate(active);
			}
			if (go.m_Destroyed)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			CollectAll(go, all);
			foreach (GameObject member in all)
			{
				foreach (Component component in member.m_Components.ToArray())
				{
					MonoBehaviour script = component as MonoBehaviour;
					if ((object)script != null && script.m_Awoken && !script.m_Destroyed)
					{
						CallMagic(script, "OnDestroy");
					}
				}
			}
			foreach (GameObject member in all)
			{
				member.m_Destroyed = true;
				foreach (Component component in member.m_Components)
				{
					component.m_Destroyed = true;
					MonoBehaviour script = component as MonoBehaviour;
					if ((object)script != null)
					{
						script.m_EnableCalled = false;
						Coroutines.StopAll(script);
						Coroutines.CancelInvoke(script, null);
					}
				}
			}
			Transform parent = go.m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
		}

		// ---------------- searching ----------------

		internal static GameObject FindGameObject(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in s_GameObjects)
				{
					if (!go.m_Destroyed && go.name == name && go.activeInHierarchy)
					{
						return go;
					}
				}
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in s_GameObjects)
			{
				if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.m_Transform;
				int i = parts.Length - 1;
				while (i > 0 && (object)t.m_Parent != null && t.m_Parent.name == parts[i - 1])
				{
					t = t.m_Parent;
					i--;
				}
				if (i == 0 && (!rooted || (object)t.m_Parent == null))
				{
					return go;
				}
			}
			return null;
		}

		internal static Object[] FindObjectsOfType(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_GameObjects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component component in go.m_Components)
				{
					if (!component.m_Destroyed && type.IsInstanceOfType(component))
					{
						found.Add(component);
					}
				}
				if (firstOnly && found.Count > 0)
				{
					break;
				}
			}
			return found.ToArray();
		}

		internal static void CollectComponents<T>(GameObject go, Type type, List<T> into) where T : class
		{
			foreach (Component component in go.m_Components)
			{
				if (!component.m_Destroyed && type.IsInstanceOfType(component))
				{
					into.Add((T)(object)component);
				}
			}
		}

		// Active means activeSelf all the way up, so that a prefab template answers like a prefab asset.
		internal static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> into, bool firstOnly) where T : class
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			Walk(go, type, includeInactive, into, firstOnly);
		}

		static void Walk<T>(GameObject go, Type type, bool includeInactive, List<T> into, bool firstOnly) where T : class
		{
			if (!includeInactive && !go.m_ActiveSelf)
			{
				return;
			}
			CollectComponents(go, type, into);
			if (firstOnly && into.Count > 0)
			{
				return;
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				Walk(child.m_GameObject, type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0)
				{
					return;
				}
			}
		}

		internal static void CollectInParent<T>(GameObject go, Type type, bool includeInactive, List<T> into, bool firstOnly) where T : class
		{
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				CollectComponents(t.m_GameObject, type, into);
				if (firstOnly && into.Count > 0)
				{
					return;
				}
			}
		}
	}
}
