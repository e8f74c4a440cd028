/*
 * Moves a platform along an eased path between target1 and target2, with progress running from 0
 * to 1 and speed smoothed toward a target each frame. Without startOnTrigger it reverses at each
 * end. With startOnTrigger it rises while the player is in the trigger, stops waitToStopTime after
 * they leave, waits 2 seconds and then lowers. SetProgress applies progress and spins rotateOrigin
 * by the distance moved.
 */
using UnityEngine;

public class SimpleElevator : Element
{
	public float rotateRatio = 1;
	public Transform target1, target2, platform, rotateOrigin;
	public float speed = 1.0f;
	public bool startOnTrigger;
	
	public bool dontStop;
	
	private float progress = 0;
	
	private bool raising;
	private bool lowering;
	
	public AudioSource movingSource;
	
	private float currentSpeed = 0;
	
	private bool playerPresent;
	private Timer waitToStopTimer = new Timer();
	private Timer waitToGoBackTimer = new Timer();
	public float waitToStopTime = 0.5f;
	private bool pausing;
	
	// Use this for initialization
	void Start ()
	{
		progress = 0;
		SetProgress();
		
		if (startOnTrigger)
			raising = false;
		else
			raising = true;
		
		currentSpeed = 0;
		playerPresent = false;
		pausing = false;
		waitToStopTimer.SetInterval(waitToStopTime);
		waitToGoBackTimer.SetInterval(2);
	}
	
	private void SetProgress()
	{
		Vector3 newPosition = Vector3.Lerp(target1.position, target2.position, Mathfx.Hermite(0, 1, progress));
		
		Vector3 origin = platform.position;
		
		float delta = Vector3.Distance(origin, newPosition);
		// Lowering makes delta negative, so rotateOrigin spins the other way on the way down.
		if (lowering)
			delta = -delta;
		
		origin.x = newPosition.x;
		origin.y = newPosition.y;
		platform.rigidbody.MovePosition(newPosition);
		
		platform.position = newPosition;
		
		if (rotateOrigin != null)
			rotateOrigin.RotateAround(Vector3.forward, delta * rotateRatio);
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if (startOnTrigger && other.tag == "Player")
		{
			playerPresent = true;
			pausing = false;
			lowering = false;
			raising = true;
			// With dontStop, the first entry clears startOnTrigger, and from then on the elevator
			// shuttles back and forth.
			if (dontStop)
				startOnTrigger = false;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (startOnTrigger && other.tag == "Player")
		{
			playerPresent = false;
			pausing = false;
			waitToStopTimer.ReStart();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (startOnTrigger && !playerPresent && !lowering)
		{
			if (!pausing)
			{
				if (waitToStopTimer.Update())
				{
					pausing = true;
					raising = false;
					waitToGoBackTimer.ReStart();
				}
			}
			
			else if (waitToGoBackTimer.Update())
			{
				lowering = true;
				pausing = false;
			}
		}
		
		float target = 0;
	
		if (!pausing || !startOnTrigger)
		{
			if (raising)
				target = speed;
			else if (lowering)
				target = -speed;
		}
		
		// Example: moving from 0 toward speed 1 at 60 fps, each frame closes about 5.8% of the
		// gap, so the platform speeds up and slows down smoothly.
		currentSpeed = Mathf.Lerp(currentSpeed, target, Time.deltaTime * 3.5f);
		progress += currentSpeed * Time.deltaTime;
			
		if (progress >= 1)
		{
			// Only a shuttle reverses here; a trigger-driven elevator stays clamped at the end
			// until its flags change.
			progress = 1;
			if (!startOnTrigger)
			{
				raising = false;
				lowering = true;
			}
		}
		else if (progress <= 0)
		{
			progress = 0;
			if (!startOnTrigger)
			{
				raising = true;
				lowering = false;
			}
		}
		
		SetProgress();
		
		
	}
}
