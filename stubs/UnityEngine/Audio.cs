// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener; sounds are silent but last their length.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioClip : Object
	{
		// Samples per second of every placeholder clip.
		internal const int Frequency = 44100;
		float clipLength;

		AudioClip()
		{
		}

		public float length
		{
			get { return clipLength; }
		}

		// Host-facing (not Unity API): a silent clip of the given length in seconds.
		public static AudioClip CreatePlaceholder(string name, float length)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = length;
			Engine.assets.Add(clip);
			return clip;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		// While true, no AudioSource advances.
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		bool paused;
		float position;
		float lastRealtime;
		List<float> oneShots = new List<float>();

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public float volume { get; set; } = 1f;

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		public bool ignoreListenerVolume { get; set; }

		public bool bypassEffects { get; set; }

		public float dopplerLevel { get; set; } = 1f;

		public float spread { get; set; }

		public AudioRolloffMode rolloffMode { get; set; }

		public float minDistance { get; set; } = 1f;

		public float maxDistance { get; set; } = 500f;

		// Playing: the clip (not paused) or a one-shot.
		public bool isPlaying
		{
			get { return (playing && !paused) || oneShots.Count > 0; }
		}

		// The position in the clip in seconds.
		public float time
		{
			get { return position; }
			set { position = value < 0f ? 0f : value; }
		}

		// The position in samples of the clip.
		public int timeSamples
		{
			// Every clip uses the fixed 44100 here, where Unity uses the clip's own frequency.
			get { return (int)(position * AudioClip.Frequency); }
			set { time = (float)value / AudioClip.Frequency; }
		}

		public void Play()
		{
			if (!IsRunning)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (Object.IsNull(clip))
			{
				return;
			}
			if (playing && !paused)
			{
				position = 0f;
			}
			if (position >= clip.length)
			{
				position = 0f;
			}
			playing = true;
			paused = false;
			lastRealtime = Time.realtimeSinceStartup;
		}

		public void Pause()
		{
			if (playing)
			{
				paused = true;
			}
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
			oneShots.Clear();
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (!IsRunning)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (Object.IsNull(clip))
			{
				return;
			}
			if (!isPlaying)
			{
				lastRealtime = Time.realtimeSinceStartup;
			}
			oneShots.Add(clip.length);
		}

		// Sounds advance by real time, not game time.
		internal override void EngineUpdate()
		{
			float now = Time.realtimeSinceStartup;
			float delta = now - lastRealtime;
			lastRealtime = now;
			if (AudioListener.pause)
			{
				return;
			}
			for (int i = oneShots.Count - 1; i >= 0; i--)
			{
				oneShots[i] -= delta;
				if (oneShots[i] <= 0f)
				{
					oneShots.RemoveAt(i);
				}
			}
			if (!playing || paused)
			{
				return;
			}
			if (Object.IsNull(clip))
			{
				Stop();
				return;
			}
			// The position moves at exactly real time because this stub has no pitch, which in
			// Unity scales how fast playback advances.
			position += delta;
			if (position >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					position %= clip.length;
				}
				else
				{
					playing = false;
					position = 0f;
				}
			}
		}

		internal override void OnEngineEnable()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		internal override void OnEngineDisable()
		{
			Stop();
		}

		internal override void CopyFrom(Component source, Cloner cloner)
		{
			base.CopyFrom(source, cloner);
			playing = false;
			paused = false;
			position = 0f;
			oneShots = new List<float>();
		}
	}

	public sealed partial class GameObject
	{
		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}
	}

	public partial class Component
	{
		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}
	}
}
