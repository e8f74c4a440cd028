using UnityEngine;
using System.Collections;

/// <summary>
/// Slows or speeds up game time for a while. The wait runs in real time, since the scaled time it
/// changes would stretch it. Created on first use and kept across level loads, so a scale is
/// always restored.
/// </summary>
public class TimeScaleUtils : MonoBehaviour
{
	private static TimeScaleUtils instance;
	
	private bool scaling = false;
	private float originalTimeScale = 1.0f;
	private float endRealTime;
	
	public static TimeScaleUtils GetInstance()
	{
		if (instance == null)
		{
			instance = (TimeScaleUtils)FindObjectOfType(typeof(TimeScaleUtils));
			if (instance == null)
			{
				GameObject go = new GameObject("TimeScaleUtils");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TimeScaleUtils>();
			}
		}
		return instance;
	}
	
	/// <summary>
	/// Sets Time.timeScale to scale, and back to the scale it had before after duration seconds
	/// of real time. A call while scaling sets the new scale and end time but keeps the scale to
	/// go back to.
	/// </summary>
	public void ScaleTimeFor(float scale, float duration)
	{
		endRealTime = Time.realtimeSinceStartup + duration;
		if (scaling)
		{
			Time.timeScale = scale;
		}
		else
		{
			originalTimeScale = Time.timeScale;
			scaling = true;
			Time.timeScale = scale;
			StartCoroutine(WaitAndRestore());
		}
	}
	
	IEnumerator WaitAndRestore()
	{
		while (scaling && Time.realtimeSinceStartup < endRealTime)
		{
			yield return 0;
		}
		StopTimeScale();
	}
	
	public bool IsScaling()
	{
		return scaling;
	}
	
	/// <summary>
	/// Ends a scaling at once and puts the time scale back. Does nothing when not scaling.
	/// </summary>
	public void StopTimeScale()
	{
		if (scaling)
		{
			scaling = false;
			Time.timeScale = originalTimeScale;
		}
	}
}
