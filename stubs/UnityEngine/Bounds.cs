// Stand-in for the Unity engine: Bounds.
using System;
using System.Globalization;

namespace UnityEngine
{
	// An axis-aligned box.
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			SetMinMax(new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z)),
				new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z)));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		// Points on the faces count as inside.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		// Boxes that only touch count as intersecting.
		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			Vector3 olo = bounds.min;
			Vector3 ohi = bounds.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		// Where the ray enters the box; a ray starting inside gives distance 0.
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 lo = min;
			Vector3 hi = max;
			double tNear = double.NegativeInfinity;
			double tFar = double.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				double oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				double da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				double la = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
				double ha = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
				if (Math.Abs(da) < 1e-12)
				{
					if (oa < la || oa > ha)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				double t1 = (la - oa) / da;
				double t2 = (ha - oa) / da;
				if (t1 > t2)
				{
					double t = t1;
					t1 = t2;
					t2 = t;
				}
				tNear = Math.Max(tNear, t1);
				tFar = Math.Min(tFar, t2);
			}
			if (tNear > tFar || tFar < 0.0)
			{
				distance = 0f;
				return false;
			}
			distance = (float)Math.Max(0.0, tNear);
			return true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}
}
