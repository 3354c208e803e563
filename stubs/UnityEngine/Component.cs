// Stand-in for UnityEngine's Component and Behaviour: a component belongs to one GameObject and forwards
// name, tag, GetComponent* and messages to it. Behaviour.enabled runs OnEnable/OnDisable on scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public Transform transform
		{
			get { return (object)m_GameObject != null ? m_GameObject.m_Transform : null; }
		}

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		internal override string GetName()
		{
			return (object)m_GameObject != null ? m_GameObject.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if ((object)m_GameObject != null)
			{
				m_GameObject.name = value;
			}
			else
			{
				base.SetName(value);
			}
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			// Any string is stored as the tag here, with no check that the tag is defined in the
			// project, unlike Unity.
			set { m_GameObject.tag = value; }
		}

		/// <summary>
		/// A tag that is not defined simply compares unequal in this stub, unlike Unity, which logs
		/// an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return m_GameObject.tag == tag;
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		// A destroyed component finds nothing.
		GameObject Owner
		{
			get { return m_Destroyed ? null : m_GameObject; }
		}

		public T GetComponent<T>() where T : Component
		{
			return (object)Owner != null ? Owner.GetComponent<T>() : null;
		}

		public Component GetComponent(Type type)
		{
			return (object)Owner != null ? Owner.GetComponent(type) : null;
		}

		public Component GetComponent(string type)
		{
			return (object)Owner != null ? Owner.GetComponent(type) : null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return (object)Owner != null ? Owner.GetComponents<T>() : new T[0];
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (object)Owner != null ? Owner.GetComponentInChildren<T>() : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return (object)Owner != null ? Owner.GetComponentsInChildren<T>(false) : new T[0];
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return (object)Owner != null ? Owner.GetComponentsInChildren<T>(includeInactive) : new T[0];
		}

		public T GetComponentInParent<T>() where T : Component
		{
			return (object)Owner != null ? Owner.GetComponentInParent<T>() : null;
		}

		public T[] GetComponentsInParent<T>() where T : Component
		{
			return (object)Owner != null ? Owner.GetComponentsInParent<T>(false) : new T[0];
		}

		public T[] GetComponentsInParent<T>(bool includeInactive) where T : Component
		{
			return (object)Owner != null ? Owner.GetComponentsInParent<T>(includeInactive) : new T[0];
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_GameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			m_GameObject.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			m_GameObject.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessageUpwards(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessageUpwards(methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			m_GameObject.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			m_GameObject.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if ((object)script != null)
				{
					EngineCore.EnabledChanged(script);
				}
			}
		}

		internal bool IsActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}
}
