// Stand-in for UnityEngine's Object: the base of every engine object and asset. A destroyed object
// compares equal to null (==, != and the bool conversion), as in Unity. Destroy waits for the end of
// the frame; Instantiate copies a GameObject tree (see Instantiation.cs) or clones an asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID = 1;

		string m_Name = "";
		internal int m_InstanceID;
		internal bool m_Destroyed;

		public Object()
		{
			m_InstanceID = s_NextInstanceID++;
		}

		internal static int NextInstanceID()
		{
			return s_NextInstanceID++;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return Compare(this, (Object)other);
		}

		public override string ToString()
		{
			if (m_Destroyed)
			{
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		static bool Compare(Object x, Object y)
		{
			bool xNull = (object)x == null || x.m_Destroyed;
			bool yNull = (object)y == null || y.m_Destroyed;
			if ((object)x == null || (object)y == null)
			{
				return xNull && yNull;
			}
			return x.m_InstanceID == y.m_InstanceID;
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			return Compare(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !Compare(x, y);
		}

		public static void Destroy(Object obj)
		{
			EngineCore.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineCore.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineCore.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			EngineCore.Destroy(obj, 0f);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).m_GameObject;
			}
			// Any GameObject is marked here, root or child, with no message, while Unity honours
			// the call only for root GameObjects and their components and warns for the rest.
			if ((object)go != null)
			{
				go.m_DontDestroyOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = EngineCore.FindObjectsOfType(type, true);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineCore.FindObjectsOfType(type, false);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = EngineCore.FindObjectsOfType(typeof(T), false);
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		public static Object Instantiate(Object original)
		{
			return Instantiation.Instantiate(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiation.Instantiate(original, true, position, rotation);
		}

		// An asset copy (Instantiate of something that is not a GameObject or Component).
		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = NextInstanceID();
			copy.m_Destroyed = false;
			copy.m_Name = m_Name + "(Clone)";
			return copy;
		}
	}
}
