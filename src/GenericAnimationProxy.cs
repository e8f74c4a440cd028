/*
 * Sits on an animated object and handles its animation events, acting on arrays of scene objects
 * that are set up in the inspector and addressed by index. OnCustomAnimationEvent rebuilds a
 * serialized CustomAnimationEvent and dispatches it by kind to dialog, activation, camera, child
 * animation, particle, sound, player, level and music actions. Other public methods are simpler
 * event targets that take a plain argument. Child animations are reset to their first frame in
 * Awake and stepped by Cutscene during editor previews. Dialog events pause this object's own
 * animation until OnDialogFinished resumes it.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
[ExecuteInEditMode]
public class GenericAnimationProxy : MonoBehaviour
{
	public ParticleEmitter[] particles;
	public PhysicParticles[] physicParticles;
	public Animation[] childAnimations;
	public Enemy[] enemies;
	public GameObject[] gameObjects;
	public Transform[] transforms;
	public AudioClip[] audioClips;

	public Transform playerFollow;

	public Dialog[] dialogs;
    public Song[] songs;

	public Transform dialogOrigin;
    public LevelEnd levelEnd;

	private AudioSource _audio;
	
	void Awake()
	{
		// Caches the existing AudioSource, if any; GetAudioSource adds one later when this is
		// null.
		_audio = audio;

		// Play, setting time 0, Sample and Stop pose each child at the first frame of its clip
		// without leaving it playing.
		foreach (Animation anim in childAnimations)
		{
			anim.Play(anim.clip.name);
			anim[anim.clip.name].normalizedTime = 0;
			anim.Sample();
			anim.Stop();
		}
	}

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
	
	/// <summary>
	/// Rewinds each child to frame 0 so the preview starts from the rest pose; StopPreview does the
	/// same on the way out.
	/// </summary>
	public void StartPreview()
	{
		foreach (Animation anim in childAnimations)
		{
			anim[anim.clip.name].time = 0;
			anim.Sample();
			anim.Stop();
		}
	}

	public void StopPreview()
	{
		foreach (Animation anim in childAnimations)
		{
			anim[anim.clip.name].time = 0;
			anim.Sample();
			anim.Stop();
		}
	}
	
	/// <summary>
	/// Advances only the child states that an event has started, by the same real-time delta as the
	/// cutscene preview.
	/// </summary>
	public void UpdatePreview(float delta)
	{
		foreach (Animation anim in childAnimations)
		{
			if (anim[anim.clip.name].enabled)
			{
				anim[anim.clip.name].time += delta;
				anim.Sample();
			}
		}
	}
	
	public void OnCustomAnimationEvent(string serialized)
	{
		CustomAnimationEvent evt = CustomAnimationEvent.Unserialize(serialized);

        switch (evt.type)
        {
            case CustomAnimationEvent.Type.PLAY_DIALOG:
                PlayDialog(evt.iParam1);
                break;

            case CustomAnimationEvent.Type.ACTIVATE_GAME_OBJECT:
                SetGoActive(evt.iParam1, evt.bParam1);
                break;

            case CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE:
                // Camera zones are toggled only in play mode, so an editor preview ignores this
                // event.
                if (Application.isPlaying)
                    CameraTraveling.GetInstance().SetZoneEnabled(evt.iParam1, evt.bParam1);
                break;

            case CustomAnimationEvent.Type.PLAY_CHILD_ANIMATION:
                // bParam2 (hold the last frame) takes precedence over bParam1 (loop), and only a
                // one-shot uses sParam2 as the clip queued afterwards.
                if (evt.bParam2)
                    PlayChildAnimation(evt.iParam1, evt.sParam1, null, evt.fParam1, WrapMode.ClampForever);
                else if (evt.bParam1)
                    PlayChildAnimation(evt.iParam1, evt.sParam1, null, evt.fParam1, WrapMode.Loop);
                else
                    PlayChildAnimation(evt.iParam1, evt.sParam1, evt.sParam2, evt.fParam1, WrapMode.Once);
                break;

            case CustomAnimationEvent.Type.PLAY_PARTICLES:
                // An iParam2 of 1 selects continuous emission.
                EmitParticleOnce(evt.iParam1, evt.bParam1, evt.bParam2, evt.iParam2 == 1);
                break;

            case CustomAnimationEvent.Type.PLAY_SOUND:
                // iParam2 picks the clip, and iParam1 picks the object whose position the sound
                // plays at.
                OneShotAudioSource.PlayOneShotAudio(audioClips[evt.iParam2], gameObjects[evt.iParam1].transform.position);
                break;

            case CustomAnimationEvent.Type.PLAYER_LOOK_AT:
                if (evt.bParam1)
                    PlayerManager.GetInstance().LookAt(transforms[evt.iParam1]);
                else
                    PlayerManager.GetInstance().StopLookAt();
                break;

            case CustomAnimationEvent.Type.RUMBLE_CAMERA:
                CameraTraveling.GetInstance().Rumble();
                break;

            case CustomAnimationEvent.Type.LOAD_LEVEL:
                // A LevelEnd in the scene takes precedence and is cached; the level index in
                // iParam1 is used only when none is found.
                if (levelEnd == null) levelEnd = (LevelEnd)FindObjectOfType(typeof(LevelEnd));
                if (levelEnd != null)
                    levelEnd.Go();
                else
                    StaticLoader.GetInstance().LoadLevel((LevelNames)evt.iParam1);
                break;

            case CustomAnimationEvent.Type.CUSTOM_MESSAGE:
                GameObject go = gameObjects[evt.iParam1];
                // With DontRequireReceiver, objects without an OnCustomAnimationMessage handler
                // are skipped silently.
                go.SendMessage("OnCustomAnimationMessage", evt.sParam1, SendMessageOptions.DontRequireReceiver);
                break;

            case CustomAnimationEvent.Type.END_LEVEL:
                if(levelEnd == null) levelEnd = (LevelEnd)FindObjectOfType(typeof(LevelEnd));
                if (levelEnd != null)
                    levelEnd.Go();
                break;

            case CustomAnimationEvent.Type.FADE_CAMERA:
                CameraTraveling.GetInstance().fullScreenFader.SetColor(evt.colorParam);
                // After the color is set from colorParam, bParam1 chooses FadeIn and otherwise
                // FadeOut.
                if (evt.bParam1)
                    StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeIn());
                else
                    StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeOut());
                break;

            case CustomAnimationEvent.Type.PLAY_SONG:

                // Out-of-range or empty song slots are ignored, and PlayMusic also checks the
                // music setting.
                if (evt.iParam1 >= 0 && evt.iParam1 < songs.Length && songs[evt.iParam1] != null)
                {
                    PlayMusic(songs[evt.iParam1]);
                }
                break;

            default: break;
        }
	}
	
	/// <summary>
	/// An out-of-range index, a missing Animation or an unknown clip name is ignored. In play mode
	/// the clip cross-fades and the queued clip cross-fades in over 0.2 s after the others
	/// complete; in the editor both switch instantly. The queued clip always loops at speed 1.
	/// </summary>
	private void PlayChildAnimation(int childAnimationIndex, string animName, string queue, float speed, WrapMode wrapMode)
	{
		if (childAnimationIndex >= 0 && childAnimationIndex < childAnimations.Length)
		{
			Animation anim = childAnimations[childAnimationIndex];
			if (anim != null)
			{
				AnimationState animState = anim[animName];

				if (animState != null)
				{
					animState.wrapMode = wrapMode;
					animState.speed = speed;

					if (Application.isPlaying)
					{
						anim.CrossFade(animName);
					}
					else
					{
						anim.Play(animName);
					}
				}

				if (queue != null)
				{
					animState = anim[queue];
					if (animState != null)
					{
						animState.wrapMode = WrapMode.Loop;
						animState.speed = 1.0f;

						if (Application.isPlaying)
						{
							anim.CrossFadeQueued(queue, 0.2f, QueueMode.CompleteOthers, PlayMode.StopAll);
						}
						else
						{
							anim.PlayQueued(queue, QueueMode.CompleteOthers, PlayMode.StopAll);
						}
					}
				}
			}
		}
	}

	void SetGoActive(int goIndex, bool b)
	{
		if (goIndex < gameObjects.Length)
			gameObjects[goIndex].SetActiveRecursively(b);
	}
	
	/// <summary>
	/// Adds an AudioSource on first use when Awake found none, so the play methods also work on
	/// objects without one.
	/// </summary>
	private AudioSource GetAudioSource()
	{
		if (_audio == null)
			_audio = gameObject.AddComponent<AudioSource>();
		return _audio;
	}

	public void PlayDefaultMusic()
	{
		if (SettingsManager.GetInstance().IsMusicEnabled())
			SoundManager.GetInstance().PlayMusic(SoundManager.GetInstance().defaultMusic);
	}

	public void PlayMusic(Song music)
	{
		if (SettingsManager.GetInstance().IsMusicEnabled())
			SoundManager.GetInstance().PlayMusic(music);
	}
	
	public void PlayAudioClip(AudioClip clip)
	{
		// Every call replaces the clip on the single shared source, so a new sound cuts off the
		// previous one.
		GetAudioSource().loop = false;
		GetAudioSource().clip = clip;
		GetAudioSource().Play();
	}
	
	public void PlayAudioClipLoop(AudioClip clip)
	{
		GetAudioSource().loop = true;
		GetAudioSource().clip = clip;
		GetAudioSource().Play();
	}

	public void StopAudioLoop()
	{
		// Clears only the loop flag, so the current clip finishes its pass instead of stopping at
		// once.
		GetAudioSource().loop = false;
	}
	
	/// <summary>
	/// disable takes precedence over continuous; with neither set, old particles are cleared and
	/// one Emit burst fires. With rec, the same action is also applied to every ParticleEmitter
	/// that GetComponentsInChildren returns for the object, and that set includes the root emitter
	/// itself.
	/// </summary>
	public void EmitParticleOnce(int particleIndex, bool rec, bool disable, bool continuous)
	{
		if (particleIndex < particles.Length)
		{
			if (disable)
			{
				particles[particleIndex].emit = false;
			}
			else if (continuous)
			{
				particles[particleIndex].emit = true;
			}
			else
			{
				particles[particleIndex].ClearParticles();
                particles[particleIndex].Emit();
			}

			if (rec)
			{
                ParticleEmitter[] emitters = particles[particleIndex].gameObject.GetComponentsInChildren<ParticleEmitter>();
                foreach (ParticleEmitter emitter in emitters)
                {
                    if (disable)
                    {
                        emitter.emit = false;
                    }
                    else if (continuous)
                    {
                        emitter.emit = true;
                    }
                    else
                    {
                        emitter.ClearParticles();
                        emitter.Emit();
                    }
                }
			}
		}
	}

    public void EmitPhysicParticleOnce(int particleIndex)
    {
        if (particleIndex < physicParticles.Length)
        {
            physicParticles[particleIndex].Emit();
        }
    }
	
	public void StartParticleEmit(int particleIndex)
	{
		if (particleIndex < particles.Length)
		{
			particles[particleIndex].emit = true;
		}
	}
	
	public void StopParticleEmit(int particleIndex)
	{
		if (particleIndex < particles.Length)
		{
			particles[particleIndex].emit = false;
		}
	}
	
	public void PlayChildAnimation(string str)
	{
		// An argument such as "2_Open" gives child index 2 and clip name Open; if the text before
		// the first underscore is not an integer, nothing plays.
		int sepIndex = str.IndexOf("_");
		int index = 0;
		if (int.TryParse(str.Substring(0, sepIndex), out index))
		{
			if (index < childAnimations.Length)
			{
				Animation anim = childAnimations[index];
				string animName = str.Substring(sepIndex + 1);
				anim.CrossFade(animName);
			}
		}
	}
	
	public void OnDialogFinished()
	{
		Debug.Log("Dialog finished");
		ResumeAnimation();

		PlayerManager.GetInstance().controller.dontAnimate = false;
	}
	
	public void PlayDialog(int dialogIndex)
	{
		// Holds this object's animation while the dialog runs, and the dialog is given
		// dialogOrigin and this object.
		PauseAnimation();
		
		DialogManager.GetInstance().StartDialog(dialogs[dialogIndex], dialogOrigin, gameObject);
	}
	
	public void PauseAnimation()
	{
		// Disabling every state stops this object's animation from advancing, and ResumeAnimation
		// enables them again.
		foreach (AnimationState animState in animation)
		animState.enabled = false;
	}
	
	public void ResumeAnimation()
	{
		foreach (AnimationState animState in animation)
		animState.enabled = true;
	}
	
	public void EnablePlayerFollow()
	{
		// Follows only when a follow target is set and a player manager exists.
		if (playerFollow != null && PlayerManager.GetInstance() != null)
		{
			PlayerManager.GetInstance().Follow(playerFollow);
		}
	}
	
	public void DisablePlayerFollow()
	{
		Debug.Log("Disable Player Follow");
		if (PlayerManager.GetInstance() != null)
		{
			PlayerManager.GetInstance().StopFollow();
		}
	}
}
