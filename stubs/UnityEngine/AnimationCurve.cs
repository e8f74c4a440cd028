// Stand-in for the Unity engine: AnimationCurve and Keyframe, hermite curves between keys.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		/// <summary>
		/// These are internal fields here, while Unity's Keyframe exposes time, value, inTangent
		/// and outTangent as public properties that scripts can read and set.
		/// </summary>
		internal float time;
		internal float value;
		internal float inTangent;
		internal float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		[SerializeField]
		Keyframe[] m_Curve = new Keyframe[0];

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Curve = (Keyframe[])keys.Clone();
			Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
		}

		internal float EndTime
		{
			get { return m_Curve.Length > 0 ? m_Curve[m_Curve.Length - 1].time : 0f; }
		}

		// Outside the keys the curve holds its first or last value.
		public float Evaluate(float time)
		{
			Keyframe[] k = m_Curve;
			if (k.Length == 0)
			{
				return 0f;
			}
			if (time <= k[0].time)
			{
				return k[0].value;
			}
			if (time >= k[k.Length - 1].time)
			{
				return k[k.Length - 1].value;
			}
			int i = 1;
			while (k[i].time < time)
			{
				i++;
			}
			Keyframe a = k[i - 1];
			Keyframe b = k[i];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
			{
				return a.value;
			}
			float s = (time - a.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}
