using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, as the start does, with an APPDATA folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string appData;
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		appData = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(appData);
		Environment.SetEnvironmentVariable("APPDATA", appData);
		// The tests read English whatever the machine's language.
		Environment.SetEnvironmentVariable("LC_ALL", "en_US.UTF-8");
		Scenes.Setup();
		UnityEngine.Random.seed = 1;
	}

	public virtual void Dispose()
	{
		// A save still being written would lose its folder below.
		StaticLoader loader = Find<StaticLoader>();
		SaveData data = loader != null ? loader.GetSaveData() : null;
		for (int i = 0; data != null && data.IsBusy() && i < 500; i++)
		{
			System.Threading.Thread.Sleep(10);
		}
		Engine.Reset();
		Directory.Delete(appData, true);
	}

	protected void Load(string scene)
	{
		Engine.LoadFirstScene(scene);
	}

	protected void Frames(int n)
	{
		Engine.RunFrames(n);
		log.AddRange(Engine.TakeLog());
	}

	protected void Seconds(float s)
	{
		Engine.RunSeconds(s);
		log.AddRange(Engine.TakeLog());
	}

	// Holds a key for some frames, then lets it go for one.
	protected void Press(KeyCode key, int frames = 1)
	{
		Input.SetKeyHeld(key, true);
		Frames(frames);
		Input.SetKeyHeld(key, false);
		Frames(1);
	}

	protected List<string> ScreenText()
	{
		return GUI.ScreenText();
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// Runs frames until the condition holds, for at most the given seconds of real time (saves
	// are written by a thread of their own); tells whether it did.
	protected bool WaitUntil(Func<bool> done, float seconds)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && watch.Elapsed.TotalSeconds < seconds)
		{
			Frames(1);
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	// A first launch from the splash: the intro video starts, a key skips it, the slot select shows.
	protected void StartToSlotSelect()
	{
		Load(Scenes.Splash);
		Seconds(2f);
		Press(KeyCode.Return);
		Seconds(0.4f);
	}

	// A menu key, then time for the slide or popup it starts.
	protected void MenuPress(KeyCode key)
	{
		Press(key);
		Seconds(0.4f);
	}

	// The name of the menu element drawn in the highlight colour, null for none.
	protected static string Focused()
	{
		foreach (MenuElement e in UnityEngine.Object.FindObjectsOfType(typeof(MenuElement)))
		{
			if (e.targetRenderer != null && e.targetRenderer.material.color == new Color(0.7294f, 0.152941f, 0.152941f))
			{
				return e.name;
			}
		}
		return null;
	}

	// The Game scene with slot 0 loaded, as the start does, and a level asked for.
	protected void LoadFromGame(LevelNames level)
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		StaticLoader.GetInstance().LoadLevel(level);
	}

	// A level started as from the Game scene with slot 0 (the wait is on real time too: the save
	// is written by a thread of its own before the level loads).
	protected PlayerManager StartLevel(LevelNames level)
	{
		LoadFromGame(level);
		WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded(), 60f);
		return PlayerManager.GetInstance();
	}

	// The same, played until its intro is over.
	protected PlayerManager PlayLevel(LevelNames level)
	{
		PlayerManager player = StartLevel(level);
		WaitUntil(() => UnityEngine.Object.FindObjectOfType(typeof(LevelBegin)) == null, 60f);
		return player;
	}

	// A level played as from the Game scene with slot 0 (the save is written by a thread of its
	// own before the level loads), until its intro hands the controls over.
	protected PlayerManager PlayUntilControls(LevelNames level)
	{
		StartLevel(level);
		RunUntil(() => PlayerManager.GetInstance().AreControlsEnabled(), 600);
		return PlayerManager.GetInstance();
	}

	// Runs frames until the condition holds, at most the given number; tells whether it did.
	protected bool RunUntil(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			Frames(1);
		}
		return done();
	}

	// The test level loaded from the Game scene with slot 0, played until its intro hands the
	// controls over (the wait is on real time too: the save is written by a thread of its own).
	protected PlayerManager PlayTestLevel()
	{
		LoadFromGame(LevelNames.WLD1_LVL1);
		WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded() && PlayerManager.GetInstance().AreControlsEnabled(), 60f);
		return PlayerManager.GetInstance();
	}

	// A level (the test level by default) loaded the same way, its intro cut short (controls handed
	// over at once, as the intro's end does) and the player standing at x.
	protected PlayerManager PlayAt(float x, LevelNames level = LevelNames.WLD1_LVL1)
	{
		LoadFromGame(level);
		WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded() && PlayerManager.GetInstance().IsGrounded(), 60f);
		PlayerManager player = PlayerManager.GetInstance();
		player.EnableControls();
		player.controller.transform.position = new Vector3(x, 0.1f, 0f);
		Frames(1);
		return player;
	}

	// The same with the player standing at (x, y), the camera on him.
	protected PlayerManager PlayAt(float x, float y)
	{
		LoadFromGame(LevelNames.WLD1_LVL1);
		WaitUntil(() => LevelLoader.GetInstance().GetCurrentLevel() != null && PlayerManager.GetInstance().IsGrounded(), 30f);
		PlayerManager player = PlayerManager.GetInstance();
		player.EnableControls();
		player.controller.transform.position = new Vector3(x, y, 0f);
		CameraTraveling.GetInstance().Teleport();
		Frames(1);
		return player;
	}

	// An enemy level played so, with the player standing dx from where it holds its enemy of kind T
	// (which has not moved yet: an enemy that far from the player stands still).
	protected T PlayBeside<T>(LevelNames level, float dx) where T : Enemy
	{
		PlayerManager player = PlayAt(0f, level);
		T enemy = Find<T>();
		player.controller.transform.position = enemy.transform.position + new Vector3(dx, 0.1f - enemy.transform.position.y, 0f);
		Frames(1);
		return enemy;
	}

	// The object struck by one of the player's weapons, as his weapons strike (HitTargetManager).
	protected static void Strike(GameObject target, Weapons weapon)
	{
		PlayerManager.GetInstance().targetManager.HitElement(target, Vector3.left, target.transform.position, 2, weapon, WeaponHitOrigin.PLAYER);
	}
}
