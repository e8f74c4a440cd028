// Stand-in for the Unity engine: Time, advanced one frame at a time by the player loop.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		internal static float fixedAccumulator;
		internal static bool inFixedStep;
		internal static float levelLoadTime;

		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float smoothDeltaTime
		{
			// The raw frame delta is returned unsmoothed, unlike Unity, which averages it over
			// recent frames.
			get { return deltaTime; }
		}

		public static float fixedTime { get; internal set; }

		public static float fixedDeltaTime { get; set; }

		public static float realtimeSinceStartup { get; internal set; }

		public static int frameCount { get; internal set; }

		public static float timeSinceLevelLoad
		{
			get { return time - levelLoadTime; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float realDelta)
		{
			frameCount++;
			realtimeSinceStartup += realDelta;
			deltaTime = realDelta * scale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			scale = 1f;
			time = 0f;
			deltaTime = 0f;
			fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedAccumulator = 0f;
			levelLoadTime = 0f;
		}

		static Time()
		{
			Reset();
		}
	}
}
