using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Counts time toward an interval, but only while Update is called: a timer that nobody updates
/// stands still. Game time (Time.deltaTime) by default; with realTime, unscaled real time, so it
/// still runs while the game is paused or slowed.
/// A new timer is started, with nothing elapsed and an interval of 1 second.
/// </summary>
[Serializable]
public class Timer
{
	/// <summary>
	/// Counts unscaled real time instead of game time.
	/// </summary>
	public bool realTime = false;
	
	private float interval = 1.0f;
	private float elapsedTime = 0.0f;
	private bool started = true;
	private bool finished = false;
	
	// Real time of the last step, so a real time timer adds what passed since then.
	private float lastRealTime;
	
	public Timer()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Only the length changes: the time already elapsed is kept.
	/// </summary>
	public void SetInterval(float _interval)
	{
		interval = _interval;
	}
	
	/// <summary>
	/// Starts again from zero and clears the finished state.
	/// </summary>
	public void ReStart()
	{
		elapsedTime = 0.0f;
		started = true;
		finished = false;
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// A stopped timer does not advance until ReStart.
	/// </summary>
	public void Stop()
	{
		started = false;
	}
	
	public bool IsStarted()
	{
		return started;
	}
	
	/// <summary>
	/// True from the Update that reached the interval until the next ReStart.
	/// </summary>
	public bool IsFinished()
	{
		return finished;
	}
	
	/// <summary>
	/// Advances the timer by one step. Returns true on the call where the interval is reached; the
	/// timer then starts counting again from zero, so a timer updated every frame fires once per
	/// interval. A stopped timer does not advance and returns false.
	/// </summary>
	public bool Update()
	{
		if (!started)
		{
			return false;
		}
		
		if (realTime)
		{
			float now = Time.realtimeSinceStartup;
			elapsedTime += now - lastRealTime;
			lastRealTime = now;
		}
		else
		{
			elapsedTime += Time.deltaTime;
		}
		
		if (elapsedTime >= interval)
		{
			elapsedTime = 0.0f;
			finished = true;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Elapsed time as a fraction of the interval, from 0 to 1.
	/// </summary>
	public float GetProgress()
	{
		if (interval <= 0.0f)
		{
			return 1.0f;
		}
		return Mathf.Clamp01(elapsedTime / interval);
	}
	
	/// <summary>
	/// Sets the elapsed time to a fraction of the interval; 0.5 puts the timer half way.
	/// </summary>
	public void SetProgress(float progress)
	{
		elapsedTime = progress * interval;
	}
	
	public float GetElapsedTime()
	{
		return elapsedTime;
	}
	
	public void SetElapsedTime(float time)
	{
		elapsedTime = time;
	}
	
	/// <summary>
	/// Coroutine that updates the timer once a frame until it reaches its interval. It does not
	/// restart the timer first.
	/// </summary>
	public IEnumerator WaitForEnd()
	{
		while (!Update())
		{
			yield return 0;
		}
	}
	
	/// <summary>
	/// Sets the interval, restarts the timer and waits for it to end.
	/// </summary>
	public IEnumerator WaitForEnd(float _interval)
	{
		SetInterval(_interval);
		ReStart();
		return WaitForEnd();
	}
}
