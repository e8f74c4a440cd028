/*
 * A platform that starts rumbling when the player lands on it from above or an enabled weapon hits
 * it. Its children then shake in place with growing amplitude until fallTimer fires. At that point
 * the collider is removed, the pieces are blown apart, the element is marked used and the object
 * is destroyed.
 */
using UnityEngine;

public class CrumblyPlatform : Platform
{
	Transform[] parts;
	Vector3[] partsPosition;
	
	bool rumbling;
	public float fallTime = 0.3f;
	Timer fallTimer = new Timer();
	
	protected override void _Start()
	{
		parts = new Transform[transform.childCount];
		partsPosition = new Vector3[transform.childCount];
		
		for (int i=0; i<transform.childCount; ++i)
		{
			parts[i] = transform.GetChild(i);
			partsPosition[i] = parts[i].position;
		}
		
		fallTimer.SetInterval(fallTime);
	}
	
	protected override void _Update()
	{
		if (rumbling)
		{
			if (fallTimer.Update())
			{
				Destroy(collider);
				
				FXUtils.BlowRecursively(transform, 50, transform.position, 20, 0.15f, "FallingEnnemy", false, true);
				
				OnUsed();
				
				Destroy(gameObject);
			}
			else
			{
				for (int i=0; i<parts.Length; ++i)
				{
					// Offsets are added to the positions recorded in _Start, so the shake never
					// drifts; the amplitude grows from 0 to 0.1 with timer progress.
					parts[i].position = partsPosition[i] + FXUtils.GetRumbleDelta(Mathf.Lerp(0,0.1f,fallTimer.GetProgress()));
				}
			}
		}
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
		if (rumbling == false && normal.y > 0.85f)
		{
			rumbling = true;
		}
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		if (IsWeaponEnabled(weapon))
		{
			rumbling = true;
		}
	}
}
