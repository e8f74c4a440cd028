//
// Resizes the gameObject by changing the scale to the specified target scale.
//
// If spring is enabled, the scale will animate using Lerp to smoothly reach the target with a springy effect
// and speed sets the factor between the changes.
//

using UnityEngine;
 
public class ScaleTo : MonoBehaviour {
	public Vector3 targetScale;										//The scale the gameObject will resize to.
	public bool spring;												//Whether the movement should be springy, if set to false speed will no loger be a multiplier.
	public bool useRealTime;														//time independent time

	private Transform _transform;									//Store a cached version of the transform component as its more efficient to access.
	private Vector3 originalScale;									//Store a copy of the object original scale to Lerp between.
	private bool scaling;
	public float speed = 1;										//How quickly the gameObject will finish scaling (or if moving, the speed of the movement).

	private Timer timer = new Timer();

	void  Awake ()
	{
		_transform = transform;										//Cache the transform component for efficiency.
	}
	
	void Update()
	{
		if(scaling)
		{
			if(timer.Update())
			{
				SetScale(targetScale);		//Ensure the gamObject is set to the final scale.
				scaling = false;				//Stop the Update function from doing anything more until Go() is called again.
				
			}
			else if(spring)
			{ //Scale smoothly towards the target, use Lerp becasue it slows down asymtotically as it approaches its target.
				// Each frame closes deltaTime*speed of the remaining gap, e.g. speed 3 at 60 fps
				// closes 5%, so the target is reached exactly only by the snap when the timer
				// ends.
				SetScale(Vector3.Lerp(GetScale(), targetScale, Time.deltaTime * speed));
			} 
			else
			{ // Scale linearly using a Linear Hermite interpoltion between the start and target scale.
				SetScale(Vector3.Lerp(originalScale, targetScale, Mathfx.Hermite(0, 1, timer.GetProgress())));
			}
		}
	}

	public bool IsScaling()
	{
		return scaling;
	}

	public void Go(Vector3 _target, float _speed, bool _spring)
	{ //Set the functions variables to those that were passed in by the other script.
		targetScale = _target;
		spring = _spring;
		speed = _speed;
		// Read only here, so changing useRealTime affects the next Go.
		timer.realTime = useRealTime;
		// The timer length is speed, so without spring speed is the duration in seconds; with
		// spring it also limits how long springing runs before the final snap.
		timer.SetInterval(speed);
		timer.ReStart();
		
		// Taken at every Go, so restarting mid-resize eases from the current scale.
		originalScale = GetScale();								//Store the gameobject's scale before moving so it can be used in the Linear Hermite interpoltion. 
		scaling = true;
	}
	public void Go(Vector3 _target, float _speed)
	{
		Go(_target, _speed, spring);
	}

	public void Go(Vector3 _target)
	{
		Go(_target, speed, spring);
	}

	public void Go()
	{
		Go(targetScale, speed, spring);
	}

	private Vector3 GetScale()
	{
		return _transform.localScale;
	}
	
	private void SetScale(Vector3 scale)
	{
		_transform.localScale = scale;
	}
}
