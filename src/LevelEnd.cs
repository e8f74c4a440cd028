/*
 * Runs the end-of-level sequence and then loads the next level. A player entering the trigger
 * (when endOnTrigger or directEnd is set), a call to Go, or a DestructibleDestroyed message starts
 * the EndLevel coroutine. It freezes the level timer, clamps the collected and killed counts,
 * saves the high score and adjusts sound. Unless directEnd is set, it unrolls the scroll and
 * counts up each score with a stamp, then waits for any key and rolls the scroll back. With
 * directEnd it only walks the player to endPosition. Both paths end in StaticLoader.LoadNextLevel.
 */
using UnityEngine;
using System.Collections;

public class LevelEnd : Element {

  /// <summary>
  /// The three stamps judge the collected count, the kill count and the level time. EndLevel waits
  /// for each stamp's animation before it goes on.
  /// </summary>
  public LevelEndStamp seyStamp;
  public LevelEndStamp warriorStamp;
  public LevelEndStamp timeStamp;
  /// <summary>
  /// Played in a loop on this object's AudioSource during each count-up.
  /// </summary>
  public AudioClip countSound;
  public AudioClip endCountSound;

  public GameObject scroll;
  public bool endOnTrigger;
  public bool directEnd;
  
  /// <summary>
  /// Target that the player follows at the start of the tally, or in the directEnd path.
  /// </summary>
  public Transform endPosition;
  /// <summary>
  /// Target that the player follows while the scroll rolls back up.
  /// </summary>
  public Transform goingAwayPosition;
  public Transform cameraTarget;

  // The parent of all the score text
  public GameObject textParent;

  // Score texts fields
  public TextMesh levelNameText;
  public TextMesh coinCountText;

  public Fader seyIconFader;
  public Pulse seyIconPulse;
  public Fader[] seyGroupFaders;
  public Pulse seyGroupPulse;
  public TextMesh seyCountText;
  public TextMesh totalSeyCountText;
  public Fader killIconFader;
  public Pulse killIconPulse;
  public Fader[] killGroupFaders;
  public Pulse killGroupPulse;
  public TextMesh killCountText;
  public TextMesh totalKillCountText;
  public Fader timeTitleFader;
  public Pulse timeTitlePulse;
  public Fader timeIconFader;
  public Pulse timeIconPulse;
  public Fader timeTextFader;
  public Pulse timeTextPulse;
  public TextMesh timeText;
  public Fader ubTimeIconFader;
  public Pulse ubTimeIconPulse;
  public Fader ubTimeTextFader;
  public Pulse ubTimeTextPulse;
  public TextMesh ubTimeText;
  public Fader anyKeyFader;
  public Color completeColor;
  public Color incompleteColor;

  /// <summary>
  /// When false, EndLevel does not disable, move or turn the player in the tally path. The
  /// directEnd path moves the player either way.
  /// </summary>
  public bool controlPlayer = true;

  /// <summary>
  /// Hides the scroll and the score texts until EndLevel reveals them.
  /// </summary>
  void Start() {
    if(scroll != null) {
      scroll.SetActiveRecursively(false);
    }
    if(textParent != null) {
      textParent.SetActiveRecursively(false);
    }
  }

  void OnDrawGizmos() {
    Gizmos.DrawIcon(transform.position, "switch.png");
  }

  /// <summary>
  /// Destroying this object's own collider keeps the trigger from firing again, so EndLevel starts
  /// only once from here.
  /// </summary>
  void OnTriggerEnter(Collider other) {
    if(endOnTrigger || directEnd) {
      if(other.gameObject.layer == LayerMask.NameToLayer("Player")) {
        Destroy(collider);
        Go();
      }
    }
  }

  /// <summary>
  /// Each call starts a new EndLevel coroutine by name.
  /// </summary>
  public void Go() {
    StartCoroutine("EndLevel");
  }

  void DestructibleDestroyed() {
    Debug.Log("Destructible destroyed");
    StartCoroutine("EndLevel");
  }

  /// <summary>
  /// Starts every fade in the group together and does not wait for them to finish.
  /// </summary>
  void FadeGroupIn(Fader[] faders) {
    foreach(Fader f in faders) {
      StartCoroutine(f.FadeIn());
    }
  }

  void HideFadeGroup(Fader[] faders) {
    foreach(Fader f in faders) {
      f.FadeOutImmediate();
    }
  }

	/// <summary>
	/// Stopping the level-time update first freezes infos.levelTime, so the saved, counted and
	/// compared time all match.
	/// </summary>
	IEnumerator EndLevel() {
    SceneInfo.updateLevelTime = false;
    
    // Scales every short pause in the sequence: timeFactor * 0.2 gives about 0.067 seconds.
    float timeFactor = 0.33333f;
    
    SceneInfo infos = SceneInfo.GetInstance();
    Levels.LevelDescription levelDesc = StaticLoader.GetInstance().GetLevelDescription();
    // Caps the counts at the level totals: a killCount of 12 with enemyCount 10 becomes 10. Later
    // lines display, save and compare these capped values.
    infos.killCount = Mathf.Min(infos.killCount, levelDesc.enemyCount);
    infos.seyCount = Mathf.Min(infos.seyCount, levelDesc.seyCount);

    StaticLoader.GetInstance().SetHighScore(
      Mathf.Min(infos.seyCount, levelDesc.seyCount),
      Mathf.Min(infos.killCount, levelDesc.enemyCount),
      infos.levelTime);
            
    OneShotAudioSource.PlayOneShotAudio(
      SceneInfo.GetInstance().levelEndSound,
      Vector3.zero);
    
    SoundManager.GetInstance().SetMusicPercent(0.5f, false);

    // This achievement needs both the given level and a run in which the player never died.
    if (StaticLoader.GetInstance().currentLevel == LevelNames.WLD1_LVL3
        && !PlayerManager.GetInstance().playerDiedDuringLevel) {
      SocialManager.Instance.OnAchievementComplete(Achievements.MASTER_OF_UNDERWATER);
    }

    if(!directEnd) {
      // Texts initialization
      levelNameText.text = Localization.GetString((int) StaticLoader.GetInstance().currentLevel * 1000 + 10000).ToUpper();
      
      // Every counter starts hidden and at zero, with its total already filled in, so the reveal
      // below shows only the count-up.
      HideFadeGroup(seyGroupFaders);
      seyIconFader.FadeOutImmediate();
      seyCountText.text = StringUtils.FormatNumber(0);
      totalSeyCountText.text = StringUtils.FormatNumber(levelDesc.seyCount);

      HideFadeGroup(killGroupFaders);
      killIconFader.FadeOutImmediate();
      killCountText.text = StringUtils.FormatNumber(0);
      totalKillCountText.text = StringUtils.FormatNumber(levelDesc.enemyCount);

      timeTitleFader.FadeOutImmediate();
      timeIconFader.FadeOutImmediate();
      timeTextFader.FadeOutImmediate();
      ubTimeIconFader.FadeOutImmediate();
      ubTimeTextFader.FadeOutImmediate();
      
      timeText.text = StringUtils.FormatTime(0f);
      ubTimeText.text = StringUtils.FormatTime(levelDesc.UBTime);
      
      anyKeyFader.FadeOutImmediate();

      CameraTraveling.GetInstance().targetTransform = cameraTarget;
      
      // The same HUD object is faded back in when the scroll closes. The code assumes one exists
      // in the scene.
      HUDShowCollectibleCount hud = (HUDShowCollectibleCount)FindObjectOfType(typeof(HUDShowCollectibleCount));
      hud.FadeHUDOut();

      PlayerManager pm = PlayerManager.GetInstance();
      if(controlPlayer) {
        pm.DisableControls();
        pm.Follow(endPosition);
        pm.LookAt(scroll.transform);
      }
      
      // After this short delay the scroll and texts are activated, and the sequence waits one full
      // scroll clip length before counting.
      yield return new WaitForSeconds(0.2f);
      
      textParent.SetActiveRecursively(true);
      scroll.SetActiveRecursively(true);
      scroll.animation.Play();
      yield return new WaitForSeconds(scroll.animation.clip.length);
      
      // One timer with an interval of 1 is restarted for each of the three count-ups, so they all
      // last the same.
      Timer timer = new Timer();
      timer.SetInterval(1);

      // Text sequence

      // Number of sey collected    
      StartCoroutine(seyIconFader.FadeIn());
      seyIconPulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      FadeGroupIn(seyGroupFaders);
      seyGroupPulse.PulseNow();

      int iTarget = infos.seyCount;
      audio.clip = countSound;
      audio.loop = true;
      audio.Play();

      timer.ReStart();
      while(!timer.Update()) {
        // The eased progress is lerped from 0 to the target and truncated. With a target of 7 and
        // an eased value of 0.5, this shows 3.
        seyCountText.text = StringUtils.FormatNumber((int)Mathf.Lerp(0, iTarget, Mathfx.Hermite(0, 1, timer.GetProgress())));
        yield return 0; 
      }
      
      audio.Stop();
      // Truncation can leave the loop one short, so the exact target is written after it.
      seyCountText.text = StringUtils.FormatNumber(iTarget);
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      // A full count earns the stamp and an achievement. Otherwise the fail mark plays. Both
      // yields wait for the stamp to finish before the kill row starts.
      if(infos.seyCount >= levelDesc.seyCount) {
        yield return StartCoroutine(seyStamp.StampOn());
        SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_DRUNKEN_MASTER);
      }
      else {
        yield return StartCoroutine(seyStamp.StampOff());
      }
      
      // Number of killed enemies
      StartCoroutine(killIconFader.FadeIn());
      killIconPulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      FadeGroupIn(killGroupFaders);
      killGroupPulse.PulseNow();

      // Same count-up as the collected row, this time from 0 to the capped kill count.
      iTarget = infos.killCount;
      audio.clip = countSound;
      audio.loop = true;
      audio.Play();

      timer.ReStart();
      while(!timer.Update()) {
        killCountText.text = StringUtils.FormatNumber((int)Mathf.Lerp(0, iTarget, Mathfx.Hermite(0, 1, timer.GetProgress())));
        yield return 0; 
      }
      
      audio.Stop();
      killCountText.text = StringUtils.FormatNumber(iTarget);

      yield return new WaitForSeconds(timeFactor*0.2f);
      
      if(infos.killCount >= levelDesc.enemyCount) {
        yield return StartCoroutine(warriorStamp.StampOn());
        SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_WARRIOR);
      }
      else {
        yield return StartCoroutine(warriorStamp.StampOff());
      }

      // Time
      StartCoroutine(timeTitleFader.FadeIn());
      timeTitlePulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
    
      StartCoroutine(timeIconFader.FadeIn());
      timeIconPulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);

      StartCoroutine(timeTextFader.FadeIn());
      timeTextPulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      // The time row counts a float instead of an int, so nothing is truncated during the ease.
      float fTarget = infos.levelTime;
      audio.clip = countSound;
      audio.loop = true;
      audio.Play();

      timer.ReStart();
      while(!timer.Update()) {  
        timeText.text = StringUtils.FormatTime(Mathf.Lerp(0, fTarget, Mathfx.Hermite(0, 1, timer.GetProgress())));
        yield return 0; 
      }
      
      timeText.text = StringUtils.FormatTime(fTarget);
      audio.Stop();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      StartCoroutine(ubTimeIconFader.FadeIn());
      ubTimeIconPulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      StartCoroutine(ubTimeTextFader.FadeIn());
      ubTimeTextPulse.PulseNow();
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      // This value is shown at once, with no count-up.
      fTarget = levelDesc.UBTime;
      ubTimeText.text = StringUtils.FormatTime(fTarget);
      
      yield return new WaitForSeconds(timeFactor*0.2f);
      
      
      // The time stamp is awarded only when StringUtils.IsTimeLessThan reports the level time
      // under the level's UBTime.
      if(StringUtils.IsTimeLessThan(infos.levelTime, levelDesc.UBTime)) {
        yield return StartCoroutine(timeStamp.StampOn());
        SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_MASTER_OF_TIME);
      }
      else {
        yield return StartCoroutine(timeStamp.StampOff());
      }
      
      yield return new WaitForSeconds(timeFactor*0.2f);
  
      // Sets loop on the prompt's fader before it fades in. The loop then waits until
      // CharacterControls reports any key.
      anyKeyFader.loop = true;
      StartCoroutine(anyKeyFader.FadeIn());
      
      CharacterControls controls = CharacterControls.GetInstance();
      while(!controls.anyKey) {
        yield return 0; 
      }      
      
      // Hide screen
      scroll.animation.Play();
      scroll.animation[scroll.animation.clip.name].speed = -1;
      scroll.animation[scroll.animation.clip.name].normalizedTime = 1;
      
      // Player controls are not re-enabled here. The player only stops looking at the scroll and
      // follows goingAwayPosition until the next level loads.
      if(controlPlayer) {
        pm.StopLookAt();
        pm.Follow(goingAwayPosition);
      }
      
      hud.FadeHUDIn();
    
      // Waits one clip length for the reverse animation to finish, then hides the score texts.
      yield return new WaitForSeconds(scroll.animation.clip.length);
      textParent.SetActiveRecursively(false);
    }
    else {
      // directEnd skips the scroll entirely: the player walks to endPosition for 1.5 seconds
      // before the level changes.
      PlayerManager pm = PlayerManager.GetInstance();
      pm.DisableControls();
      pm.Follow(endPosition);
      yield return new WaitForSeconds(1.5f);
  
    }
    StaticLoader.GetInstance().LoadNextLevel();
  }

  /// <summary>
  /// Empty overrides: controller contact and collisions do nothing for this element, and a hit only
  /// logs.
  /// </summary>
  public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
  }

  public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin) {
    Debug.Log("Switch hit :  " + gameObject.name);
  }

  protected override void OnCollisionEnter(Collision collision) {
  }
}
