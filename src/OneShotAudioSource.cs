/*
 * Plays one-shot clips at world positions from static helpers. By default it cycles through a pool
 * of ten audio sources, built on first use under a parent kept across scene loads; with usePool
 * off, each call creates an object carrying this component, which destroys itself after the clip.
 * CanPlayClip drops repeats of the same clip within 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class OneShotAudioSource :  MonoBehaviour {

	private static bool poolGenerated = false;
	private static AudioSource[] sources;
	private static int poolSize = 10;
	/// <summary>
	/// Incremented before use and wrapped at poolSize, so after 9 the next source is 0 and the
	/// least recently used source is taken.
	/// </summary>
	private static int currentIndex = 0;
	private static bool usePool = true;
	
	class ClipHistory {
		public AudioClip clip;
		public float timePlayed;
	}

	/// <summary>
	/// Holds one entry per distinct clip with its last accepted play time; entries are updated in
	/// place.
	/// </summary>
	private static ArrayList clipsPlayedOnFrame = new ArrayList();
	
	private static float minDistance = 15f;
	public static float maxDistance = 25f;
	
	public static void SetAudioSourceDefaultParameters(AudioSource a) {
		a.rolloffMode = AudioRolloffMode.Linear;
		a.minDistance = minDistance;
		a.maxDistance = maxDistance;
		a.bypassEffects = true;
		a.dopplerLevel = 0;
		a.spread = 0;
		a.playOnAwake = false;
		a.loop = false;
	}

	private static void GeneratePool() {
		GameObject parentObject = new GameObject("__AudioSources");
		
		sources = new AudioSource[poolSize];
		for(int i=0; i<poolSize; ++i) {
			GameObject audioSourceObject = new GameObject("AudioSource" + (i+1));
			audioSourceObject.transform.parent = parentObject.transform;
			AudioSource audioSource = audioSourceObject.AddComponent<AudioSource>();
			SetAudioSourceDefaultParameters(audioSource);	
			sources[i] = audioSource;
		}
		
		DontDestroyOnLoad(parentObject);
		poolGenerated = true;
	}
	
	private static AudioSource GetAvailableAudioSource() {
		++currentIndex;
		if(currentIndex >= poolSize) {
			currentIndex = 0;
		}
		// A destroyed pooled source compares equal to null, so the whole pool is rebuilt and the
		// lookup retried on the fresh array.
		if(sources[currentIndex] == null) {
			GeneratePool();
			return GetAvailableAudioSource();
		}
		return sources[currentIndex];
	}
		
	/// <summary>
	/// Static, so a MonoBehaviour must run it with StartCoroutine.
	/// </summary>
	public static IEnumerator WaitAndPlayOneShotAudio(float delay, AudioClip clip, Vector3 position){
		yield return new WaitForSeconds(delay);
		PlayOneShotAudio(clip, position);
	}
	
	public static void PlayOneShotAudio(AudioClip clip, Vector3 position) {
		PlayOneShotAudio(clip, position, maxDistance, AudioRolloffMode.Linear, 1f);
	}
	
	private static bool CanPlayClip(AudioClip clip) {
		foreach(ClipHistory history in clipsPlayedOnFrame) {
			if(history.clip == clip) {
				// Same clip at 1.00 s then 1.05 s is refused without touching the stored time; at
				// 1.12 s it plays and the stored time moves to 1.12.
				if(Time.time - history.timePlayed < .1f) {
					return false;
				} else {
					history.timePlayed = Time.time;
					return true;
				}
			}
		}
		ClipHistory h = new ClipHistory();
		h.clip = clip;
		h.timePlayed = Time.time;
		clipsPlayedOnFrame.Add(h);
		return true;
	}
	
	/// <summary>
	/// The maxDistance parameter hides the static field here; rolloff and distances are reapplied
	/// each call because pooled sources are shared between callers.
	/// </summary>
	public static void PlayOneShotAudio(AudioClip clip, Vector3 position, float maxDistance, AudioRolloffMode rollOff, float volume) {
	
		if(clip == null) {
			return;
		}
		
		if(!CanPlayClip(clip)) {
			return;
		}
		
		if(usePool) {
			if(!poolGenerated)
				GeneratePool();
		
			AudioSource audioSource = GetAvailableAudioSource();
			audioSource.volume = volume;
			audioSource.clip = clip;
			audioSource.minDistance = minDistance;
			audioSource.maxDistance = maxDistance;
			audioSource.bypassEffects = true;
			audioSource.dopplerLevel = 0;
			audioSource.rolloffMode = rollOff;
			audioSource.transform.position = position;
			audioSource.PlayOneShot(clip);
		} else {
			GameObject audioSourceObject = new GameObject("osa");
			// The added OneShotAudioSource schedules its destruction in Start from audio.clip, so
			// the clip must be assigned in this same call.
			audioSourceObject.AddComponent<OneShotAudioSource>();
			AudioSource dummyAudioSource = audioSourceObject.AddComponent<AudioSource>();
			dummyAudioSource.volume = volume;
			dummyAudioSource.clip = clip;
			dummyAudioSource.minDistance = minDistance;
			dummyAudioSource.maxDistance = maxDistance;
			dummyAudioSource.bypassEffects = true;
			dummyAudioSource.dopplerLevel = 0;
			dummyAudioSource.rolloffMode = rollOff;
			dummyAudioSource.PlayOneShot(clip);
			audioSourceObject.transform.position = position;
		}
	}

	// Use this for initialization
	void Start () {
		StartCoroutine("WaitAndDestroy");
	}
	
	private IEnumerator WaitAndDestroy() {
		yield return new WaitForSeconds(audio.clip.length + 0.2f);
		Destroy(gameObject);
	}
}
