// Stand-in for the Unity engine's physics step (not a Unity API), run after FixedUpdate in each fixed
// step. Every collider is its world box (Collider.bounds) and belongs to the nearest Rigidbody on its
// object or above it. Each dynamic body takes its forces and gravity into its velocity and moves by it one
// axis at a time (y, then x, then z), stopping at the surface of each solid (non-trigger) collider of
// another body or of none that it runs into, its velocity along that axis zeroed; a box it still overlaps
// pushes it out along the axis of least penetration. Kinematic bodies move only by their transform;
// dynamic bodies block each other as if they stood still. Then the overlaps are compared with the last
// step's: a trigger overlapping a collider (one of the two with a Rigidbody) sends OnTriggerEnter/Stay/Exit,
// and solid colliders touching or overlapping (one with a dynamic body) send OnCollisionEnter/Stay/Exit
// with the contact normal, to the scripts of each collider's object and of its body's object (disabled
// scripts too, as in Unity). A collider that is disabled, destroyed or on an inactive object takes no
// part, and its pairs end with Exit to the other side. All layers collide.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class PhysicsStep
	{
		// Penetration up to Epsilon is touching; boxes apart by less than Skin still touch (Unity's default
		// contact offset).
		const float Epsilon = 1e-4F;
		const float Skin = 0.01F;

		class Contact
		{
			public Collider A;
			public Collider B;
			public bool Trigger;
			// From B towards A.
			public Vector3 Normal;
			public Vector3 Point;
		}

		// Two colliders in either order.
		struct Pair : IEquatable<Pair>
		{
			readonly Collider m_A;
			readonly Collider m_B;

			public Pair(Collider a, Collider b)
			{
				m_A = a;
				m_B = b;
			}

			public bool Equals(Pair other)
			{
				return ((object)m_A == (object)other.m_A && (object)m_B == (object)other.m_B) || ((object)m_A == (object)other.m_B && (object)m_B == (object)other.m_A);
			}

			public override bool Equals(object other)
			{
				return other is Pair && Equals((Pair)other);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(m_A) ^ RuntimeHelpers.GetHashCode(m_B);
			}
		}

		static Dictionary<Pair, Contact> s_Contacts = new Dictionary<Pair, Contact>();

		internal static void Clear()
		{
			s_Contacts.Clear();
			Physics.gravity = Physics.DefaultGravity;
		}

		internal static float Get(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		internal static Vector3 With(Vector3 v, int axis, float value)
		{
			if (axis == 0)
				v.x = value;
			else if (axis == 1)
				v.y = value;
			else
				v.z = value;
			return v;
		}

		static bool Live(Collider collider)
		{
			return !collider.m_Destroyed && collider.enabled && collider.m_GameObject.IsAlive;
		}

		// The enabled colliders on active objects (and the bodies there, when asked).
		internal static List<Collider> LiveColliders(List<Rigidbody> bodies)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in EngineCore.s_GameObjects)
			{
				if (go.m_Destroyed || !go.IsAlive)
					continue;
				foreach (Component component in go.m_Components)
				{
					Collider collider = component as Collider;
					if ((object)collider != null && Live(collider))
						colliders.Add(collider);
					else if (bodies != null && component is Rigidbody && !component.m_Destroyed)
						bodies.Add((Rigidbody)component);
				}
			}
			return colliders;
		}

		static Rigidbody Body(Collider collider)
		{
			for (Transform t = collider.transform; (object)t != null; t = t.m_Parent)
			{
				Rigidbody body = t.m_GameObject.GetComponent<Rigidbody>();
				if ((object)body != null)
					return body;
			}
			return null;
		}

		static bool Dynamic(Rigidbody body)
		{
			return (object)body != null && !body.isKinematic;
		}

		// How far the boxes overlap along each axis (negative: apart).
		static Vector3 Penetration(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center;
			Vector3 e = a.extents + b.extents;
			return new Vector3(e.x - Mathf.Abs(d.x), e.y - Mathf.Abs(d.y), e.z - Mathf.Abs(d.z));
		}

		static int LeastAxis(Vector3 p)
		{
			return p.x <= p.y && p.x <= p.z ? 0 : p.y <= p.z ? 1 : 2;
		}

		// A step's colliders. Those of no body stand still during the step: their boxes are taken once and
		// found by the columns, Cell wide along x, that they cover; those of a body are always looked at.
		class World
		{
			const float Cell = 4F;

			public List<Collider> Colliders;
			public Rigidbody[] Owners;
			Bounds[] m_Boxes;
			List<int> m_Moving = new List<int>();
			Dictionary<int, List<int>> m_Columns = new Dictionary<int, List<int>>();

			public World(List<Collider> colliders)
			{
				Colliders = colliders;
				Owners = new Rigidbody[colliders.Count];
				m_Boxes = new Bounds[colliders.Count];
				for (int i = 0; i < colliders.Count; i++)
				{
					Owners[i] = Body(colliders[i]);
					if ((object)Owners[i] != null)
					{
						m_Moving.Add(i);
						continue;
					}
					m_Boxes[i] = colliders[i].bounds;
					for (int c = Column(m_Boxes[i].min.x); c <= Column(m_Boxes[i].max.x); c++)
					{
						List<int> column;
						if (!m_Columns.TryGetValue(c, out column))
							m_Columns[c] = column = new List<int>();
						column.Add(i);
					}
				}
			}

			static int Column(float x)
			{
				return (int)Math.Floor(x / Cell);
			}

			public Bounds Box(int i)
			{
				return (object)Owners[i] != null ? Colliders[i].bounds : m_Boxes[i];
			}

			// The colliders that may come within margin of the box along x, in order.
			public List<int> Near(Bounds box, float margin)
			{
				List<int> near = new List<int>(m_Moving);
				for (int c = Column(box.min.x - margin); c <= Column(box.max.x + margin); c++)
				{
					List<int> column;
					if (m_Columns.TryGetValue(c, out column))
						near.AddRange(column);
				}
				near.Sort();
				for (int k = near.Count - 1; k > 0; k--)
					if (near[k] == near[k - 1])
						near.RemoveAt(k);
				return near;
			}
		}

		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Collider> colliders = LiveColliders(bodies);
			if (bodies.Count == 0 && s_Contacts.Count == 0)
				return;
			World world = new World(colliders);
			foreach (Rigidbody body in bodies)
				if (!body.isKinematic)
					Move(body, dt, world);
			Report(world);
		}

		static void Move(Rigidbody body, float dt, World world)
		{
			Vector3 velocity = body.velocity + body.TakePending();
			if (body.useGravity)
				velocity += Physics.gravity * dt;
			Transform t = body.transform;
			for (int k = 0; k < 3; k++)
			{
				// y first, so that a body landing on a row of blocks is on top of them before it moves along.
				int axis = k == 0 ? 1 : k == 1 ? 0 : 2;
				float step = Get(velocity, axis) * dt;
				if (step == 0F)
					continue;
				t.position = With(t.position, axis, Get(t.position, axis) + step);
				ForEachSolidPair(body, world, Mathf.Abs(step), (ba, bb) =>
				{
					if (LeastPenetration(ba, bb) <= Epsilon)
						return;
					float depth = step > 0F ? Get(ba.max, axis) - Get(bb.min, axis) : Get(bb.max, axis) - Get(ba.min, axis);
					// Overlapping before this move: left to the push-out below.
					if (depth > Mathf.Abs(step) + Epsilon)
						return;
					t.position = With(t.position, axis, Get(t.position, axis) - Mathf.Sign(step) * depth);
					velocity = With(velocity, axis, 0F);
				});
			}
			ForEachSolidPair(body, world, 0F, (ba, bb) =>
			{
				Vector3 p = Penetration(ba, bb);
				int axis = LeastAxis(p);
				if (Get(p, axis) <= Epsilon)
					return;
				float side = Get(ba.center, axis) >= Get(bb.center, axis) ? 1F : -1F;
				t.position = With(t.position, axis, Get(t.position, axis) + side * Get(p, axis));
				if (Get(velocity, axis) * side < 0F)
					velocity = With(velocity, axis, 0F);
			});
			body.velocity = velocity;
		}

		static float LeastPenetration(Bounds a, Bounds b)
		{
			Vector3 p = Penetration(a, b);
			return Get(p, LeastAxis(p));
		}

		// The body's solid colliders against the solid colliders of other bodies and of none (their boxes,
		// the body's taken anew for each pair as the action moves it).
		static void ForEachSolidPair(Rigidbody body, World world, float margin, Action<Bounds, Bounds> action)
		{
			List<Collider> colliders = world.Colliders;
			for (int i = 0; i < colliders.Count; i++)
			{
				if ((object)world.Owners[i] != (object)body || colliders[i].isTrigger)
					continue;
				foreach (int j in world.Near(colliders[i].bounds, margin + Skin))
				{
					if ((object)world.Owners[j] != (object)body && !colliders[j].isTrigger)
						action(colliders[i].bounds, world.Box(j));
				}
			}
		}

		static void Report(World world)
		{
			List<Collider> colliders = world.Colliders;
			Rigidbody[] owners = world.Owners;
			Dictionary<Pair, Contact> now = new Dictionary<Pair, Contact>();
			for (int i = 0; i < colliders.Count; i++)
			{
				if ((object)owners[i] == null)
					continue;
				Bounds box = colliders[i].bounds;
				foreach (int j in world.Near(box, Skin))
				{
					// Colliders of one body never meet; a pair of two bodies is taken once.
					if ((object)owners[j] == (object)owners[i] || ((object)owners[j] != null && j < i))
						continue;
					Contact contact = Touch(colliders[i], colliders[j], box, world.Box(j), owners[i], owners[j]);
					if (contact != null)
						now[new Pair(colliders[i], colliders[j])] = contact;
				}
			}
			Dictionary<Pair, Contact> before = s_Contacts;
			s_Contacts = now;
			foreach (KeyValuePair<Pair, Contact> entry in before)
			{
				Contact still;
				if (!now.TryGetValue(entry.Key, out still) || still.Trigger != entry.Value.Trigger)
					Send(entry.Value, "Exit");
			}
			foreach (KeyValuePair<Pair, Contact> entry in new List<KeyValuePair<Pair, Contact>>(now))
			{
				// A collider that an earlier message turned off gets no more of them.
				if (!Live(entry.Value.A) || !Live(entry.Value.B))
				{
					now.Remove(entry.Key);
					continue;
				}
				Contact last;
				bool stays = before.TryGetValue(entry.Key, out last) && last.Trigger == entry.Value.Trigger;
				Send(entry.Value, stays ? "Stay" : "Enter");
			}
		}

		static Contact Touch(Collider a, Collider b, Bounds ba, Bounds bb, Rigidbody bodyA, Rigidbody bodyB)
		{
			Vector3 p = Penetration(ba, bb);
			int axis = LeastAxis(p);
			bool trigger = a.isTrigger || b.isTrigger;
			if (trigger ? Get(p, axis) <= 0F : (!Dynamic(bodyA) && !Dynamic(bodyB)) || Get(p, axis) <= -Skin)
				return null;
			Contact contact = new Contact();
			contact.A = a;
			contact.B = b;
			contact.Trigger = trigger;
			if (trigger)
				return contact;
			// Faces touch; edges and corners do not.
			for (int i = 0; i < 3; i++)
				if (i != axis && Get(p, i) <= Epsilon)
					return null;
			float side = Get(ba.center, axis) >= Get(bb.center, axis) ? 1F : -1F;
			contact.Normal = With(Vector3.zero, axis, side);
			Vector3 middle = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5F;
			contact.Point = With(middle, axis, Get(side > 0F ? bb.max : bb.min, axis));
			return contact;
		}

		static void Send(Contact contact, string phase)
		{
			if (contact.Trigger)
			{
				Deliver(contact.A, "OnTrigger" + phase, contact.B);
				Deliver(contact.B, "OnTrigger" + phase, contact.A);
			}
			else
			{
				Deliver(contact.A, "OnCollision" + phase, new Collision(contact.B, new ContactPoint(contact.Point, contact.Normal)));
				Deliver(contact.B, "OnCollision" + phase, new Collision(contact.A, new ContactPoint(contact.Point, -contact.Normal)));
			}
		}

		// To the scripts of the collider's object and of its body's object.
		static void Deliver(Collider collider, string message, object arg)
		{
			if (collider.m_Destroyed || !collider.m_GameObject.IsAlive)
				return;
			SendTo(collider.m_GameObject, message, arg);
			Rigidbody body = Body(collider);
			if ((object)body != null && (object)body.m_GameObject != (object)collider.m_GameObject)
				SendTo(body.m_GameObject, message, arg);
		}

		static void SendTo(GameObject go, string message, object arg)
		{
			foreach (Component component in go.m_Components.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if ((object)script != null && script.m_Awoken && !script.m_Destroyed && go.IsAlive)
					EngineCore.CallMagic(script, message, arg);
			}
		}
	}
}
