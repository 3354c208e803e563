// Stand-in for UnityEngine's physics types: Rigidbody, the colliders, Collision, ContactPoint,
// RaycastHit, LayerMask and Physics, as plain box physics: every collider is its world box (its own
// box, sphere or capsule box placed by its transform); a dynamic Rigidbody takes forces, gravity and its
// velocity in the fixed step and stops at the surface of solid colliders, and overlaps send the trigger
// and collision messages (PhysicsStep.cs); raycasts test the boxes of the colliders on the mask's layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public sealed class Rigidbody : Component
	{
		Vector3 m_Velocity;
		bool m_IsKinematic;
		bool m_UseGravity = true;
		// Velocity changes that AddForce has asked for since the last physics step.
		Vector3 m_Pending;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		// Applied at the next physics step; the mass is 1 (Unity's default: nothing here sets another), and
		// Force and Acceleration act over one fixed step. A kinematic body takes no force.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic)
				return;
			m_Pending += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
		}

		internal Vector3 TakePending()
		{
			Vector3 pending = m_Pending;
			m_Pending = Vector3.zero;
			return pending;
		}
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

		internal ContactPoint(Vector3 point, Vector3 normal)
		{
			m_Point = point;
			m_Normal = normal;
		}

		public Vector3 point { get { return m_Point; } }
		// Away from the other collider, towards the one that receives the collision.
		public Vector3 normal { get { return m_Normal; } }
	}

	// What OnCollision* receives: the other collider and the contact.
	public class Collision
	{
		Collider m_Collider;
		ContactPoint[] m_Contacts = new ContactPoint[0];

		internal Collision(Collider other, ContactPoint contact)
		{
			m_Collider = other;
			m_Contacts = new ContactPoint[] { contact };
		}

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

		public Collider collider { get { return m_Collider; } internal set { m_Collider = value; } }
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

	// Rays against the world boxes of the enabled colliders (triggers too, as Unity 4 does) on the mask's
	// layers; a box the ray starts inside is not hit, as in Unity.
	public class Physics
	{
		internal static readonly Vector3 DefaultGravity = new Vector3(0F, -9.81F, 0F);
		static Vector3 s_Gravity = DefaultGravity;

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray.origin, ray.direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask).Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, distance, layerMask).ToArray();
		}

		// The hits within distance, nearest first.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero)
				return hits;
			foreach (Collider collider in PhysicsStep.LiveColliders(null))
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				Bounds box = collider.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					float o = PhysicsStep.Get(origin, i), di = PhysicsStep.Get(d, i);
					float lo = PhysicsStep.Get(box.min, i), hi = PhysicsStep.Get(box.max, i);
					if (Mathf.Abs(di) < 1e-9F)
					{
						if (o < lo || o > hi)
							exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo - o) / di, t2 = (hi - o) / di;
					if (t1 > t2)
					{
						float swap = t1;
						t1 = t2;
						t2 = swap;
					}
					if (t1 > enter)
					{
						enter = t1;
						axis = i;
					}
					exit = Mathf.Min(exit, t2);
				}
				if (axis < 0 || enter < 0F || enter > exit || enter > distance)
					continue;
				RaycastHit hit = new RaycastHit();
				hit.collider = collider;
				hit.distance = enter;
				hit.point = origin + d * enter;
				hit.normal = PhysicsStep.With(Vector3.zero, axis, PhysicsStep.Get(d, axis) > 0F ? -1F : 1F);
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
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
