// Stand-in for the Unity engine: CharacterController, an upright box moved by Move that slides along solid colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
		CollidedSides = 1,
		CollidedAbove = 2,
		CollidedBelow = 4
	}

	public class ControllerColliderHit
	{
		Collider hitCollider;
		Vector3 hitPoint;
		Vector3 hitNormal;
		Vector3 direction;

		internal ControllerColliderHit(Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection)
		{
			hitCollider = collider;
			hitPoint = point;
			hitNormal = normal;
			direction = moveDirection;
		}

		public Collider collider
		{
			get { return hitCollider; }
		}

		public Rigidbody rigidbody
		{
			get { return hitCollider.attachedRigidbody; }
		}

		public GameObject gameObject
		{
			get { return hitCollider.gameObject; }
		}

		public Vector3 point
		{
			get { return hitPoint; }
		}

		// The hit surface's normal, pointing towards the controller.
		public Vector3 normal
		{
			get { return hitNormal; }
		}

		// The direction the controller was moving in when it hit.
		public Vector3 moveDirection
		{
			get { return direction; }
		}
	}

	public class CharacterController : Collider
	{
		Vector3 controllerCenter = Vector3.zero;
		float controllerRadius = 0.5f;
		float controllerHeight = 2f;
		bool grounded;
		Vector3 lastVelocity = Vector3.zero;

		public CharacterController()
		{
			detectCollisions = true;
		}

		public Vector3 center
		{
			get { return controllerCenter; }
			set { controllerCenter = value; }
		}

		public float radius
		{
			get { return controllerRadius; }
			set { controllerRadius = value; }
		}

		public float height
		{
			get { return controllerHeight; }
			set { controllerHeight = value; }
		}

		// Whether other bodies and controllers collide with this one.
		public bool detectCollisions { get; set; }

		// Whether the last Move ended against something below.
		public bool isGrounded
		{
			get { return grounded; }
		}

		// What the last Move did, per second of that frame.
		public Vector3 velocity
		{
			get { return lastVelocity; }
		}

		// Upright whatever the rotation: radius across, height along y.
		internal override Bounds WorldBox()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = Math.Abs(controllerRadius) * Math.Max(s.x, s.z);
			float half = Math.Max(Math.Abs(controllerHeight) * 0.5f * s.y, r);
			return new Bounds(transform.TransformPoint(controllerCenter), new Vector3(r, half, r) * 2f);
		}

		// Moves now: first out of any solid collider it has sunk into, then along motion, stopping at
		// each solid collider in the way and sliding the rest along it. Each collider met is reported
		// to the controller's object by OnControllerColliderHit.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsRunning || !enabled)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			List<Physics.Shape> solids = new List<Physics.Shape>();
			foreach (Physics.Shape s in Physics.Shapes())
			{
				if (s.Blocks(this, null) && !s.collider.transform.IsChildOf(transform))
				{
					solids.Add(s);
				}
			}
			Bounds box = WorldBox();
			Vector3 start = box.center;
			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			foreach (Physics.Shape s in solids)
			{
				Vector3 push;
				if (Physics.Penetration(box, s.box, out push))
				{
					box.center += push;
					Vector3 n = push.normalized;
					flags |= Side(n);
					hits.Add(new ControllerColliderHit(s.collider, Physics.ContactPointOf(box, s.box), n, motion.normalized));
				}
			}
			Vector3 remaining = motion;
			for (int i = 0; i < 4 && remaining.sqrMagnitude > 1e-12f; i++)
			{
				float length = remaining.magnitude;
				Vector3 dir = remaining / length;
				Physics.Shape nearest = null;
				float nearestDistance = float.PositiveInfinity;
				Vector3 nearestNormal = Vector3.zero;
				foreach (Physics.Shape s in solids)
				{
					float d;
					Vector3 n;
					if (Physics.CastBox(box, dir, length, s.box, out d, out n) && d < nearestDistance)
					{
						nearest = s;
						nearestDistance = d;
						nearestNormal = n;
					}
				}
				if (nearest == null)
				{
					box.center += remaining;
					break;
				}
				box.center += dir * nearestDistance;
				flags |= Side(nearestNormal);
				hits.Add(new ControllerColliderHit(nearest.collider, Physics.ContactPointOf(box, nearest.box), nearestNormal, motion.normalized));
				remaining -= dir * nearestDistance;
				remaining -= nearestNormal * Vector3.Dot(remaining, nearestNormal);
			}
			Vector3 moved = box.center - start;
			transform.position += moved;
			grounded = (flags & CollisionFlags.Below) != 0;
			lastVelocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit hit in hits)
			{
				Messages.Send(gameObject, "OnControllerColliderHit", hit);
			}
			return flags;
		}

		static CollisionFlags Side(Vector3 normal)
		{
			if (normal.y > 0.5f)
			{
				return CollisionFlags.Below;
			}
			if (normal.y < -0.5f)
			{
				return CollisionFlags.Above;
			}
			return CollisionFlags.Sides;
		}
	}
}
