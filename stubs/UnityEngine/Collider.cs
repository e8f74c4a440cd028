// Stand-in for the Unity engine: Collider and its shapes, each seen by the physics as an axis-aligned world box.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool isEnabled = true;
		bool trigger;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool isTrigger
		{
			get { return trigger; }
			set { trigger = value; }
		}

		// The rigidbody on this object or on the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
					{
						return r;
					}
				}
				return null;
			}
		}

		// The world box the physics uses for this collider.
		public Bounds bounds
		{
			get { return WorldBox(); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 lo = bounds.min;
			Vector3 hi = bounds.max;
			return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
		}

		// Casts the ray against this collider only; a ray starting inside it does not hit it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			Vector3 normal;
			if (!Physics.CastBox(new Bounds(ray.origin, Vector3.zero), ray.direction, distance, WorldBox(), out d, out normal))
			{
				return false;
			}
			hitInfo = new RaycastHit(this, ray.GetPoint(d), normal, d);
			return true;
		}

		// The shape's box in its own space, before scale and rotation.
		internal virtual Bounds LocalBox()
		{
			return new Bounds(Vector3.zero, Vector3.one);
		}

		internal virtual Bounds WorldBox()
		{
			Bounds local = LocalBox();
			Vector3 scale = transform.lossyScale;
			Vector3 half = Abs(Vector3.Scale(local.extents, scale));
			return new Bounds(transform.TransformPoint(local.center), RotatedExtents(transform.rotation, half) * 2f);
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		// Half sizes of the world box around a box of half sizes e turned by q.
		internal static Vector3 RotatedExtents(Quaternion q, Vector3 e)
		{
			Vector3 ax = q * Vector3.right;
			Vector3 ay = q * Vector3.up;
			Vector3 az = q * Vector3.forward;
			return new Vector3(
				Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
				Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
				Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 boxCenter = Vector3.zero;
		Vector3 boxSize = Vector3.one;

		public Vector3 center
		{
			get { return boxCenter; }
			set { boxCenter = value; }
		}

		public Vector3 size
		{
			get { return boxSize; }
			set { boxSize = value; }
		}

		internal override Bounds LocalBox()
		{
			return new Bounds(boxCenter, boxSize);
		}
	}

	public class SphereCollider : Collider
	{
		float sphereRadius = 0.5f;

		public float radius
		{
			get { return sphereRadius; }
			set { sphereRadius = value; }
		}

		// A sphere's box does not turn with the object; the largest scale sets its size.
		internal override Bounds WorldBox()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = Math.Abs(sphereRadius) * Math.Max(s.x, Math.Max(s.y, s.z));
			return new Bounds(transform.position, Vector3.one * (2f * r));
		}
	}

	// Upright (along y) in its own space.
	public class CapsuleCollider : Collider
	{
		Vector3 capsuleCenter = Vector3.zero;
		float capsuleRadius = 0.5f;
		float capsuleHeight = 1f;

		public Vector3 center
		{
			get { return capsuleCenter; }
			set { capsuleCenter = value; }
		}

		public float radius
		{
			get { return capsuleRadius; }
			set { capsuleRadius = value; }
		}

		public float height
		{
			get { return capsuleHeight; }
			set { capsuleHeight = value; }
		}

		internal override Bounds WorldBox()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = Math.Abs(capsuleRadius) * Math.Max(s.x, s.z);
			float half = Math.Max(Math.Abs(capsuleHeight) * 0.5f * s.y, r);
			return new Bounds(transform.TransformPoint(capsuleCenter), RotatedExtents(transform.rotation, new Vector3(r, half, r)) * 2f);
		}
	}

	public class MeshCollider : Collider
	{
		Mesh mesh;
		bool isConvex;
		Mesh boxMesh;
		int boxVertexCount = -1;
		Bounds meshBox = new Bounds(Vector3.zero, Vector3.one);

		public Mesh sharedMesh
		{
			get { return mesh; }
			set { mesh = value; }
		}

		public bool convex
		{
			get { return isConvex; }
			set { isConvex = value; }
		}

		// The box around the mesh's vertices; without a mesh (or with an empty placeholder) a unit
		// cube. A collider added without a mesh uses the object's MeshFilter mesh, as the engine does.
		internal override Bounds LocalBox()
		{
			Mesh m = mesh;
			if (m == null)
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				m = filter != null ? filter.sharedMesh : null;
			}
			if (m == null)
			{
				return new Bounds(Vector3.zero, Vector3.one);
			}
			Vector3[] vertices = m.vertices;
			int count = vertices == null ? 0 : vertices.Length;
			if (!ReferenceEquals(m, boxMesh) || count != boxVertexCount)
			{
				boxMesh = m;
				boxVertexCount = count;
				meshBox = new Bounds(Vector3.zero, Vector3.one);
				if (count > 0)
				{
					meshBox = new Bounds(vertices[0], Vector3.zero);
					foreach (Vector3 v in vertices)
					{
						meshBox.Encapsulate(v);
					}
				}
			}
			return meshBox;
		}
	}

	public sealed partial class GameObject
	{
		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}
	}

	public partial class Component
	{
		public Collider collider
		{
			get { return owner.GetComponent<Collider>(); }
		}
	}
}
