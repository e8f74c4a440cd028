/*
 * Each frame sets the conveyor and wheel animation speeds from the Platform's conveyorSpeed: with
 * conveyorSpeed 2 and the default ratios, the belt plays at 1.0 and the wheels at 0.4.
 */
using UnityEngine;

[RequireComponent(typeof(Platform))]
public class ConveyorBelt : MonoBehaviour
{
	public Animation conveyorAnimation;
	public Animation wheelsAnimation;
	
	public float wheelsAnimationRatio = 0.4f;
	public float conveyorSpeedRatio = 0.5f;
	
	void Update()
	{
		AnimationState state = conveyorAnimation[conveyorAnimation.clip.name];
		state.speed = GetComponent<Platform>().conveyorSpeed * conveyorSpeedRatio;
		
		state = wheelsAnimation[wheelsAnimation.clip.name];
		state.speed = GetComponent<Platform>().conveyorSpeed * conveyorSpeedRatio * wheelsAnimationRatio;
	}
}
