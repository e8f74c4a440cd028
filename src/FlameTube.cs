/*
 * Cycles a flame on and off. A timer runs over offTime + fireTime, and startDelay offsets its
 * phase so several tubes can be staggered.
 */
using UnityEngine;

public class FlameTube : Platform {
	public ParticleEmitter particles;
	public GameObject dz;
	public float offTime = 1;
	public float fireTime = 1;
	private float propagationTime = 0.1f;
	private float currentTime;
	public float startDelay;
	private bool firing;
	
	protected override void _Start(){
		Off();
		currentTime = startDelay;
	}
	
	protected override void _Update(){
		currentTime += Time.deltaTime;
		
		// With offTime 1 and fireTime 1, the particles start after 1 second, dz switches on after
		// 1.1 seconds, and everything goes off at 2 seconds, when the timer wraps back to 0.
		if(currentTime >= offTime + fireTime){
			currentTime -= offTime + fireTime;
			Off();
		}
		
		if(currentTime > offTime && !firing){
			Fire();
		}
		
		// dz comes on 0.1 seconds after the flame starts, so it lags behind the particles.
		if(firing && currentTime > (offTime + propagationTime) && !dz.active){
			dz.SetActiveRecursively(true);
		}
	}
	
	private void Fire(){
		firing = true;
		particles.emit = true;
	}
	
	private void Off(){
		firing = false;
		particles.emit = false;
		dz.SetActiveRecursively(false);
	}
}
