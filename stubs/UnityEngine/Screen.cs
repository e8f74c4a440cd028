// Stand-in for the Unity engine: Screen, the window the game draws to, and Resolution.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }

		public int height { get; set; }
	}

	public static class Screen
	{
		static Resolution[] sizes = new Resolution[]
		{
			Make(640, 480),
			Make(800, 600),
			Make(1024, 768),
			Make(1280, 720),
			Make(1280, 960),
			Make(1600, 900),
			Make(1920, 1080)
		};

		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		public static bool fullScreen { get; set; }

		public static bool showCursor { get; set; } = true;

		// The sizes the display offers, smallest first.
		public static Resolution[] resolutions
		{
			get { return (Resolution[])sizes.Clone(); }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		static Resolution Make(int w, int h)
		{
			Resolution r = new Resolution();
			r.width = w;
			r.height = h;
			return r;
		}
	}
}
