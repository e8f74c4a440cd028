/*
 * Swings the object like a pendulum hung height units above its starting position. It tilts up to
 * range degrees about the world Z axis following a sine with a period of speed seconds, and keeps
 * its up vector pointing at the pivot. Start disables it, and the visibility callbacks toggle it,
 * so it runs only while visible.
 */
using UnityEngine;

public class SuspendedObject : MonoBehaviour {
	
	public float height = 20;
	public float range = 2.5f;
	public float speed = 4;
	
	private float advanceTime = 0;
	
	private Transform _transform;
	
	private Timer timer = new Timer();
	
	private Vector3 origin;
	
	// Use this for initialization
	void Start () {
		// A random start phase keeps several instances from swinging in step. The value is timer
		// time in seconds, from 0 up to 2π.
		advanceTime = Random.Range(0, (2*Mathf.PI));
		
		timer.SetInterval(speed);
		timer.SetElapsedTime(advanceTime);
	
		_transform = transform;
		origin = _transform.position;
		origin.y += height;
		
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		timer.Update();
		
		
		float angle = Mathf.Sin(timer.GetProgress() * 2 * Mathf.PI) * range;
		
		Vector3 down = Vector3.down;
		
		Quaternion r1 = Quaternion.AngleAxis(angle, Vector3.forward);
		
		Vector3 projection = r1 * down;
		
		
		
		// At angle 0 the projection points straight down, so the position equals the starting
		// position.
		Vector3 pos = origin + height * projection;
		
		_transform.position = pos;
		
		_transform.up = -projection;
		
	
	}
	
	void OnBecameVisible () {
		
		enabled = true;
		
	}
	
	void OnBecameInvisible () {
		
		enabled = false;
	}
}
