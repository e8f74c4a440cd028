/*
 * Opens a target animation in a fixed number of steps, one per accepted hit. Each hit by an
 * enabled weapon starts a step: particles, physic particles and a sound start, and LateUpdate
 * eases the animation's pose over stepTime. Hits are ignored while a step runs or once all steps
 * are done.
 */
using UnityEngine;

public class ProgressiveSwitch : Element {

  public Animation targetAnimation;
  
  public int steps = 3;
  
  public float stepTime = 0.4f;
  
  public ParticleEmitter[] emitters;

  public PhysicParticles[] physicEmitters;

  public AudioClip sound;

  public ParticleEmitter activeParticles; 
  
  private Timer progressTimer = new Timer();
  private int stateProgress;
  private bool animating;
  private float stepProgress;
  
  private bool wasHitOnFrame;
  
  /// <summary>
  /// Sampling the clip at time 0 and then stopping poses the target at its start without letting
  /// the animation run.
  /// </summary>
  void Start() {
    targetAnimation.Play(targetAnimation.clip.name);
    targetAnimation[targetAnimation.clip.name].time = 0;
    targetAnimation.Sample();
    targetAnimation.Stop();
    
    progressTimer.SetInterval(stepTime);
    animating = false;
    stepProgress = 0;

    audio.clip = sound;
  }
  
  public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin) {
    // wasHitOnFrame accepts at most one hit per frame, and LateUpdate clears it. The flag is set
    // even when the weapon is not enabled.
    if(!wasHitOnFrame && !animating && stateProgress < steps) {
      wasHitOnFrame = true;
      // On the hit that starts the final step, particles stop and a sound plays 0.5 s later. A
      // weapon the switch does not take starts no step.
      if(stateProgress >= steps - 1 && IsWeaponEnabled(weapon)) {
        activeParticles.emit = false;
        StartCoroutine(OneShotAudioSource.WaitAndPlayOneShotAudio(0.5f, SceneInfo.GetInstance().youDidItSound, transform.position));
      }
      if(IsWeaponEnabled(weapon)) {
        animating = true;
        progressTimer.ReStart();
        
        foreach(ParticleEmitter emitter in emitters) {
          emitter.Emit();
        }
        
        foreach(PhysicParticles emitter in physicEmitters) {
          emitter.Emit();
        }

        audio.Play();
      }
    }
  }
  
  void LateUpdate() {
    wasHitOnFrame = false;
    if(animating) {
      float percent = 0;
      if(progressTimer.Update()) {
        animating = false;
        stateProgress++;
        // At the end of a step the pose lands exactly on the step boundary: with 3 steps, 1/3, 2/3
        // and then 1.
        percent = (float)stateProgress / (float)steps;
        stepProgress = 0;
        audio.Stop();
      }
      else {
        // Within a step, SmoothStep eases from 0 to one step's share. With 3 steps, stateProgress
        // 1 and the timer halfway, this adds 1/6 and the pose sits at 0.5.
        stepProgress = Mathf.SmoothStep(0, 1.0f/(float)steps, progressTimer.GetProgress());
        percent = (float)stateProgress / (float)steps + stepProgress;
      }
      
      // Play, set normalizedTime, Sample, then Stop applies the computed pose for this frame only,
      // so the animation never advances on its own.
      targetAnimation.Play(targetAnimation.clip.name);
      targetAnimation[targetAnimation.clip.name].normalizedTime = percent;
      targetAnimation.Sample();
      targetAnimation.Stop();
    }
  }

  public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
  }

}
