/*
 * Plays a set of sprites for totalTime seconds and fires voice-over clips at scheduled times. Play
 * is a coroutine. It resets the timer, fetches each event's clip through Localization, destroys
 * the sprites from the previous run, instantiates each named prefab from Resources/Sprites and
 * starts it. It then yields every frame until Update sees the timer expire. Update fires at most
 * one due event per frame, in array order, so the timeline must be sorted by time.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimation : MonoBehaviour {
	
	[System.Serializable]
	public class SpriteTimelineEvent
	{
		public float time;
		public string voiceName;
		public AudioClip voiceClip;
	}
	
	public SpriteTimelineEvent[] timeline;
	
	public string[] spriteNames;
	private Sprite[] sprites;
	
	private bool playing;
	
	private Timer timer = new Timer();
	
	public float totalTime = 1;
	
	private int nextEventIndex = 0;
	
	// Use this for initialization
	void Awake () {
		timer.SetInterval(totalTime);
	
	}
	
	public bool IsPlaying()
	{
		return playing;
	}
	
	public IEnumerator Play()
	{
		timer.SetInterval(totalTime);
		timer.ReStart();
		nextEventIndex = 0;
		
		foreach (SpriteTimelineEvent evt in timeline)
		{
			evt.voiceClip = Localization.GetSound("win", evt.voiceName);
		}
		
		if (sprites != null)
		{
			foreach (Sprite sprite in sprites)
			{
				Destroy(sprite.gameObject);
			}
		}
		
		sprites = new Sprite[spriteNames.Length];
		for (int i = 0; i < spriteNames.Length; i++)
		{
			// Each prefab must carry a Sprite component; otherwise the cast gives null and the
			// Play loop below fails.
			sprites[i] = (Instantiate(Resources.Load("Sprites/" + spriteNames[i])) as GameObject).GetComponent(typeof(Sprite)) as Sprite;
		}
		
		foreach (Sprite sprite in sprites)
		{
			sprite.Play();
		}
		
		playing = true;
		
		while (playing)
		{
			yield return 0;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if (playing)
		{
			if (timer.Update())
			{
				// When playback ends the sprites are not destroyed; they remain until the next
				// Play replaces them.
				playing = false;
			} else {
				if (nextEventIndex < timeline.Length)
				{
					SpriteTimelineEvent evt = timeline[nextEventIndex];
					
					// Only the next event in the array is checked, so an event listed after a
					// later-timed one waits until that one has fired.
					if (evt.time <= timer.GetElapsedTime())
					{
						LogManager.LogWarning("playing clip " + evt.voiceClip.name + " at time " + evt.time);
						StartCoroutine(SoundManager.GetInstance().PlayVoiceOver(evt.voiceClip, true));
						nextEventIndex++;
					}
				}
			}
			
		}
	}
}
