/*
 * Grows the object to pulseFactor times its resting scale over `time` seconds with a Hermite ease,
 * then shrinks it back over the same interval. With changeColor, the renderer shows activeColor
 * until the growing phase ends. PulseNow first restores any pulse already running and then takes
 * the current scale and color as the resting state. StopPulse returns the object to that resting
 * state. With repeat, the grow and shrink cycle loops until it is stopped.
 */
using UnityEngine;

public class Pulse : MonoBehaviour {
	
	public float time;
	public float pulseFactor = 1.4f;
	public bool autoStart;
	public bool repeat;
	public bool useRealTime = false;
		
	private Timer timer = new Timer();
	
	private Transform _transform;
	
	Vector3 originalScale;
	
	public bool changeColor;
	public Color activeColor = Color.red;
	private Color inactiveColor = Color.white;
	
	
	private bool pulsing = false;
	private bool forward = true;
	
	
	void Awake()
	{
		_transform = transform;
		
		if (autoStart)
		{
			PulseNow();
		}

	}
	
	public void PulseNow()
	{
		// Restoring first means the resting scale is read from the true base. For example, with
		// pulseFactor 1.4, restarting at the peak would otherwise make 1.4 the new base and 1.96
		// the new peak.
		if (pulsing)
		{
			_transform.localScale = originalScale;
			if (changeColor)
			{
				renderer.material.color = inactiveColor;
			}
		}
		
		forward = true;
		
		pulsing = true;
		
		timer.realTime = useRealTime;
		timer.SetInterval(time);
		timer.ReStart();
		
		originalScale = _transform.localScale;
		
		if (changeColor)
		{
			// This runs after the restore above, so the stored color is the untinted one rather
			// than activeColor.
			inactiveColor = renderer.material.color;
			renderer.material.color = activeColor;
		}
		

	}
	
	public void StopPulse()
	{
		if (pulsing)
		{
			_transform.localScale = originalScale;
			if (changeColor)
			{
				renderer.material.color = inactiveColor;
			}
			
			pulsing = false;
			forward = true;
		}
	}
	
	void LateUpdate () {
		if (pulsing)
		{
			if (forward)
			{
				if (timer.Update())
				{
					// The grow phase is finished: the scale snaps to the exact peak and the same
					// timer is reused for the shrink phase.
					_transform.localScale = originalScale * pulseFactor;
					timer.ReStart();
					if (changeColor)
					{
						renderer.material.color = inactiveColor;
					}
					forward = false;
				}
				else
				{
					_transform.localScale = Vector3.Lerp(originalScale, originalScale * pulseFactor, Mathfx.Hermite(0, 1, timer.GetProgress()));
				}
			}
			else
			{
				if (timer.Update())
				{
					_transform.localScale = originalScale;
					if (repeat)
					{
						forward = true;
					}
					else
					{
						// Without repeat, the pulse ends here at the resting scale, and PulseNow
						// can start it again.
						pulsing = false;
						forward = true;
					}
				}
				else
				{
					_transform.localScale = Vector3.Lerp(originalScale * pulseFactor, originalScale, Mathfx.Hermite(0, 1, timer.GetProgress()));
				}
			}
		}
	}
	
	
	public bool isPulsing()
	{
		return pulsing;
	}
	
}
