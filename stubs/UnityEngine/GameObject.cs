// Stand-in for UnityEngine's GameObject: name, tag, layer, active state, its components (a Transform
// first) and the static Find functions. Turning an object on or off runs Awake/OnEnable/OnDisable on its
// scripts through EngineCore, as Unity does. Objects of a prefab template (PrefabLoader) are not part of
// the scene: they never run scripts and Find/FindObjectOfType do not see them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsTemplate;
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";
		int m_Layer;
		bool m_IsStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_IsTemplate = PrefabLoader.s_BuildingTemplate;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!m_IsTemplate)
			{
				EngineCore.s_GameObjects.Add(this);
			}
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any integer is stored as the layer here, unlike Unity, which rejects a layer outside
			// 0 to 31 with an error.
			set { m_Layer = value; }
		}

		public bool isStatic
		{
			get { return m_IsStatic; }
			set { m_IsStatic = value; }
		}

		public string tag
		{
			get { return m_Tag; }
			// The tag is stored without checking that it is defined, unlike Unity, which logs an
			// error when an undefined tag is assigned.
			set { m_Tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed)
				{
					return false;
				}
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		// In the scene (not a template, not destroyed) and active: its scripts run.
		internal bool IsAlive
		{
			get { return !m_IsTemplate && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
			{
				return;
			}
			bool wasAlive = IsAlive;
			List<GameObject> turnedOff = null;
			if (!value && wasAlive)
			{
				turnedOff = new List<GameObject>();
				EngineCore.CollectActive(this, turnedOff);
			}
			m_ActiveSelf = value;
			if (turnedOff != null)
			{
				EngineCore.Deactivate(turnedOff);
			}
			else if (value && IsAlive)
			{
				EngineCore.Activate(this);
			}
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		// ---------------- components ----------------

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// Only the first type of each RequireComponent attribute is added here, unlike Unity,
			// which also adds the second and third types an attribute can name.
			foreach (RequireComponentAttribute required in componentType.GetCustomAttributes(typeof(RequireComponentAttribute), true))
			{
				if (required.m_Type0 != null && (object)GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			EngineCore.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in m_Components)
			{
				if (!component.m_Destroyed && type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component component in m_Components)
			{
				if (!component.m_Destroyed && (component.GetType().Name == type || component.GetType().FullName == type))
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			EngineCore.CollectComponents(this, typeof(T), found);
			return found.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			EngineCore.CollectComponents(this, type, found);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			EngineCore.CollectInChildren(this, type, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			EngineCore.CollectInChildren(this, typeof(T), includeInactive, found, false);
			return found.ToArray();
		}

		public T GetComponentInParent<T>() where T : Component
		{
			List<T> found = new List<T>();
			EngineCore.CollectInParent(this, typeof(T), false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInParent<T>() where T : Component
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			EngineCore.CollectInParent(this, typeof(T), includeInactive, found, false);
			return found.ToArray();
		}

		// ---------------- messages ----------------

		public void SendMessage(string methodName)
		{
			Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, methodName, value, true, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(this, methodName, null, false, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			Messages.SendUpwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			Messages.SendUpwards(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			Messages.SendUpwards(this, methodName, value, true, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Messages.SendUpwards(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName)
		{
			Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messages.Broadcast(this, methodName, parameter, true, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messages.Broadcast(this, methodName, null, false, options);
		}

		// ---------------- finding ----------------

		public static GameObject Find(string name)
		{
			return EngineCore.FindGameObject(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag just yields null here, unlike Unity, which throws a UnityException
			// when the tag is not defined.
			foreach (GameObject go in EngineCore.s_GameObjects)
			{
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineCore.s_GameObjects)
			{
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
