// Stand-in for the Standard Assets script Mathfx: only Hermite, which the game calls.
using UnityEngine;

public class Mathfx
{
	/// <summary>
	/// Interpolates from start to end with ease in and ease out: the smoothstep curve
	/// 3t² - 2t³ of value, which runs from 0 to 1 with zero slope at both ends.
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
}
