// Stand-in for the Unity engine: Application, scene loading through the scenes the host registered.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		PS3 = 9,
		XBOX360 = 10,
		Android = 11,
		NaCl = 12,
		LinuxPlayer = 13,
		FlashPlayer = 15
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hugarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		Hungarian = 18,
		Unknown = 40
	}

	public static class Application
	{
		static string data;

		public static string loadedLevelName { get; internal set; }

		public static int loadedLevel
		{
			get { return Engine.SceneIndex(loadedLevelName); }
		}

		public static int levelCount
		{
			get { return Engine.SceneNames.Count; }
		}

		// Set by the host (a phone platform for touch controls).
		public static RuntimePlatform platform { get; set; }

		// The machine's language (LC_ALL, else LANG, as "fr_FR.UTF-8"); the first start picks its
		// language from it.
		public static SystemLanguage systemLanguage { get; set; } = MachineLanguage();

		/// <summary>
		/// Fixed at false, while Unity returns true when running inside the Editor.
		/// </summary>
		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isLoadingLevel { get; internal set; }

		public static int targetFrameRate { get; set; }

		public static bool runInBackground { get; set; }

		// True once the game asked to quit; the host stops then.
		public static bool quitRequested { get; internal set; }

		// The game's data folder: <root>/Data, which the host sets.
		public static string dataPath
		{
			get { return data ?? Path.GetFullPath("Data"); }
			set { data = value; }
		}

		// Where prefs and screenshots go: the APPDATA folder, as the save code uses it.
		internal static string SaveFolder
		{
			get { return Environment.GetEnvironmentVariable("APPDATA") ?? Directory.GetCurrentDirectory(); }
		}

		// ISO 639-1 codes in the order of SystemLanguage.
		const string LanguageCodes = "af ar eu be bg ca zh cs da nl en et fo fi fr de el he hu is id it ja ko lv lt no pl pt ro ru sh sk sl es sv th tr uk vi";

		static SystemLanguage MachineLanguage()
		{
			string locale = Environment.GetEnvironmentVariable("LC_ALL");
			if (string.IsNullOrEmpty(locale))
			{
				locale = Environment.GetEnvironmentVariable("LANG") ?? "";
			}
			string code = locale.Split('_', '.', '@')[0].ToLowerInvariant();
			int index = code.Length == 2 ? LanguageCodes.IndexOf(code) : -1;
			return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)(index / 3);
		}

		internal static void ResetHost()
		{
			systemLanguage = MachineLanguage();
			loadedLevelName = null;
			quitRequested = false;
			isLoadingLevel = false;
		}

		public static void Quit()
		{
			quitRequested = true;
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, false);
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLoad(Engine.SceneName(index), false);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.RequestLoad(levelName, false);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return Engine.RequestLoad(Engine.SceneName(index), false);
		}

		public static void LoadLevelAdditive(string levelName)
		{
			Engine.RequestLoad(levelName, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return Engine.RequestLoad(levelName, true);
		}

		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(SaveFolder, filename);
			// Writes a new texture of the screen's size, not the rendered frame that Unity
			// captures.
			Texture2D shot = new Texture2D(Screen.width, Screen.height);
			File.WriteAllBytes(path, shot.EncodeToPNG());
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Engine.LoadResource(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return Engine.LoadResource(path, systemTypeInstance);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			System.Collections.Generic.List<Object> found = Engine.FindLive(type, true);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded; the operation is simply returned already done, while Unity
			// frees the unused assets.
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}
}
