/*
 * Turns sparks on while the target animation's time, wrapped to the clip length, is under 0.6 or
 * over 4.5 seconds, and turns them off otherwise.
 */
using UnityEngine;

public class ScieEtincelles : Element {
	public ParticleEmitter particles;
	
	public AudioClip sound;
	public Animation targetAnimation;
	public bool playSound;
	
	private void Update(){
		float progress = targetAnimation[targetAnimation.clip.name].time % targetAnimation.clip.length;
		if(progress < 0.6f || progress > 4.5f){
			// Emission and sound change only on a transition, so the one-shot sound plays once per
			// spark window.
			if(!particles.emit){
				particles.emit = true;
				if(playSound){
					audio.clip = sound;
					audio.loop = false;
					audio.Play();
				}
			}
		}else{
			if(particles.emit){
				particles.emit = false;
				if(playSound){
					audio.Stop();
				}
			}
		}
	}
}
