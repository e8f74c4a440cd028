/*
 * Runs a scripted animation as a cutscene, started either when the player enters the trigger or
 * when the player presses a key inside it, and only while the scene's seyCount lies within
 * seyRange. StartCutscene lowers the music, rewinds and plays the clip, and then acts on the
 * player. With partial control the player manager follows playerTransform. With full control this
 * component places the player root there itself in each LateUpdate, optionally blending from the
 * player's original pose over fullPlayerControlFadeTime. LateUpdate ends the cutscene once the
 * clip's normalized time reaches 1. Outside play mode, Update advances a preview by real time,
 * together with the GenericAnimationProxy's child animations.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Cutscene : Element
{
	public PlayerAnimationProxy playerAnimationProxy;
	public GenericAnimationProxy genericAnimationProxy;
    public GameObject placeholderPlayer;
    public GameObject placeholderCamera;
	
	public Animation anim;
	public AnimationClip animationClip;
	public Transform playerTransform;
	public Transform cameraTransform;
	/// <summary>
	/// True from StartCutscene until StopCutscene; it gates the LateUpdate work and makes the
	/// trigger handlers ignore the player while the cutscene runs.
	/// </summary>
	private bool started;
	private bool playerInRange;

	public bool playerControl;
	public bool fullPlayerControl;
    public bool fullPlayerControlFade;
    private Timer fullPlayerControlFadeTimer = new Timer();
    public float fullPlayerControlFadeTime = 0.7f;
	/// <summary>
	/// Player pose captured when full control begins; it is the start point of the blend while the
	/// fade timer runs.
	/// </summary>
	private Vector3 originalPlayerPosition;
	private Quaternion originalPlayerRotation;
    public bool startOnTrigger = true;
	public bool startOnPlayerAction;
	private bool subdueMusic = true;
    public bool playOnce = true;
    public bool restorePlayerControlOnEnd = true;
    public bool restoreHUDOnEnd = false;
	private PlayerManager _playerManager;
    /// <summary>
    /// Inclusive range of SceneInfo seyCount values in which the triggers react; the default
    /// accepts any count from 0 upward.
    /// </summary>
    public Vector2 seyRange = new Vector2(0, float.PositiveInfinity);
	
	void LateUpdate()
	{
        if (started)
        {
            if (playerControl && fullPlayerControl)
            {
                Transform playerRoot = _playerManager.playerRoot.transform;

                // Without a fade, or once it has finished, the player root is snapped to
                // playerTransform every frame so it tracks the animated transform.
                if (!fullPlayerControlFade || fullPlayerControlFadeTimer.IsFinished())
                {
                    playerRoot.position = playerTransform.position;
                    playerRoot.rotation = playerTransform.rotation;
                }
                else
                {
                    // When the timer's Update returns true the pose is snapped to the target;
                    // otherwise it is blended by the timer's progress, so a progress of 0.5 puts
                    // the player halfway between the stored pose and playerTransform.
                    if (fullPlayerControlFadeTimer.Update())
                    {
                        playerRoot.position = playerTransform.position;
                        playerRoot.rotation = playerTransform.rotation;
                    }
                    else
                    {
                        playerRoot.position = Vector3.Lerp(originalPlayerPosition, playerTransform.position, fullPlayerControlFadeTimer.GetProgress());
                        playerRoot.rotation = Quaternion.Lerp(originalPlayerRotation, playerTransform.rotation, fullPlayerControlFadeTimer.GetProgress());
                    }
                }
            }

            // The clip is set to ClampForever in StartCutscene, so its normalized time does not
            // wrap back to 0 and this check serves as the end-of-cutscene signal.
            if (anim[animationClip.name].normalizedTime >= 1)
            {
                StopCutscene();
            }
        }
    }
	
    void Start()
	{
		started = false;
		_playerManager = null;
	}
	
	public bool IsStarted()
	{
		return started;
	}
	
	/// <summary>
	/// Only Player-layer colliders count, and only before the cutscene has started. For
	/// startOnPlayerAction, the talk prompt is shown and the manager is cached so Update can read
	/// its controls.
	/// </summary>
	void OnTriggerEnter(Collider trigger)
	{
        int sey = SceneInfo.GetInstance().seyCount;

        if (sey < seyRange.x || sey > seyRange.y)
            return;

		if (!started && trigger.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			playerInRange = true;

			if (startOnTrigger)
			{
				Debug.Log("Beginning cutscene...");

				// Clearing the flag keeps a later entry into the trigger from starting the
				// cutscene again.
				startOnTrigger = false;
				StartCutscene();
			}
			else if (startOnPlayerAction)
			{
				_playerManager = PlayerManager.GetInstance();
				DialogManager.GetInstance().ShowCanTalk(transform, true);
				PlayerManager.GetInstance().canActivateSomething = true;
			}
		}
	}
	/// <summary>
	/// Hides the talk prompt and clears playerInRange, so leaving the trigger stops Update from
	/// starting the cutscene on a key press.
	/// </summary>
	void OnTriggerExit(Collider trigger)
	{
        int sey = SceneInfo.GetInstance().seyCount;

        if (sey < seyRange.x || sey > seyRange.y)
            return;

		if (!started && trigger.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			if (startOnPlayerAction)
			{
				DialogManager.GetInstance().ShowCanTalk(transform, false);
				PlayerManager.GetInstance().canActivateSomething = false;
			}

			playerInRange = false;
		}
	}
	
	public void StartCutscene()
	{
		started = true;

		// Music drops to half while the cutscene runs, and StopCutscene sets it back to full.
		if (subdueMusic)
			SoundManager.GetInstance().SetMusicPercent(0.5f, false);

        // Lets PLAYER_FULL_CONTROL events handled by the proxy call SetFullControl on this
        // cutscene.
        if (playerAnimationProxy != null)
            playerAnimationProxy.currentCutscene = this;

		anim.Rewind();
		
		_playerManager = PlayerManager.GetInstance();

		// Partial control makes the manager follow playerTransform; in both modes the
		// fullPlayerControl flag is passed to DisableControls.
		if (playerControl)
		{
			if (!fullPlayerControl)
				_playerManager.Follow(playerTransform);

			_playerManager.DisableControls(fullPlayerControl);
		}

		// The camera events go to a PlayerAnimationProxy on anim's GameObject, when it has one.
		PlayerAnimationProxy proxy = anim.GetComponent<PlayerAnimationProxy>();
		if (proxy != null)
			proxy.cameraTransform = cameraTransform;

		// With playOnce the trigger collider is destroyed, so OnTriggerEnter cannot fire again.
		if (collider != null && playOnce)
			Destroy(collider);

		// ClampForever holds the last frame so that LateUpdate can detect the end, and Sample
		// applies the first frame at once so playerTransform is already posed when the player is
		// moved below.
		animationClip.wrapMode = WrapMode.ClampForever;
		anim.Play(animationClip.name, PlayMode.StopAll);

		anim.Sample();

		if (playerControl && fullPlayerControl)
		{
			// Under full control the manager stops following, and LateUpdate moves the player root
			// instead.
			_playerManager.Follow(null);
			if (fullPlayerControlFade)
			{
				// ReStart followed by one Update starts the blend, and the player's current pose
				// is recorded as its start.
				fullPlayerControlFadeTimer.SetInterval(fullPlayerControlFadeTime);
				fullPlayerControlFadeTimer.ReStart();
				fullPlayerControlFadeTimer.Update();
				originalPlayerPosition = _playerManager.playerRoot.transform.position;
				originalPlayerRotation = _playerManager.playerRoot.transform.rotation;
			}
			else
			{
				Transform playerRoot = _playerManager.playerRoot.transform;
				playerRoot.position = playerTransform.position;
				playerRoot.rotation = playerTransform.rotation;
			}
		}
	}
	
	void StopCutscene()
	{
		started = false;
        if (restoreHUDOnEnd)
            DialogManager.GetInstance().hud.FadeHUDIn();
       
        if (subdueMusic)
			SoundManager.GetInstance().SetMusicPercent(1.0f, false);

		anim.Rewind();
		anim.Stop();

        // Control is handed back only when restorePlayerControlOnEnd is set; StopFollow is needed
        // only in partial mode, because full control clears the follow target.
        if (restorePlayerControlOnEnd)
        {
            PlayerManager.GetInstance().controller.dontAnimate = false;
            if (playerControl)
            {
                if (!fullPlayerControl)
                    _playerManager.StopFollow();
                _playerManager.EnableControls();
            }
        }
	}
	
	/// <summary>
	/// Resets the clip to time 0 and records the real time, so Update can advance previewTime by
	/// wall-clock deltas.
	/// </summary>
	public void StartPreview()
	{
		previewing = true;
		previewPause = false;
		previewTime = 0;
		
		AnimationState animState = anim[animationClip.name];
		animState.enabled = true;
		animState.time = 0;
		anim.Play();
		anim.Sample();
		lastPreviewRealtime = Time.realtimeSinceStartup;
		
		if (genericAnimationProxy != null)
			genericAnimationProxy.StartPreview();
	}

	/// <summary>
	/// Switches mid-cutscene between following playerTransform and direct placement. Going partial
	/// stops following, turns controls on and then off, and follows playerTransform again. Going
	/// full clears the follow target and restarts the fade from the player's current pose.
	/// </summary>
	public void SetFullControl(bool full)
	{
		fullPlayerControl = full;
		if (playerControl)
		{
			if (!fullPlayerControl)
			{
				_playerManager.StopFollow();
				_playerManager.EnableControls();
				_playerManager.DisableControls();
				_playerManager.Follow(playerTransform);
			}
			else
			{
				_playerManager.Follow(null);
                fullPlayerControlFadeTimer.ReStart();
			}
			_playerManager.DisableControls(fullPlayerControl);
		}
		
		if (playerControl && fullPlayerControl)
		{
			if (fullPlayerControlFade)
			{
				fullPlayerControlFadeTimer.SetInterval(fullPlayerControlFadeTime);
				fullPlayerControlFadeTimer.ReStart();
				fullPlayerControlFadeTimer.Update();
				originalPlayerPosition = _playerManager.playerRoot.transform.position;
				originalPlayerRotation = _playerManager.playerRoot.transform.rotation;
			}
			else
			{
				Transform playerRoot = _playerManager.playerRoot.transform;
				playerRoot.position = playerTransform.position;
				playerRoot.rotation = playerTransform.rotation;
			}
		}
	}
	
	public void StopPreview()
	{
		previewing = false;
		anim.Stop();
		
		if (genericAnimationProxy != null)
			genericAnimationProxy.StopPreview();
	}
	
	public bool IsPreviewing()
	{
		return previewing;
	}
	
	public bool IsPaused()
	{
		return previewPause;
	}
	
	public void PausePreview()
	{
		previewPause = true;
	}
	
	public void UnPausePreview()
	{
		previewPause = false;
	}
	
	/// <summary>
	/// Reports the preview time and the clip length in seconds, not as normalized values.
	/// </summary>
	public void GetProgress(ref float current, ref float total)
	{
		current = previewTime;
		total = anim[animationClip.name].length;
	}
	
	private bool previewing;
	private bool previewPause;
	private float previewTime;
	private float lastPreviewRealtime;
	
	void Update()
	{
		if (Application.isPlaying)
		{

			// playerInRange is set only by OnTriggerEnter, which in the startOnPlayerAction case
			// also caches _playerManager before its controls are read here.
			if (!started && startOnPlayerAction && playerInRange && _playerManager.controls.anyKey)
			{
				StartCutscene();
			}

		}
		else
		{
			if (previewing)
			{
				// Preview time comes from the real-time clock, so it keeps advancing while the
				// game is not playing.
				float now = Time.realtimeSinceStartup;
				
				if (!previewPause)
				{
					float delta = now - lastPreviewRealtime;
					
					AnimationState animState = anim[animationClip.name];
					animState.enabled = true;
					previewTime += delta;
					// A 4 s clip, for example, stops the preview on the first update after 4 s of
					// unpaused real time.
					if (previewTime > animState.length)
					{
						StopPreview();
					}
					else
					{
						animState.time = previewTime;
						anim.Play();
						anim.Sample();
					}

					if (genericAnimationProxy != null)
						genericAnimationProxy.UpdatePreview(delta);
				}
				
				// Refreshed even while paused, so resuming does not jump the preview forward by
				// the time spent paused.
				lastPreviewRealtime = now;
			}
		}
	}
}
