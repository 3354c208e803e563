// Stand-in for UnityEngine's Transform: the parent/child hierarchy of GameObjects with local position,
// rotation and scale; world values are worked out through the parents. Re-parenting under an active or an
// inactive parent turns the object's scripts on or off as Unity does. Find/FindChild search by name or
// "A/B" path among the children, inactive ones included; foreach walks the children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		// ---------------- local and world values ----------------

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Multiply(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1f, 0f, 0f); }
		}

		public Vector3 up
		{
			get { return rotation * new Vector3(0f, 1f, 0f); }
		}

		static Vector3 Multiply(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalRotation * Multiply(m_LocalScale, position) + m_LocalPosition;
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate(Vector3 translation)
		{
			position = position + TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
		}

		// ---------------- hierarchy ----------------

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == (object)m_Parent)
			{
				return;
			}
			GameObject go = m_GameObject;
			bool wasAlive = go.IsAlive;
			List<GameObject> turnedOff = null;
			if (wasAlive)
			{
				turnedOff = new List<GameObject>();
				EngineCore.CollectActive(go, turnedOff);
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if ((object)m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if ((object)parent != null)
			{
				parent.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				m_LocalScale = (object)parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
				rotation = worldRotation;
				position = worldPosition;
			}
			bool isAlive = go.IsAlive;
			if (wasAlive && !isAlive)
			{
				EngineCore.Deactivate(turnedOff);
			}
			else if (!wasAlive && isAlive)
			{
				EngineCore.Activate(go);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, where
			// Unity throws a UnityException saying the child is out of bounds.
			return m_Children[index];
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; (object)t != null; t = t.m_Parent)
			{
				if ((object)t == (object)parent)
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_Children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		// As Unity's: walks the children by index, so a child moved away meanwhile is not visited twice.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
			{
				yield return m_Children[i];
			}
		}
	}
}
