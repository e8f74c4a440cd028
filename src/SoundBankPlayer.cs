/*
 * Plays clips from a sound bank collection by group name or index, either through the shared
 * one-shot pool at audioSource's or its own position, or through its own AudioSource. Unforced
 * plays closer than 0.08 seconds are dropped, and PlayRandomSound repeats one group at random
 * intervals, each stretched by the last clip's length.
 */
using UnityEngine;

// this was developped to play sounds with random index

public class SoundBankPlayer  :  MonoBehaviour {


	public string bankName;
	

	// use this to specify a transform from where the sounds come from
	public Transform audioSource;
	
	private AudioSource internalAudioSource;
	
	public StandaloneSoundBank standaloneSoundBank;
	
	private SoundBank.SoundBankCollection soundBank;

	// random sound operations
	private bool playRandomSounds;
	private int playRandomSoundsIndex;
	private Vector2 playRandomSoundsTimeRange = new Vector2(1f, 2f);
	private Timer playRandomSoundsTimer = new Timer();
	
	private float lastPlayTime = 0;
	private float playDelay = .08f;
	
	public bool usePool = true;

	// Use this for initialization
	protected virtual void Start () {
		// A standalone bank takes precedence; otherwise the scene SoundBank is searched by
		// bankName.
		if(standaloneSoundBank == null || standaloneSoundBank.bank == null)
			soundBank = SoundBank._GetBank(bankName);
		else
			soundBank = standaloneSoundBank.bank;
		
		// usePool must be set before Start, since the private AudioSource exists only if it was
		// false then.
		if(!usePool) {
			GameObject sourceObject = gameObject;
			if(audioSource!=null) {
				sourceObject = audioSource.gameObject;
			}
			internalAudioSource = sourceObject.AddComponent<AudioSource>();
			OneShotAudioSource.SetAudioSourceDefaultParameters(internalAudioSource);
		}
	}

	// Update is called once per frame
	void Update () {
		// Retries the lookup every frame while no bank, or one without a name, has been found.
		if(soundBank == null || soundBank.name == null) {
			soundBank = SoundBank._GetBank(bankName);
		}
		
		if(playRandomSounds && playRandomSoundsTimer.Update()) {
			// The index overload forces playback, so repeats bypass the 0.08 second throttle.
			float delta = PlaySound(playRandomSoundsIndex);
			InitRandomTimer(delta);
		}
	}
	
	public void PlayRandomSound(string name, Vector2 timeRange, float delta) {
		int index = FindSoundIndex(name);
		
		if(index != -1) {
			playRandomSounds = true;
			playRandomSoundsTimeRange = timeRange;
			playRandomSoundsIndex = index;
			
			InitRandomTimer(delta);
		}
	}
	
	private void InitRandomTimer(float delta) {
		// With range (1, 2) and delta 1.5, the next repeat fires between 2.5 and 3.5 seconds from
		// now.
		playRandomSoundsTimer.SetInterval(Random.Range(playRandomSoundsTimeRange.x, playRandomSoundsTimeRange.y) + delta);
		playRandomSoundsTimer.ReStart();
	}
	
	public void StopRandomSound() {
		playRandomSounds = false;
	}
	
	public float PlaySound(string name) {
		return PlaySound(name, false);
	}
	
	private int FindSoundIndex(string name) {
		if(soundBank == null || soundBank.clips == null) {
			return -1;
		}
		for(int i = 0; i < soundBank.clips.Length; i++) {
			if(soundBank.clips[i].name == name) {
				return i;
			}
		}
		Debug.LogError("Error : could not find sound bank named " + name);
		return -1;
	}
	
	public float PlaySound(string name, bool force) {
		int index = FindSoundIndex(name);
		
		if(index != -1) {
			return PlaySound(index, force);
		}
		return 0;
	}
	
	public float PlaySound(int index) {
		return PlaySound(index, true);
	}
	
	public float PlaySound(int index, bool force) {
		if(index >= soundBank.clips.Length) {
			Debug.LogError("Error : sound bank index out of range");
			return 0;
		}
		
		float currentTime = Time.time;
		// At lastPlayTime 1.00, an unforced call at 1.05 returns 0 without playing or updating
		// lastPlayTime.
		if(!force && (currentTime - lastPlayTime) < playDelay) {
			return 0;
		}
		
		AudioClip clip = soundBank.clips[index].GetSound();
		
		if(usePool) {
			Vector3 position = audioSource != null ? audioSource.position : transform.position;
			OneShotAudioSource.PlayOneShotAudio(clip, position);
		} else {
			internalAudioSource.loop = false;
			internalAudioSource.clip = clip;
			internalAudioSource.Play();
		}
		
		lastPlayTime = currentTime;
		// Every play restarts the repeat timer from the clip length, which also pushes back a
		// pending random repeat; the returned length is what callers pass on as delta.
		InitRandomTimer(clip.length);
		
		return clip.length;
	}
	
	
}
