// Stand-in for UnityEngine's physics types: Rigidbody, the colliders, Collision, ContactPoint,
// RaycastHit, LayerMask and Physics. Data holders with no simulation: nothing moves or collides,
// raycasts find nothing; collider bounds are the collider's box placed by its transform.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public sealed class Rigidbody : Component
	{
		Vector3 m_Velocity;
		bool m_IsKinematic;
		bool m_UseGravity = true;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		// No simulation: forces are not applied.
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The world-space box around the collider's local box.
		public Bounds bounds { get { return WorldSpace.Box(transform, LocalBox()); } }

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds LocalBox() { return new Bounds(m_Center, m_Size); }
	}

	public class SphereCollider : Collider
	{
		Vector3 m_Center;
		float m_Radius = 0.5F;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override Bounds LocalBox() { return new Bounds(m_Center, Vector3.one * (m_Radius * 2F)); }
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_Center;
		float m_Radius = 0.5F;
		float m_Height = 2F;
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		// The axis the capsule lies along: 0 x, 1 y, 2 z.
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override Bounds LocalBox()
		{
			float across = m_Radius * 2F;
			float along = Mathf.Max(m_Height, across);
			Vector3 size = new Vector3(m_Direction == 0 ? along : across, m_Direction == 1 ? along : across, m_Direction == 2 ? along : across);
			return new Bounds(m_Center, size);
		}
	}

	public class MeshCollider : Collider
	{
		Mesh m_SharedMesh;

		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }

		internal override Bounds LocalBox()
		{
			return m_SharedMesh != null ? m_SharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	public struct ContactPoint
	{
		Vector3 m_Point;
		Vector3 m_Normal;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	// What OnCollision* receives; with no simulation nothing creates one.
	public class Collision
	{
		Collider m_Collider;
		ContactPoint[] m_Contacts = new ContactPoint[0];

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}

	// A set of layers as bits; the names are Unity's built-in layers (the project's own layer names
	// are not known here).
	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++)
				if (s_Names[i] != null && s_Names[i] == layerName)
					return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < s_Names.Length && s_Names[layer] != null)
				return s_Names[layer];
			return "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	// No simulation: there is nothing to hit.
	public class Physics
	{
		static Vector3 s_Gravity = new Vector3(0F, -9.81F, 0F);

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			return new RaycastHit[0];
		}
	}

	// World-space placement of local boxes, from the transform chain's local position, rotation and scale.
	internal static class WorldSpace
	{
		public static Matrix4x4 LocalToWorld(Transform t)
		{
			Matrix4x4 m = Matrix4x4.TRS(t.localPosition, t.localRotation, t.localScale);
			return t.parent != null ? LocalToWorld(t.parent) * m : m;
		}

		// The axis-aligned world box that holds the local box.
		public static Bounds Box(Transform t, Bounds local)
		{
			Matrix4x4 m = LocalToWorld(t);
			Vector3 e = local.extents;
			Vector3 worldExtents = new Vector3(
				Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
				Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
				Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
			return new Bounds(m.MultiplyPoint3x4(local.center), worldExtents * 2F);
		}
	}
}
