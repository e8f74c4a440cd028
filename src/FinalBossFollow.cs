/*
 * Moves a platform along wayPoints once runCheckpoint is activated; before that, LateUpdate pins
 * it to cutsceneParent. Each update steers it at speed toward the current waypoint, adding
 * boostSpeed when the platform is more than 12.7 units from the player, and advances once its x
 * reaches the waypoint's x. A waypoint whose up flag differs from the current orientation starts a
 * one-second flip of rotationParent. After the last waypoint, OnUsed is called and movement stops.
 */
using System;
using UnityEngine;
 
public class FinalBossFollow : Platform
{
	
	public float speed;
	
	public FinalBossFollow.WayPoint[] wayPoints;
	
	int currentWaypointIndex;
	
	WayPoint currentWaypoint;
	
	bool isTurning;
	
	bool up;
	
	Quaternion downRotation;
	
	Quaternion upRotation;
	
	public Transform rotationParent;
	
	Vector3 currentVelocity = Vector3.zero;
	
	public CheckPoint runCheckpoint;
	
	public Transform cutsceneParent;
	
	Timer turnTimer = new Timer();
	
	Timer beginTimer = new Timer();
	
	public float boostSpeed = 2;
	
	// Use this for initialization
	protected override void _Start ()
	{
		beginTimer.SetInterval(3);
		turnTimer.SetInterval(1);
		currentVelocity = Vector3.zero;
		currentWaypointIndex = 0;
		// The platform starts on waypoint 0 and advances at once, so movement heads for waypoint
		// 1.
		currentWaypoint = wayPoints[currentWaypointIndex];
		_transform.position = currentWaypoint.tr.position;
		downRotation = rotationParent.rotation;
		upRotation = Quaternion.AngleAxis(-179.9f, Vector3.forward) * downRotation;
		NextWayPoint();
	}
	
	void LateUpdate()
	{
		if (!runCheckpoint.WasActivated())
		{
			_transform.position = cutsceneParent.position;
		}
	}
	
	// Update is called once per frame
	protected override void _Update ()
	{
		if (!runCheckpoint.WasActivated() || currentWaypoint == null || PlayerManager.GetInstance() == null)
		{
			return;
		}
		
		if (isTurning)
		{
			float progress;
			if (turnTimer.Update ())
			{
				progress = 1;
				isTurning = false;
				up = !up;
			}
			else
			{
				progress = turnTimer.GetProgress();
			}
			// up != isTurning picks the direction. A turn from down (up false, isTurning true)
			// lerps from down to up; on the final step up becomes true and isTurning false, so the
			// condition stays true and the rotation ends on upRotation. The turn from up to down
			// mirrors this.
			rotationParent.rotation = up != isTurning ? Quaternion.Lerp(downRotation, upRotation, Mathfx.Hermite(0, 1, progress)) : Quaternion.Lerp(upRotation, downRotation, Mathfx.Hermite(0, 1, progress));
		}
		
		Vector3 vel = currentWaypoint.tr.position - _transform.position;
		vel.Normalize ();
		float computedSpeed = speed;
		float distToPlayer = Vector3.Distance(_transform.position, PlayerManager.GetInstance().playerRoot.transform.position);

		if (distToPlayer > 12.7f)
		{
			computedSpeed += boostSpeed;
		}
		
		currentVelocity = vel * computedSpeed;
		KinematicMove(_transform.position + (currentVelocity * Time.deltaTime));	
		// Only x is compared, so waypoints must lie at increasing x.
		if (_transform.position.x >= currentWaypoint.tr.position.x)
		{
			NextWayPoint();
		}
	}
	
	void NextWayPoint()
	{
		if (currentWaypoint != null && up != currentWaypoint.up && !isTurning)
		{
			turnTimer.ReStart();
			isTurning = true;
		}
		
		currentWaypointIndex ++;
		if (currentWaypointIndex < wayPoints.Length)
		{
			currentWaypoint = wayPoints[currentWaypointIndex];
		}
		else
		{
			OnUsed();
			currentWaypoint = null;
		}
	}
	
	[Serializable]
	public class WayPoint
	{
		public Transform tr;
		
		public bool up;
	}
}
