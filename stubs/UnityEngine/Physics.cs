// Stand-in for the Unity engine: Physics (queries, layer collision matrix, the fixed step), RaycastHit, Collision and ContactPoint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Collider hitCollider;
		Vector3 hitPoint;
		Vector3 hitNormal;
		float hitDistance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			hitCollider = collider;
			hitPoint = point;
			hitNormal = normal;
			hitDistance = distance;
		}

		public Vector3 point
		{
			get { return hitPoint; }
		}

		public Vector3 normal
		{
			get { return hitNormal; }
		}

		public float distance
		{
			get { return hitDistance; }
		}

		public Collider collider
		{
			get { return hitCollider; }
		}

		public Rigidbody rigidbody
		{
			get { return hitCollider != null ? hitCollider.attachedRigidbody : null; }
		}

		// The rigidbody's transform when the collider belongs to one, else the collider's.
		public Transform transform
		{
			get
			{
				Rigidbody r = rigidbody;
				return r != null ? r.transform : hitCollider != null ? hitCollider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		Vector3 contactPoint;
		Vector3 contactNormal;

		internal ContactPoint(Vector3 point, Vector3 normal)
		{
			contactPoint = point;
			contactNormal = normal;
		}

		public Vector3 point
		{
			get { return contactPoint; }
		}

		// Points from the other collider towards the one receiving the message.
		public Vector3 normal
		{
			get { return contactNormal; }
		}
	}

	// What a collision message receives: the other collider, seen from the receiver.
	public class Collision
	{
		Collider other;
		Rigidbody otherBody;
		ContactPoint[] points;
		Vector3 relative;

		internal Collision(Collider other, ContactPoint[] points, Vector3 relativeVelocity)
		{
			this.other = other;
			otherBody = other.attachedRigidbody;
			this.points = points;
			relative = relativeVelocity;
		}

		public Collider collider
		{
			get { return other; }
		}

		public Rigidbody rigidbody
		{
			get { return otherBody; }
		}

		public Transform transform
		{
			get { return otherBody != null ? otherBody.transform : other.transform; }
		}

		public GameObject gameObject
		{
			get { return otherBody != null ? otherBody.gameObject : other.gameObject; }
		}

		public ContactPoint[] contacts
		{
			get { return points; }
		}

		// The other body's velocity minus the receiver's, as they met.
		public Vector3 relativeVelocity
		{
			get { return relative; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// How close two boxes count as touching, and how deep an overlap is ignored.
		internal const float Skin = 0.0001f;
		// Solid boxes this close are in contact for collision messages.
		const float ContactOffset = 0.01f;

		static int[] layerIgnores;
		static HashSet<Pair> ignoredPairs = new HashSet<Pair>();
		static Dictionary<Pair, Contact> contacts = new Dictionary<Pair, Contact>();

		public static Vector3 gravity
		{
			// This stub always returns (0, -9.81, 0) and has no setter. In Unity, Physics.gravity
			// starts from the project's physics settings, and scripts can also set it.
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		// ---- queries ----

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		// The nearest solid collider on the mask along the ray. Triggers are not hit, nor colliders the
		// ray starts inside.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in CastRay(ray, distance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			return CastRay(ray, distance, layerMask).ToArray();
		}

		static List<RaycastHit> CastRay(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Bounds point = new Bounds(ray.origin, Vector3.zero);
			foreach (Collider c in Colliders())
			{
				// This stub skips triggers in every raycast. Unity's raycasts hit triggers by
				// default, because Physics.queriesHitTriggers is on unless the project or the
				// query turns it off.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				float d;
				Vector3 normal;
				// This stub tests every collider as its axis-aligned world box, whatever its
				// shape. Unity casts against the collider's real shape, so spheres, capsules,
				// meshes and rotated boxes can give other hits, distances and normals there.
				if (CastBox(point, ray.direction, distance, c.WorldBox(), out d, out normal))
				{
					hits.Add(new RaycastHit(c, ray.GetPoint(d), normal, d));
				}
			}
			return hits;
		}

		// Every collider, triggers included, whose box comes within radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				// This stub measures the distance to the collider's bounding box. It can therefore
				// report a collider whose box comes within the radius but whose shape does not,
				// which Unity, testing the real shape, would leave out.
				Vector3 closest = c.ClosestPointOnBounds(position);
				if ((closest - position).sqrMagnitude <= radius * radius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		// ---- what collides with what ----

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			if (ignore)
			{
				ignoredPairs.Add(new Pair(collider1, collider2));
			}
			else
			{
				ignoredPairs.Remove(new Pair(collider1, collider2));
			}
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				Debug.LogError("layer numbers must be between 0 and 31");
				return;
			}
			int[] ignores = LayerIgnores();
			if (ignore)
			{
				ignores[layer1] |= 1 << layer2;
				ignores[layer2] |= 1 << layer1;
			}
			else
			{
				ignores[layer1] &= ~(1 << layer2);
				ignores[layer2] &= ~(1 << layer1);
			}
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return (LayerIgnores()[a.gameObject.layer & 31] & (1 << (b.gameObject.layer & 31))) != 0 || (ignoredPairs.Count > 0 && ignoredPairs.Contains(new Pair(a, b)));
		}

		// The project's layer collision matrix, from ProjectSettings/DynamicsManager.txt: lines
		// "ignore <layer> | <layer>, <layer>..." name layer pairs that never collide.
		static int[] LayerIgnores()
		{
			if (layerIgnores != null)
			{
				return layerIgnores;
			}
			int[] ignores = new int[32];
			// Unity keeps the layer collision matrix in the project's physics settings. This stub
			// instead reads a text file the first time the matrix is needed and keeps the result
			// for the rest of the run. A line it cannot read, or an unknown layer name, throws
			// InvalidDataException instead of being ignored.
			string path = Path.Combine(ProjectSettings.Folder, "DynamicsManager.txt");
			if (File.Exists(path))
			{
				string[] lines = File.ReadAllLines(path);
				for (int i = 0; i < lines.Length; i++)
				{
					string line = lines[i].Trim();
					if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
					{
						continue;
					}
					int bar = line.IndexOf('|');
					if (!line.StartsWith("ignore ", StringComparison.Ordinal) || bar < 0)
					{
						throw new InvalidDataException(path + ":" + (i + 1) + ": expected 'ignore <layer> | <layer>, <layer>...'");
					}
					int layer = SettingsLayer(path, i, line.Substring(7, bar - 7));
					foreach (string other in line.Substring(bar + 1).Split(','))
					{
						int otherLayer = SettingsLayer(path, i, other);
						ignores[layer] |= 1 << otherLayer;
						ignores[otherLayer] |= 1 << layer;
					}
				}
			}
			layerIgnores = ignores;
			return ignores;
		}

		static int SettingsLayer(string path, int line, string name)
		{
			int layer = LayerMask.NameToLayer(name.Trim());
			if (layer < 0)
			{
				throw new InvalidDataException(path + ":" + (line + 1) + ": unknown layer '" + name.Trim() + "'");
			}
			return layer;
		}

		// ---- boxes ----

		// The enabled colliders on live objects.
		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Engine.objects)
			{
				if (!g.IsLive)
				{
					continue;
				}
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.destroyed)
					{
						list.Add(col);
					}
				}
			}
			return list;
		}

		// A collider as one query or one step sees it.
		internal class Shape
		{
			internal Collider collider;
			internal Rigidbody body;
			internal bool solid;
			internal bool detects;
			internal Vector3 min;
			internal Vector3 max;
			Bounds bounds;

			internal Bounds box
			{
				get { return bounds; }
				set
				{
					bounds = value;
					min = value.min;
					max = value.max;
				}
			}

			// Whether this solid collider stops mover (which belongs to body, or to no body).
			internal bool Blocks(Collider mover, Rigidbody moverBody)
			{
				return solid && detects && (moverBody == null || !ReferenceEquals(body, moverBody)) && !ReferenceEquals(collider, mover) && !Ignored(mover, collider);
			}
		}

		internal static List<Shape> Shapes()
		{
			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in Colliders())
			{
				Shape s = new Shape();
				s.collider = c;
				s.box = c.WorldBox();
				s.body = c.attachedRigidbody;
				s.solid = !c.isTrigger;
				s.detects = DetectsCollisions(c);
				shapes.Add(s);
			}
			return shapes;
		}

		static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		static Vector3 AxisVector(int axis, float value)
		{
			return new Vector3(axis == 0 ? value : 0f, axis == 1 ? value : 0f, axis == 2 ? value : 0f);
		}

		// Moves box along dir (length 1) for at most maxDistance: where it first touches target, and
		// target's face normal there. A box already inside target (deeper than Skin) does not hit it,
		// nor one touching it and moving along or away from its face.
		internal static bool CastBox(Bounds box, Vector3 dir, float maxDistance, Bounds target, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 o = box.center;
			Vector3 lo = target.min - box.extents;
			Vector3 hi = target.max + box.extents;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			int nearAxis = -1;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = Axis(o, axis);
				float da = Axis(dir, axis);
				float la = Axis(lo, axis);
				float ha = Axis(hi, axis);
				if (Math.Abs(da) < 1e-6f)
				{
					if (oa <= la + Skin || oa >= ha - Skin)
					{
						return false;
					}
					continue;
				}
				float t1 = (la - oa) / da;
				float t2 = (ha - oa) / da;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > near)
				{
					near = t1;
					nearAxis = axis;
				}
				far = Math.Min(far, t2);
			}
			if (nearAxis < 0 || far <= near || far <= Skin || near > maxDistance)
			{
				return false;
			}
			if (-near * Math.Abs(Axis(dir, nearAxis)) > Skin)
			{
				return false;
			}
			distance = Math.Max(0f, near);
			normal = AxisVector(nearAxis, Axis(dir, nearAxis) > 0f ? -1f : 1f);
			return true;
		}

		// The smallest move that takes box out of target, when they overlap deeper than Skin.
		internal static bool Penetration(Bounds box, Bounds target, out Vector3 push)
		{
			push = Vector3.zero;
			float best = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float up = Axis(target.max, axis) - Axis(box.min, axis);
				float down = Axis(box.max, axis) - Axis(target.min, axis);
				if (up <= Skin || down <= Skin)
				{
					return false;
				}
				if (up < best)
				{
					best = up;
					push = AxisVector(axis, up);
				}
				if (down < best)
				{
					best = down;
					push = AxisVector(axis, -down);
				}
			}
			return true;
		}

		static bool Overlap(Shape a, Shape b, float margin)
		{
			return a.min.x <= b.max.x + margin && b.min.x <= a.max.x + margin
				&& a.min.y <= b.max.y + margin && b.min.y <= a.max.y + margin
				&& a.min.z <= b.max.z + margin && b.min.z <= a.max.z + margin;
		}

		// A controller with detectCollisions off is kept out of all contacts.
		internal static bool DetectsCollisions(Collider c)
		{
			CharacterController cc = c as CharacterController;
			return cc == null || cc.detectCollisions;
		}

		// ---- the fixed step ----

		class Pair : IEquatable<Pair>
		{
			internal Collider a;
			internal Collider b;

			internal Pair(Collider x, Collider y)
			{
				bool swap = x.GetInstanceID() > y.GetInstanceID();
				a = swap ? y : x;
				b = swap ? x : y;
			}

			public bool Equals(Pair other)
			{
				return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b);
			}

			public override bool Equals(object obj)
			{
				Pair p = obj as Pair;
				return p != null && Equals(p);
			}

			public override int GetHashCode()
			{
				return a.GetInstanceID() * 7919 + b.GetInstanceID();
			}
		}

		class Contact
		{
			internal bool trigger;
			internal Vector3 point;
			internal Vector3 normal;
		}

		// Called by the player loop once per fixed step, after FixedUpdate: moves the bodies, then
		// sends the trigger and collision messages of the pairs that touch.
		internal static void Simulate(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<SpringJoint> joints = new List<SpringJoint>();
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g.IsLive)
				{
					continue;
				}
				foreach (Component c in g.components)
				{
					if (!c.destroyed && c is Rigidbody)
					{
						bodies.Add((Rigidbody)c);
					}
					if (!c.destroyed && c is SpringJoint)
					{
						joints.Add((SpringJoint)c);
					}
				}
			}
			foreach (SpringJoint j in joints)
			{
				j.Apply();
			}
			List<Shape> shapes = Shapes();
			foreach (Rigidbody r in bodies)
			{
				r.Step(dt, shapes);
			}
			foreach (Rigidbody r in bodies)
			{
				r.PushOut(shapes);
			}
			FindContacts(shapes);
			ignoredPairs.RemoveWhere(p => p.a.destroyed || p.b.destroyed);
		}

		static void FindContacts(List<Shape> shapes)
		{
			Dictionary<Pair, Contact> now = new Dictionary<Pair, Contact>();
			// Sorted along x, each shape only meets those that start before it ends.
			shapes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape x = shapes[i];
				for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= x.max.x + ContactOffset; j++)
				{
					Shape y = shapes[j];
					bool trigger = !x.solid || !y.solid;
					if (!Overlap(x, y, trigger ? -Skin : ContactOffset) || !x.detects || !y.detects || (x.body != null && ReferenceEquals(x.body, y.body)))
					{
						continue;
					}
					Collider a = x.collider;
					Collider b = y.collider;
					if (trigger)
					{
						// Only reported when one side has a rigidbody or is a controller.
						if (x.body == null && y.body == null && !(a is CharacterController) && !(b is CharacterController))
						{
							continue;
						}
					}
					else if (!IsDynamic(x.body) && !IsDynamic(y.body))
					{
						continue;
					}
					if (OwnController(a, b) || Ignored(a, b))
					{
						continue;
					}
					Pair key = new Pair(a, b);
					Contact contact = new Contact();
					contact.trigger = trigger;
					contact.point = ContactPointOf(x.box, y.box);
					contact.normal = ReferenceEquals(key.a, a) ? ContactNormal(x.box, y.box) : ContactNormal(y.box, x.box);
					now[key] = contact;
				}
			}
			Dictionary<Pair, Contact> before = contacts;
			contacts = now;
			foreach (KeyValuePair<Pair, Contact> old in before)
			{
				Contact c;
				if (!now.TryGetValue(old.Key, out c) || c.trigger != old.Value.trigger)
				{
					if (!old.Value.trigger)
					{
						WakeBodies(old.Key);
					}
					Send(old.Key, old.Value, "Exit");
				}
			}
			foreach (KeyValuePair<Pair, Contact> pair in now)
			{
				Contact c;
				bool stays = before.TryGetValue(pair.Key, out c) && c.trigger == pair.Value.trigger;
				if (!stays && !pair.Value.trigger)
				{
					WakeBodies(pair.Key);
				}
				Send(pair.Key, pair.Value, stays ? "Stay" : "Enter");
			}
		}

		static bool IsDynamic(Rigidbody r)
		{
			return r != null && !r.isKinematic;
		}

		// A controller does not touch the colliders it carries as children.
		static bool OwnController(Collider a, Collider b)
		{
			return (a is CharacterController && b.transform.IsChildOf(a.transform)) || (b is CharacterController && a.transform.IsChildOf(b.transform));
		}

		static void WakeBodies(Pair pair)
		{
			foreach (Collider c in new Collider[] { pair.a, pair.b })
			{
				Rigidbody r = c.destroyed ? null : c.attachedRigidbody;
				if (r != null)
				{
					r.WakeUp();
				}
			}
		}

		internal static Vector3 ContactPointOf(Bounds a, Bounds b)
		{
			Vector3 lo = new Vector3(Math.Max(a.min.x, b.min.x), Math.Max(a.min.y, b.min.y), Math.Max(a.min.z, b.min.z));
			Vector3 hi = new Vector3(Math.Min(a.max.x, b.max.x), Math.Min(a.max.y, b.max.y), Math.Min(a.max.z, b.max.z));
			return (lo + hi) * 0.5f;
		}

		// The axis along which the boxes overlap least, pointing from b towards a.
		static Vector3 ContactNormal(Bounds a, Bounds b)
		{
			float best = float.PositiveInfinity;
			Vector3 normal = Vector3.up;
			for (int axis = 0; axis < 3; axis++)
			{
				float depth = Math.Min(Axis(a.max, axis), Axis(b.max, axis)) - Math.Max(Axis(a.min, axis), Axis(b.min, axis));
				if (depth < best)
				{
					best = depth;
					normal = AxisVector(axis, Axis(a.center, axis) >= Axis(b.center, axis) ? 1f : -1f);
				}
			}
			return normal;
		}

		static void Send(Pair pair, Contact contact, string phase)
		{
			if (contact.trigger)
			{
				SendTo(pair.a, "OnTrigger" + phase, pair.b);
				SendTo(pair.b, "OnTrigger" + phase, pair.a);
			}
			else
			{
				Vector3 va = Velocity(pair.a);
				Vector3 vb = Velocity(pair.b);
				// In this stub each Collision always carries exactly one contact point. It sits at
				// the middle of the two boxes' overlap and has an axis-aligned normal. Unity
				// reports the contact points its solver found between the real shapes, which can
				// be several, with normals in any direction.
				SendTo(pair.a, "OnCollision" + phase, new Collision(pair.b, new ContactPoint[] { new ContactPoint(contact.point, contact.normal) }, vb - va));
				SendTo(pair.b, "OnCollision" + phase, new Collision(pair.a, new ContactPoint[] { new ContactPoint(contact.point, -contact.normal) }, va - vb));
			}
		}

		static Vector3 Velocity(Collider c)
		{
			if (c.destroyed)
			{
				return Vector3.zero;
			}
			CharacterController cc = c as CharacterController;
			if (cc != null)
			{
				return cc.velocity;
			}
			Rigidbody r = c.attachedRigidbody;
			return r != null ? r.contactVelocity : Vector3.zero;
		}

		// To the collider's object, and to its rigidbody's object when that is another one. A
		// destroyed collider's side gets nothing.
		static void SendTo(Collider receiver, string message, object value)
		{
			if (receiver.destroyed)
			{
				return;
			}
			GameObject go = receiver.gameObject;
			Messages.Send(go, message, value);
			Rigidbody r = receiver.attachedRigidbody;
			if (r != null && !ReferenceEquals(r.gameObject, go))
			{
				Messages.Send(r.gameObject, message, value);
			}
		}
	}
}
