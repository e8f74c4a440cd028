/*
 * Turns the object in steps. It waits pauseTime seconds, then rotates by rotateAngle degrees about
 * axis over turnTime seconds with a Hermite ease, and repeats. Each turn is applied relative to
 * the rotation captured when it began, and it ends on an exact snap, so rounding errors don't
 * build up. During turns a looping turnSound plays, and stopSound plays at each stop.
 */
using UnityEngine;

public class StepRotateAround : MonoBehaviour {
	public float rotateAngle = 90;
	public Vector3 axis;
	public float turnTime = 0.7f;
	public float pauseTime = 1;
	
	
	private Transform _transform;
	
	private Quaternion originalRotation;
	
	public AudioClip turnSound;
	public AudioClip stopSound;
	
	private Timer pauseTimer = new Timer();
	private Timer turnTimer = new Timer();
	
	private bool pause = true;
	
	
	
	// Use this for initialization
	void Start () {
		_transform = transform;
		
		pauseTimer.SetInterval(pauseTime);
		turnTimer.SetInterval(turnTime);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (pause)
		{
			if (pauseTimer.Update())
			{
				pause = false;
				turnTimer.ReStart();
				originalRotation = _transform.rotation;
				
				if (turnSound != null)
				{
					audio.loop = true;
					audio.clip = turnSound;
					audio.Play();
				}
			}
		}
		else
		{
			// This is the eased angle in degrees; for example, halfway through a 90 degree turn it
			// gives 45.
			float progress = Mathfx.Hermite(0, rotateAngle, turnTimer.GetProgress());
			Quaternion rotation = Quaternion.AngleAxis(progress, axis);
			_transform.rotation = originalRotation * rotation;
			
			if (turnTimer.Update())
			{
				// Snapping to the full angle removes whatever shortfall the last eased frame left.
				_transform.rotation = originalRotation * Quaternion.AngleAxis(rotateAngle, axis);
				pause = true;
				pauseTimer.ReStart();
			
				// stopSound is played only when turnSound is set. Either sound needs an
				// AudioSource on this object.
				if (turnSound != null)
				{
					audio.loop = false;
					audio.clip = stopSound;
					audio.Play();
				}
			}
		}
		
	}
}
