/*
 * Plays a stamp animation for one score row on the end-of-level scroll. StampOn shows the plane,
 * its text and a check mark, with sounds, particles, a camera rumble and an optional player
 * animation. StampOff shows the fail mark instead. Callers yield on the returned coroutine, so the
 * row sequence waits for it to finish.
 */
using UnityEngine;
using System.Collections;

public class LevelEndStamp : MonoBehaviour {

  public Fader planeFader;
  public ScaleTo planeScale;
  public Fader textFader;
  public ParticleEmitter particles;
  public AudioClip stampSound;

  public Fader checkFader;
  public ScaleTo checkScaleTo;
  public AudioClip checkSound;
  public AudioClip goroVoice;

  public Fader failFade;
  public ScaleTo failScale;
  public AudioClip failSound;

  public bool animateCharacter = true;
  public string playerAnim = "idle4_new";

  /// <summary>
  /// All four marks start hidden, so only the one chosen by StampOn or StampOff becomes visible.
  /// </summary>
  void Start() {
    planeFader.FadeOutImmediate();
    textFader.FadeOutImmediate();
    checkFader.FadeOutImmediate();
    failFade.FadeOutImmediate();
  }

  void Update() {
  }

  public IEnumerator StampOn() {
    // The plane is set to 1.2 times unit scale before its ScaleTo starts, and the text fades in
    // alongside.
    planeScale.transform.localScale = Vector3.one * 1.2f;
    planeScale.Go();
    StartCoroutine(textFader.FadeIn());
    
    OneShotAudioSource.PlayOneShotAudio(stampSound, transform.position);
    
    // Particles, rumble and the character animation start only after the plane has fully faded in.
    yield return StartCoroutine(planeFader.FadeIn());
    
    particles.Emit();
    
    CameraTraveling.GetInstance().Rumble(0.1f, 0.2f);

    AnimationState astate = PlayerManager.GetInstance().controller._animation[playerAnim];
    
    // Speed is forced to 1, so DisableAnimationFor covers exactly the clip length. A missing clip
    // name skips the player animation.
    if(animateCharacter && astate != null) {
      astate.speed = 1;
      if(astate != null) {
        PlayerManager.GetInstance().controller._animation.Play(playerAnim);
        
        PlayerManager.GetInstance().DisableAnimationFor(astate.length * astate.speed);
      }
    }
    
    yield return new WaitForSeconds(0.2f);

    checkScaleTo.transform.localScale = Vector3.one * 1.2f;
    checkScaleTo.Go();
    OneShotAudioSource.PlayOneShotAudio(checkSound, transform.position);
    
    StartCoroutine(checkFader.FadeIn());
    OneShotAudioSource.PlayOneShotAudio(goroVoice, transform.position);
    // The check mark and voice get two seconds on screen before the caller goes on.
    yield return new WaitForSeconds(2);
  }

  public IEnumerator StampOff() {
    failScale.transform.localScale = Vector3.one * 1.2f;
    failScale.Go();
    StartCoroutine(failFade.FadeIn());
    
    OneShotAudioSource.PlayOneShotAudio(failSound, transform.position);
    
    yield return StartCoroutine(failFade.FadeIn());
    
    // Holds the fail mark for half a second after its fade before control returns.
    yield return new WaitForSeconds(0.5f);
  }
}
