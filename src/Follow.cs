using UnityEngine;

/// <summary>
/// Copies the target's position on the chosen axes after everything has moved; the other axes
/// keep their own value. With no target, GetTarget is asked for one each frame.
/// </summary>
public class Follow : MonoBehaviour
{
	public Transform target;
	public bool followX = true;
	public bool followY = true;
	public bool followZ = true;
	
	/// <summary>
	/// Finds a target when none is set; subclasses say where to look.
	/// </summary>
	protected virtual void GetTarget()
	{
	}
	
	void LateUpdate()
	{
		if (target == null)
		{
			GetTarget();
			if (target == null)
			{
				return;
			}
		}
		
		Vector3 position = transform.position;
		Vector3 targetPosition = target.position;
		if (followX)
		{
			position.x = targetPosition.x;
		}
		if (followY)
		{
			position.y = targetPosition.y;
		}
		if (followZ)
		{
			position.z = targetPosition.z;
		}
		transform.position = position;
	}
}
