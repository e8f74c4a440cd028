/*
 * A hit from an enabled weapon runs one gate cycle: the open animation with a camera rumble, a 0.3
 * second pause, the close animation, and then a final rumble and a burst from closeEmitters. While
 * a cycle runs, activeParticles are off and further hits are ignored.
 */
using UnityEngine;
using System.Collections;

public class GateSwitch : Element {
	public Animation targetAnimation;
	public AnimationClip openAnimation;
	public AnimationClip closeAnimation;
	
	public ParticleEmitter[] emitters;
	public PhysicParticles[] physicEmitters;
	
	public AudioClip openingSound;
	public AudioClip closingSound;
	
	public ParticleEmitter activeParticles;
	public ParticleEmitter[] closeEmitters;
	
	private bool animating;
	private Timer progressTimer = new Timer();
	private bool wasHitOnFrame = false;
	
	private float pauseLength = 0.3f;
	
	// Use this for initialization
	void Start () {
		// Plays the clip, samples it at time 0 and stops, leaving the gate posed at the first
		// frame of the opening clip.
		targetAnimation.Play(openAnimation.name);
		targetAnimation[openAnimation.name].time = 0;
		targetAnimation.Sample();
		targetAnimation.Stop();
		progressTimer.SetInterval(openAnimation.length);
		animating = false;
	}
	
	IEnumerator _Go() {
		CameraTraveling.GetInstance().Rumble(0.15f, openAnimation.length);
		
		activeParticles.emit = false;
		
		targetAnimation.Play(openAnimation.name);
		progressTimer.SetInterval(openAnimation.length);
		
		// The single timer is reused for each step, with its interval reset before every wait.
		yield return StartCoroutine(progressTimer.WaitForEnd());
		
		progressTimer.SetInterval(pauseLength);
		
		yield return StartCoroutine(progressTimer.WaitForEnd());
		
		targetAnimation.Play(closeAnimation.name);
		CameraTraveling.GetInstance().Rumble(0.09f, closeAnimation.length);
		progressTimer.SetInterval(closeAnimation.length);
		yield return StartCoroutine(progressTimer.WaitForEnd());
		
		CameraTraveling.GetInstance().Rumble(0.3f, 0.15f);
		animating = false;
		
		// emit!
		foreach (ParticleEmitter emitter in closeEmitters) {
			emitter.Emit();
		}
		
		activeParticles.emit = true;
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin) {
		if (IsWeaponEnabled(weapon) && !wasHitOnFrame && !animating) {
			wasHitOnFrame = true;
			animating = true;
			
			StartCoroutine("_Go");
		}
	}
	void LateUpdate() {
		// Cleared after each frame so only one hit per frame can start a cycle.
		wasHitOnFrame = false;
	}
}
