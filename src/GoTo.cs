/*
 * Moves this object toward targetPosition over several frames, in local or world space as the
 * local flag chooses. A Go overload records the start point, restarts the timer with speed as its
 * interval and sets moving. Update then advances one step per frame and stops by snapping exactly
 * onto the target.
 */
using System;
using UnityEngine;

public class GoTo : MonoBehaviour
{
	public Vector3 targetPosition;
	public bool spring;
	public bool local;
	public bool constantSpeed;
	public float speed = 1;
	private Transform _transform;
	private Vector3 originalPosition;
	private Timer timer = new Timer();
	private bool moving = false;
	// Use this for initialization
	void Awake()
	{
		_transform = transform;		
	}
	
	// Update is called once per frame
	void Update()
	{
		if(moving){
			// In timed mode the move ends and snaps to the target once timer.Update() returns
			// true.
			if(!constantSpeed && timer.Update()){
				SetPosition(targetPosition);
				moving = false;
			}
			else if(constantSpeed && Vector3.Distance(GetPosition(), targetPosition) <= Time.deltaTime * speed)
			{
				// Snaps when the target is within one frame's step; with speed 2 and deltaTime
				// 0.02 that is 0.04, so the next step cannot overshoot.
				SetPosition(targetPosition);
				moving = false;
			}
			else if(spring){
				// Each frame closes a fraction of the remaining gap, so the motion slows near the
				// target.
				SetPosition(Vector3.Lerp(GetPosition(), targetPosition, Time.deltaTime * speed));
			}
			else if(constantSpeed)
			{
				var direction = targetPosition - GetPosition();
				direction.Normalize();
				SetPosition(GetPosition() + direction * speed * Time.deltaTime);
			}
			else{
				// Interpolates from the start point recorded in Go by the timer's progress, giving
				// linear motion.
				SetPosition(Vector3.Lerp(originalPosition, targetPosition, timer.GetProgress()));
			}
		}
	}

	public bool IsMoving()
	{
		return moving;
	}

	public void Go(Vector3 _target, float _speed, bool _spring){
		targetPosition = _target;
		spring = _spring;
		speed = _speed;
		// The timer interval takes speed, so in timed mode speed sets the duration of the move.
		timer.SetInterval(speed);
		timer.ReStart();
		originalPosition = GetPosition();
		moving = true;
	}

	public void Go(Vector3 _target, float _speed){
		Go (_target, _speed, spring);
	}

	public void Go(Vector3 _target){
		Go (_target, speed, spring);
	}

	public void Go(){
		Go (targetPosition, speed, spring);
	}

	private Vector3 GetPosition(){
		if(local){
			return _transform.localPosition;
		}
		else{
			return _transform.position;
		}
	}

	private void SetPosition(Vector3 pos){
		if(local){
			_transform.localPosition = pos;
		}
		else{
			_transform.position = pos;
		}
	}
}
