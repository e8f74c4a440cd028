// Stand-in for the Unity engine: MovieTexture, a blank movie that plays for its duration in real time.
namespace UnityEngine
{
	public sealed class MovieTexture : Texture
	{
		int w;
		int h;
		float movieDuration;
		bool playing;
		float position;
		float lastRealtime;

		MovieTexture()
		{
		}

		// Host-facing (not Unity API): a blank movie of the given size and length in seconds.
		public static MovieTexture CreatePlaceholder(string name, float duration, int width, int height)
		{
			MovieTexture movie = new MovieTexture();
			movie.name = name;
			movie.movieDuration = duration;
			movie.w = width;
			movie.h = height;
			Engine.assets.Add(movie);
			return movie;
		}

		public override int width
		{
			get { return w; }
		}

		public override int height
		{
			get { return h; }
		}

		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing;
			}
		}

		public void Play()
		{
			Advance();
			playing = true;
		}

		// Stopping rewinds.
		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		// Playback runs on real time: brings the position up to now.
		void Advance()
		{
			float now = Time.realtimeSinceStartup;
			if (playing)
			{
				position += now - lastRealtime;
				if (position >= movieDuration)
				{
					if (loop && movieDuration > 0f)
					{
						position %= movieDuration;
					}
					else
					{
						playing = false;
						position = 0f;
					}
				}
			}
			lastRealtime = now;
		}
	}
}
