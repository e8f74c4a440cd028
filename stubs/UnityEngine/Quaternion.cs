// Stand-in for the Unity engine: Quaternion.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		// Degrees, each in 0..360, such that Euler(eulerAngles) gives this rotation back.
		public Vector3 eulerAngles
		{
			get
			{
				double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
				if (n == 0.0)
				{
					return Vector3.zero;
				}
				double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
				double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
				double m02 = 2.0 * (qx * qz + qw * qy);
				double m10 = 2.0 * (qx * qy + qw * qz);
				double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
				double m12 = 2.0 * (qy * qz - qw * qx);
				double m20 = 2.0 * (qx * qz - qw * qy);
				double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
				double sx = Math.Max(-1.0, Math.Min(1.0, -m12));
				double ax = Math.Asin(sx);
				double ay;
				double az;
				if (Math.Abs(sx) < 0.999999)
				{
					ay = Math.Atan2(m02, m22);
					az = Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: the Y and Z turns share one axis, all of it goes to Y.
					ay = Math.Atan2(-m20, m00);
					az = 0.0;
				}
				return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
			}
			set
			{
				this = Euler(value);
			}
		}

		static float Degrees360(double radians)
		{
			float d = (float)(radians * 180.0 / Math.PI) % 360f;
			if (d < 0f)
			{
				d += 360f;
			}
			if (d >= 360f || d == 0f)
			{
				return 0f;
			}
			return d;
		}

		// Turns z degrees around the z axis, then x degrees around the x axis, then y degrees around the y axis.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double l = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (l < 1e-9)
			{
				return identity;
			}
			double half = angle * Math.PI / 360.0;
			double s = Math.Sin(half) / l;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = fromDirection.normalized;
			Vector3 to = toDirection.normalized;
			if (from == Vector3.zero || to == Vector3.zero)
			{
				return identity;
			}
			float d = Vector3.Dot(from, to);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1e-6f)
				{
					axis = Vector3.Cross(Vector3.up, from);
				}
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(from, to);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// The rotation whose z axis points along forward and whose y axis leans toward upwards.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward returns identity silently here. Unity also returns identity, but it
			// logs "Look rotation viewing vector is zero".
			if (f == Vector3.zero)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f)
			{
				return FromToRotation(Vector3.forward, f);
			}
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			// Columns r, u, f of a rotation matrix.
			double trace = r.x + u.y + f.z;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (u.z - f.y) / s;
				qy = (f.x - r.z) / s;
				qz = (r.y - u.x) / s;
			}
			else if (r.x > u.y && r.x > f.z)
			{
				double s = Math.Sqrt(1.0 + r.x - u.y - f.z) * 2.0;
				qw = (u.z - f.y) / s;
				qx = 0.25 * s;
				qy = (u.x + r.y) / s;
				qz = (f.x + r.z) / s;
			}
			else if (u.y > f.z)
			{
				double s = Math.Sqrt(1.0 + u.y - r.x - f.z) * 2.0;
				qw = (f.x - r.z) / s;
				qx = (u.x + r.y) / s;
				qy = 0.25 * s;
				qz = (f.y + u.z) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + f.z - r.x - u.y) * 2.0;
				qw = (r.y - u.x) / s;
				qx = (f.x + r.z) / s;
				qy = (f.y + u.z) / s;
				qz = 0.25 * s;
			}
			return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n == 0f)
			{
				return rotation;
			}
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		// Degrees between the two rotations.
		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return (float)(Math.Acos(d) * 2.0 * 180.0 / Math.PI);
		}

		// Blends along the shorter way round and normalises; t is clamped to 0..1.
		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			float sign = Dot(from, to) < 0f ? -1f : 1f;
			float s = 1f - t;
			float u = t * sign;
			return Normalized(new Quaternion(from.x * s + to.x * u, from.y * s + to.y * u, from.z * s + to.z * u, from.w * s + to.w * u));
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			return SlerpUnclamped(from, to, Mathf.Clamp01(t));
		}

		static Quaternion SlerpUnclamped(Quaternion from, Quaternion to, float t)
		{
			double d = Dot(from, to);
			double sign = 1.0;
			if (d < 0.0)
			{
				d = -d;
				sign = -1.0;
			}
			double s0;
			double s1;
			if (d > 0.9999)
			{
				s0 = 1.0 - t;
				s1 = t;
			}
			else
			{
				double theta = Math.Acos(d);
				double sinTheta = Math.Sin(theta);
				s0 = Math.Sin((1.0 - t) * theta) / sinTheta;
				s1 = Math.Sin(t * theta) / sinTheta;
			}
			s1 *= sign;
			return Normalized(new Quaternion((float)(from.x * s0 + to.x * s1), (float)(from.y * s0 + to.y * s1), (float)(from.z * s0 + to.z * s1), (float)(from.w * s0 + to.w * s1)));
		}

		// Turns from toward to by at most maxDegreesDelta degrees.
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f)
			{
				return to;
			}
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		static Quaternion Normalized(Quaternion q)
		{
			float n = (float)Math.Sqrt(Dot(q, q));
			if (n < 1e-9f)
			{
				return identity;
			}
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// lhs * rhs turns by rhs first, then by lhs.
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = 2f * Vector3.Cross(q, point);
			return point + rotation.w * t + Vector3.Cross(q, t);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return Dot(lhs, rhs) > 0.999999f;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
