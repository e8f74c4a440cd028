/*
 * Coordinates music, sound effect channels and a voice-over queue for the scene, reachable through
 * a cached static lookup. Music volume is the product of a set volume, a percentage and a fixed
 * 0.45 factor, faded through musicFader. Effects play on indexed channels, each ignoring requests
 * closer than sfxWaitTime apart. The first PlayVoiceOver caller runs the queue and plays clips one
 * after another while later callers enqueue and wait for their own clip; FadeOutAll sets stopping,
 * which blocks new music, effects and voice-overs.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SoundManager :  MonoBehaviour {

	private static SoundManager instance = null;
	
	public bool autoPlayMusic = true;
	public bool subduedMusic = false;
	
	public AudioSource voiceSource;
	public AudioSourceFader voiceFader;
	
	public GaplessMusicPlayer musicPlayer;
	
	public AudioSourceFader musicFader;
	public Song defaultMusic;
	
	public AudioSource[] sfxSources;
	public AudioSourceFader[] sfxFaders;
	public float sfxWaitTime = .12f;
	
	private float[] lastSfxSourcePlayTime;
	
	private float musicVolume = 1;
	private float musicVolumePercent = 1;
	
	private float globalMusicModifier = .45f;
	
	Queue voiceQueue = new Queue();
	private bool voicePlaying;
	private AudioClip music;
	private bool stopVoiceOver;
	private bool voiceOverPlaying;
	
	private bool computingVoiceQueue;
	
	private Timer voiceOverTimer = new Timer();

	private bool stopping;
	

	
	private void Awake() {
		// Clears the cached instance so GetInstance searches the scene again.
		instance = null;
	}

	// Use this for initialization
	void Start () {
		stopping = false;
		lastSfxSourcePlayTime = new float[sfxSources.Length];
		for(int i=0; i<lastSfxSourcePlayTime.Length; ++i) {
			lastSfxSourcePlayTime[i] = 0;
		}

		StartCoroutine(_Start());

	}
			
	public void SetMusicVolume(float volume, bool immediate) {
		musicVolume = volume;
		UpdateMusicVolume(immediate);
	}
	
	public void SetMusicPercent(float percent, bool immediate) {
		musicVolumePercent = percent;
		UpdateMusicVolume(immediate);
	}
	
	private void UpdateMusicVolume(bool immediate) {
		// Volume 1 at percent 0.5 gives 1 × 0.5 × 0.45 = 0.225.
		float newVolume = musicVolume * musicVolumePercent * globalMusicModifier;
		float backupOldValue = musicPlayer.musicSource.volume;
		if(immediate) {
			musicPlayer.musicSource.volume = newVolume;
		} else {
			if(newVolume != backupOldValue) {
				// The fader range spans old and new volume: going from 0.45 to 0.225 sets (0.225,
				// 0.45) and fades out.
				musicFader.range = new Vector2(Mathf.Min(newVolume, backupOldValue), Mathf.Max(newVolume, backupOldValue));
				if(newVolume > backupOldValue) {
					StartCoroutine(musicFader.FadeIn());
				} else {
					StartCoroutine(musicFader.FadeOut());
				}
			}
		}
	}
	
	public void SetSFXVolume(float volume) {
		// This is the global listener volume, so it scales music and voice too.
		AudioListener.volume = volume;
	}
	
	private IEnumerator _Start() {
		yield return new WaitForSeconds(1);
		if(autoPlayMusic && defaultMusic != null) {
			LogManager.LogWarning("Plating default music");
			PlayMusic(defaultMusic);
		}
	}

	public void FadeOutAll(float time) {
		stopping = true;
		// The fades use 0.1 seconds less than the requested time.
		StartCoroutine(_FadeOutAll(time-.1f));
	}
	
	private IEnumerator _FadeOutAll(float time) {
		musicPlayer.StopMusic();
		foreach(AudioSourceFader sfxFader in sfxFaders) {
			sfxFader.fadeTime = time;
			sfxFader.range = new Vector2(0, sfxFader.GetAudioSource().volume);
			StartCoroutine(sfxFader.FadeOut());
		}
		voiceFader.fadeTime = time;
		voiceFader.range = new Vector2(0, voiceFader.GetAudioSource().volume);
		// Effect fades run alongside; only the voice fade is awaited before everything is stopped.
		yield return StartCoroutine(voiceFader.FadeOut());
		StopAll();
	}
	
	public bool IsVoicePlaying() {
		// Reports the queue runner, which stays active after its last clip while it waits for
		// more.
		return computingVoiceQueue;
	}

	
	public static SoundManager GetInstance() {
		if(instance == null) {
			instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
		}
		return instance;
	}
	
	public void PlayMusic(Song song) {
		if(stopping)
			return;
		musicPlayer.PlayMusic(song);
	}
	
	public void StopMusic() {
		musicPlayer.StopMusic();
	}

	public void StopAll() {
		musicPlayer.StopMusic();
		foreach(AudioSource a in sfxSources) {
			a.Stop();
		}
		voiceSource.Stop();
	}
	
	public void PlaySFX(AudioClip clip) {
		PlaySFX(clip, false, 0);
	}

	public void PlaySFX(AudioClip clip, bool loop) {
		PlaySFX(clip, loop, 0);
	}
	
	public void StopSFX(AudioClip clip, int channel) {
		// Out-of-range channels clamp: with three sources, 5 becomes 2 and -1 becomes 0.
		if(channel + 1 >= sfxSources.Length) {
			channel = sfxSources.Length-1;
		} else if(channel < 0) {
			channel = 0;
		}
		AudioSource source = sfxSources[channel];
		if(source.clip == clip) {
			source.Stop();
		}
	}
	
	public void PlaySFX(AudioClip clip, bool loop, int channel) {
		if(stopping)
			return;
		if(channel + 1 >= sfxSources.Length) {
			channel = sfxSources.Length-1;
		} else if(channel < 0) {
			channel = 0;
		}
		
		float curTime = Time.time;
		float timeDelta = curTime - lastSfxSourcePlayTime[channel];
		// A request within sfxWaitTime of the channel's last play is dropped, not delayed.
		if(timeDelta < sfxWaitTime) {
			return;
		}
		AudioSource source = sfxSources[channel];
		
		if(source != null) {
			source.clip = clip;
			source.time = 0;
			source.loop = loop;
			source.Play();
		}
		lastSfxSourcePlayTime[channel] = curTime;
	}
	
	private IEnumerator PlaySoundAndWaitForItsEnd(AudioSource source, AudioClip clip) {
		source.clip = clip;
		source.time = 0;
		source.loop = false;
		source.Play();
		if(clip != null) {
			// A missing clip still gets a short interval, so the wait ends almost at once.
			voiceOverTimer.SetInterval(clip.length);
		} else {
			voiceOverTimer.SetInterval(.01f);
		}
		voiceOverTimer.ReStart();
		voiceOverPlaying = true;
		while(!voiceOverTimer.Update()) {
			// stopVoiceOver, raised by StopVoiceOver, cuts the current clip short and is reset
			// once consumed.
			if(stopVoiceOver) {
				LogManager.LogWarning("Stopping sound " + clip.name + "...");
				stopVoiceOver = false;
				source.Stop();
				break;			
			}
			yield return 0;
		}
		source.clip = null;
		voiceOverPlaying = false;
	}
	
	private IEnumerator WaitForEndOfSound(AudioSource source, AudioClip clip) {
		// First waits until the runner has loaded this clip or has finished, then until the
		// playing clip ends, then one more frame.
		while(computingVoiceQueue && source.clip != clip)
			yield return 0;
			
		while(voiceOverPlaying) {
			yield return 0;
		}
		yield return 0;
	}
	
	public IEnumerator PlayVoiceOver(AudioClip clip, bool replace) {
		LogManager.Log("SoundManager::PlayVoiceOver(" + (clip != null ? clip.name : "null") + ", " + replace + ")");
		if(!stopping && clip != null) {
			if(computingVoiceQueue) {
				// replace flags the current clip to stop and empties the queue before enqueueing,
				// so this clip plays next.
				if(replace) {
					LogManager.Log("Stopping other voice overs.");
					StopVoiceOver();
				}
				voiceQueue.Enqueue(clip);
				yield return StartCoroutine(WaitForEndOfSound(voiceSource, clip));
			} else {
				computingVoiceQueue = true;
				voiceQueue.Enqueue(clip);
	
				stopVoiceOver = false;
				voicePlaying = true;
				
				while(!stopping && voiceQueue.Count != 0) {
					clip = (AudioClip)voiceQueue.Dequeue();
					LogManager.Log("Playing clip " + clip.name);
					yield return StartCoroutine(PlaySoundAndWaitForItsEnd(voiceSource, clip));
					LogManager.Log("end of clip.");
					if(voiceQueue.Count == 0) {
						if(!stopping && !subduedMusic) {
							LogManager.Log("End of queue. Fading music in.");
						}
						// When subduedMusic is false, the runner idles here until stopping is set,
						// subduedMusic turns true or a new clip is queued, which the outer loop
						// then plays.
						while(!stopping && !subduedMusic) {
							yield return 0;
							if(voiceQueue.Count > 0) {
								LogManager.Log("Voice over has arrived during music fade in. Fading music back out... ");
								stopVoiceOver = false;
								LogManager.Log("... and looping once again.");
								break;
							}
						}
					}
				}
				
				voicePlaying = false;
				computingVoiceQueue = false;
			}
		} else {
			// A null clip or a stopping manager still costs callers one second.
			yield return new WaitForSeconds(1f);
		}
		
	}
	
	public void StopVoiceOver() {
		LogManager.LogWarning("SoundManager::StopVoiceOver() : voicePlaying = " + voicePlaying + ", stopVoiceOver = " + stopVoiceOver);
		// The stop flag is only raised while the runner is active, but pending clips are always
		// discarded.
		if(voicePlaying)
			stopVoiceOver = true;
		voiceQueue.Clear();
	}
}
