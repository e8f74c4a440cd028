// Stand-in for the Unity engine: Rigidbody, moved by velocity and gravity each physics step, and SpringJoint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2
	}

	public class Rigidbody : Component
	{
		// Below these speeds for this many steps, a body falls asleep.
		const float SleepSpeed = 0.14f;
		const int StepsToSleep = 10;
		// Dynamic friction of the default material.
		const float Friction = 0.6f;

		Vector3 linearVelocity = Vector3.zero;
		Vector3 spin = Vector3.zero;
		Vector3 pendingVelocity = Vector3.zero;
		Vector3 pendingSpin = Vector3.zero;
		bool sleeping;
		int quietSteps;
		// The velocity this step brought the body in with, before contacts took it away.
		internal Vector3 contactVelocity;

		public Rigidbody()
		{
			mass = 1f;
			angularDrag = 0.05f;
			useGravity = true;
		}

		public Vector3 velocity
		{
			get { return linearVelocity; }
			set
			{
				linearVelocity = value;
				WakeUp();
			}
		}

		// Radians per second.
		public Vector3 angularVelocity
		{
			get { return spin; }
			set
			{
				spin = value;
				WakeUp();
			}
		}

		public float mass { get; set; }

		public float drag { get; set; }

		public float angularDrag { get; set; }

		public bool useGravity { get; set; }

		public bool isKinematic { get; set; }

		public RigidbodyConstraints constraints { get; set; }

		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public bool IsSleeping()
		{
			return sleeping;
		}

		public void Sleep()
		{
			sleeping = true;
			quietSteps = StepsToSleep;
			linearVelocity = Vector3.zero;
			spin = Vector3.zero;
		}

		public void WakeUp()
		{
			sleeping = false;
			quietSteps = 0;
		}

		// Forces are gathered and applied at the next physics step; kinematic bodies ignore them.
		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			pendingVelocity += VelocityChange(force, mode);
			WakeUp();
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		// The force also turns the body, as about a unit inertia.
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForceAtPosition(force, position, ForceMode.Force);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			pendingSpin += VelocityChange(Vector3.Cross(position - transform.position, force), mode);
		}

		// Pushes away from the position, fading to nothing at radius (a radius of 0 does not fade).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius)
			{
				return;
			}
			Vector3 direction = distance > 0f ? away / distance : Vector3.up;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(direction * (explosionForce * falloff), ForceMode.Force);
		}

		Vector3 VelocityChange(Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Impulse:
					return force / m;
				case ForceMode.VelocityChange:
					return force;
				case ForceMode.Acceleration:
					return force * Time.fixedDeltaTime;
				default:
					return force * (Time.fixedDeltaTime / m);
			}
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		// Whether the body's colliders, moved along direction, would meet a solid collider within
		// distance; the nearest such hit.
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			List<Physics.Shape> shapes = Physics.Shapes();
			Hit hit = Cast(Movers(shapes), shapes, direction.normalized, distance);
			if (hit.shape == null)
			{
				return false;
			}
			hitInfo = new RaycastHit(hit.shape.collider, hit.point, hit.normal, hit.distance);
			return true;
		}

		struct Hit
		{
			public Physics.Shape shape;
			public float distance;
			public Vector3 normal;
			public Vector3 point;
		}

		// The body's own solid colliders: on its object or on children without a body of their own.
		List<Physics.Shape> Movers(List<Physics.Shape> shapes)
		{
			List<Physics.Shape> own = new List<Physics.Shape>();
			foreach (Physics.Shape s in shapes)
			{
				if (s.solid && ReferenceEquals(s.body, this))
				{
					own.Add(s);
				}
			}
			return own;
		}

		Hit Cast(List<Physics.Shape> movers, List<Physics.Shape> shapes, Vector3 dir, float distance)
		{
			Hit best = new Hit();
			best.distance = float.PositiveInfinity;
			foreach (Physics.Shape mover in movers)
			{
				// The box the move sweeps through, to pass over the colliders far from it.
				Vector3 end = dir * distance;
				Vector3 lo = mover.min + new Vector3(Math.Min(end.x, 0f), Math.Min(end.y, 0f), Math.Min(end.z, 0f));
				Vector3 hi = mover.max + new Vector3(Math.Max(end.x, 0f), Math.Max(end.y, 0f), Math.Max(end.z, 0f));
				foreach (Physics.Shape other in shapes)
				{
					float d;
					Vector3 normal;
					if (other.min.x <= hi.x && other.max.x >= lo.x && other.min.y <= hi.y && other.max.y >= lo.y && other.min.z <= hi.z && other.max.z >= lo.z
						&& other.Blocks(mover.collider, this) && Physics.CastBox(mover.box, dir, distance, other.box, out d, out normal) && d < best.distance)
					{
						best.shape = other;
						best.distance = d;
						best.normal = normal;
						Bounds moved = mover.box;
						moved.center += dir * d;
						best.point = Physics.ContactPointOf(moved, other.box);
					}
				}
			}
			return best;
		}

		void Shift(List<Physics.Shape> movers, Vector3 offset)
		{
			foreach (Physics.Shape s in movers)
			{
				Bounds b = s.box;
				b.center += offset;
				s.box = b;
			}
		}

		Vector3 Freeze(Vector3 v, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
		{
			RigidbodyConstraints c = constraints;
			return new Vector3((c & x) != 0 ? 0f : v.x, (c & y) != 0 ? 0f : v.y, (c & z) != 0 ? 0f : v.z);
		}

		Vector3 FreezePosition(Vector3 v)
		{
			return Freeze(v, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
		}

		// One physics step of a non-kinematic body: forces, gravity and drag change the velocity, then
		// the body moves by it, stopping at solid colliders and sliding along them. The velocity into
		// a surface is taken away (with friction) once the body rests against it.
		internal void Step(float dt, List<Physics.Shape> shapes)
		{
			contactVelocity = linearVelocity;
			if (isKinematic)
			{
				pendingVelocity = Vector3.zero;
				pendingSpin = Vector3.zero;
				return;
			}
			linearVelocity += pendingVelocity;
			spin += pendingSpin;
			pendingVelocity = Vector3.zero;
			pendingSpin = Vector3.zero;
			if (sleeping)
			{
				return;
			}
			if (useGravity)
			{
				linearVelocity += Physics.gravity * dt;
			}
			linearVelocity *= Mathf.Clamp01(1f - drag * dt);
			spin *= Mathf.Clamp01(1f - angularDrag * dt);
			linearVelocity = FreezePosition(linearVelocity);
			spin = Freeze(spin, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			contactVelocity = linearVelocity;

			List<Physics.Shape> movers = Movers(shapes);
			Vector3 remaining = linearVelocity * dt;
			Vector3 offset = Vector3.zero;
			for (int i = 0; i < 4 && remaining.sqrMagnitude > 1e-12f; i++)
			{
				float length = remaining.magnitude;
				Vector3 dir = remaining / length;
				Hit hit = Cast(movers, shapes, dir, length);
				if (hit.shape == null)
				{
					Shift(movers, remaining);
					offset += remaining;
					break;
				}
				Shift(movers, dir * hit.distance);
				offset += dir * hit.distance;
				remaining -= dir * hit.distance;
				remaining -= hit.normal * Vector3.Dot(remaining, hit.normal);
				if (hit.distance <= Physics.Skin)
				{
					Rest(hit.normal);
				}
			}
			transform.position += offset;
			if (spin.sqrMagnitude > 0f)
			{
				float angle = spin.magnitude * dt * Mathf.Rad2Deg;
				transform.rotation = Quaternion.AngleAxis(angle, spin.normalized) * transform.rotation;
				foreach (Physics.Shape s in movers)
				{
					s.box = s.collider.WorldBox();
				}
			}
			if (linearVelocity.magnitude < SleepSpeed && spin.magnitude < SleepSpeed)
			{
				quietSteps++;
				if (quietSteps >= StepsToSleep)
				{
					Sleep();
				}
			}
			else
			{
				quietSteps = 0;
			}
		}

		// Takes away the velocity into a surface of this normal, and slows the sliding along it.
		void Rest(Vector3 normal)
		{
			float into = Vector3.Dot(linearVelocity, normal);
			if (into >= 0f)
			{
				return;
			}
			linearVelocity -= normal * into;
			Vector3 along = linearVelocity - normal * Vector3.Dot(linearVelocity, normal);
			float speed = along.magnitude;
			if (speed > 0f)
			{
				float slowed = Math.Max(0f, speed + Friction * into);
				linearVelocity += along * (slowed / speed - 1f);
			}
		}

		// Pushes a non-kinematic body out of the solid colliders it has sunk into (half way when the
		// other one moves too).
		internal void PushOut(List<Physics.Shape> shapes)
		{
			if (isKinematic)
			{
				return;
			}
			List<Physics.Shape> movers = Movers(shapes);
			Vector3 offset = Vector3.zero;
			foreach (Physics.Shape mover in movers)
			{
				foreach (Physics.Shape other in shapes)
				{
					Bounds box = mover.box;
					box.center += offset;
					Vector3 push;
					if (!other.Blocks(mover.collider, this) || !Physics.Penetration(box, other.box, out push))
					{
						continue;
					}
					if (other.body != null && !other.body.isKinematic)
					{
						push *= 0.5f;
					}
					push = FreezePosition(push);
					if (push.sqrMagnitude == 0f)
					{
						continue;
					}
					offset += push;
					Rest(push.normalized);
				}
			}
			if (offset.sqrMagnitude > 0f)
			{
				Shift(movers, offset);
				transform.position += offset;
				WakeUp();
			}
		}
	}

	// Pulls the body back towards the connected body once they are farther apart than maxDistance,
	// with the engine's default spring and damper.
	[RequireComponent(typeof(Rigidbody))]
	public class SpringJoint : Component
	{
		const float Spring = 10f;
		const float Damper = 0.2f;
		Rigidbody connected;
		float maximum;

		public Rigidbody connectedBody
		{
			get { return connected; }
			set { connected = value; }
		}

		public float maxDistance
		{
			get { return maximum; }
			set { maximum = value; }
		}

		// Adds the spring's force to both bodies, before they move in the step.
		internal void Apply()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			Rigidbody other = connectedBody;
			if (body == null || other == null)
			{
				return;
			}
			Vector3 between = other.transform.position - body.transform.position;
			float distance = between.magnitude;
			if (distance <= maximum || distance <= 0f)
			{
				return;
			}
			float stretch = distance - maximum;
			Vector3 dir = between / distance;
			float closing = Vector3.Dot(other.velocity - body.velocity, dir);
			Vector3 force = dir * (Spring * stretch + Damper * closing);
			if (!body.isKinematic)
			{
				body.AddForce(force);
			}
			if (!other.isKinematic)
			{
				other.AddForce(-force);
			}
		}
	}

	public sealed partial class GameObject
	{
		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}
	}

	public partial class Component
	{
		public Rigidbody rigidbody
		{
			get { return owner.GetComponent<Rigidbody>(); }
		}
	}
}
