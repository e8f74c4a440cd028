// The start: the scenes and Resources prefabs a Unity build would hold, made in code. Each holds
// only the game's own components that the scripts look up, wired as the scripts expect.
using System;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	public const string Splash = "Splash";

	// The project's root folder (holds ProjectSettings/ and Data/).
	public static string Root;

	// Registers the scenes and resources; a second call starts the game afresh (tests).
	public static void Setup()
	{
		if (Root != null)
		{
			Engine.Reset();
			SetPlatform(default(RuntimePlatform));
			return;
		}
		Root = FindRoot();
		SetPlatform(default(RuntimePlatform));
		if (Environment.GetEnvironmentVariable("APPDATA") == null)
		{
			Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Root, "run"));
		}
		Directory.CreateDirectory(Environment.GetEnvironmentVariable("APPDATA"));
		Engine.RegisterScene(Splash, BuildSplash);
		Engine.RegisterScene("MainMenu", BuildMainMenu);
		Engine.RegisterScene("Game", BuildGame);
		foreach (LevelNames level in Enum.GetValues(typeof(LevelNames)))
		{
			Engine.RegisterScene(level.ToString(), delegate { BuildLevel(level); });
		}
		Engine.RegisterScene("DemoEnd", BuildDemoEnd);
		Engine.RegisterResource("___StaticLoader", BuildStaticLoader);
		Engine.RegisterResource("LoadingScreen", BuildLoadingScreen);
		Engine.RegisterResource("Achievements/AchievementDescriptionContainer", BuildAchievementDescriptions);
		Engine.RegisterResource("BallDust", delegate { return Emitter("BallDust", null).gameObject; });
		Engine.resourceFallback = Placeholder;
		Engine.Reset();
	}

	// The platform the game runs as. A phone reads its data files from Raw/ in its dataPath: there
	// the game runs from a copy of its own in the run's folder, with Data/ copied as Data/Raw/.
	public static void SetPlatform(RuntimePlatform platform)
	{
		Application.platform = platform;
		Application.dataPath = Path.Combine(Root, "Data");
		if (platform == RuntimePlatform.IPhonePlayer)
		{
			string phone = Path.Combine(Environment.GetEnvironmentVariable("APPDATA"), "phone");
			Copy(Path.Combine(Root, "ProjectSettings"), Path.Combine(phone, "ProjectSettings"));
			Copy(Application.dataPath, Path.Combine(phone, "Data", "Raw"));
			Application.dataPath = Path.Combine(phone, "Data");
		}
	}

	// The phone's controls have no crouch: there the test level's low ceiling stands high enough to
	// walk under (its underside at 1.8, over the player's height).
	static partial void AddTouch(LevelNames level, EditableLevel root)
	{
		Transform ceiling = root.transform.Find("Ceiling");
		if (Application.platform == RuntimePlatform.IPhonePlayer && ceiling != null)
		{
			ceiling.position += new Vector3(0f, 0.6f, 0f);
		}
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from))
		{
			File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
		}
	}

	static string FindRoot()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "ProjectSettings")))
				{
					return d.FullName;
				}
			}
		}
		throw new DirectoryNotFoundException("no folder holding ProjectSettings/ above " + Directory.GetCurrentDirectory());
	}

	// Missing art and sound: blank textures and silent clips under the asked name.
	static UnityEngine.Object Placeholder(string path, Type type)
	{
		string name = Path.GetFileName(path);
		if (type == typeof(AudioClip))
		{
			return Build.Sound(name);
		}
		if (type == null || typeof(Texture).IsAssignableFrom(type))
		{
			return Build.Tex(name);
		}
		return null;
	}

	static void BuildSplash()
	{
		Build.Make<AppleSucksDicks>("Splash", null);
		Build.Make<Camera>("Main Camera", null).tag = "MainCamera";
	}

	// The prefab StaticLoader.GetInstance instantiates: the game-wide singletons kept across scenes.
	static UnityEngine.Object BuildStaticLoader()
	{
		GameObject go = Build.Obj("___StaticLoader", null);
		StaticLoader loader = go.AddComponent<StaticLoader>();
		loader.levels = go.AddComponent<Levels>();
		loader.levels.Reset();
		// Every playable level is the shared test level: its SeY, those its enemies drop among them
		// (the boss levels' their own), its enemies and coin, and a target time.
		for (int i = 0; i < StaticLoader.playableLevelCount; i++)
		{
			Levels.LevelDescription d = loader.levels.descriptions[i];
			d.seyCount = LevelSey((LevelNames)i);
			d.enemyCount = EnemyCount((LevelNames)i);
			d.coinCount = TestLevelCoins;
			d.UBTime = TestLevelTargetTime;
		}
		loader.fpsStats = go.AddComponent<FPSStats>();
		go.AddComponent<CustomInputManager>();
		go.AddComponent<SocialManager>();
		go.AddComponent<GUIDebug>();
		go.AddComponent<AudioSourceSuspendHack>();
		return go;
	}

	static UnityEngine.Object BuildLoadingScreen()
	{
		GameObject go = Build.Obj("LoadingScreen", null);
		go.AddComponent<GUITexture>();
		LoadingScreen screen = go.AddComponent<LoadingScreen>();
		screen.allTextures = new Texture2D[] { Build.Tex("Loading1"), Build.Tex("Loading2") };
		screen.fadeTime = 0.5f;
		screen.useRealTime = true;
		return go;
	}

	static UnityEngine.Object BuildAchievementDescriptions()
	{
		GameObject go = Build.Obj("AchievementDescriptionContainer", null);
		GenericAchievementDescriptionContainer container = go.AddComponent<GenericAchievementDescriptionContainer>();
		Array ids = Enum.GetValues(typeof(Achievements));
		container.descriptions = new GenericAchievementDescription[ids.Length - 1];
		for (int i = 1; i < ids.Length; i++)
		{
			GenericAchievementDescription d = new GenericAchievementDescription();
			d.id = (Achievements)ids.GetValue(i);
			d.image = Build.Tex(d.id.ToString());
			d.titleId = AchievementTitleId(d.id);
			d.achievedDescriptionId = d.titleId + 1;
			d.unachievedDescriptionId = d.titleId + 2;
			d.points = 10;
			// The secret one and the two endings stay hidden until achieved.
			d.hidden = d.id == Achievements.ANOTHER_WORLD || d.id == Achievements.END_CRYBABY || d.id == Achievements.END_SAVE_VILLAGE;
			container.descriptions[i - 1] = d;
		}
		return go;
	}

	// Achievement texts in Data/<lang>.xml: title, achieved and unachieved descriptions.
	public static int AchievementTitleId(Achievements id)
	{
		return 5000 + 10 * (int)id;
	}

	static void BuildDemoEnd()
	{
		Build.Make<Camera>("Main Camera", null).tag = "MainCamera";
		Build.Text("DemoEnd", null, "DEMO END");
	}
}
