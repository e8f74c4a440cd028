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
		Scenes.Setup();
	}

	public virtual void Dispose()
	{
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
}
