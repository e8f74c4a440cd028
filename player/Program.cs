// The start: does the Unity player's part. Registers the scenes, loads the first one, runs frames,
// and reads typed commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Setup();
		// The platform the game runs on as (GAME_PLATFORM=IPhonePlayer gives the touch controls).
		string platform = Environment.GetEnvironmentVariable("GAME_PLATFORM");
		if (platform != null)
		{
			Scenes.SetPlatform((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform));
		}
		// A development build's debug tools (GAME_DEBUG=1) and memory dump on each level load (GAME_PROFILE=1).
		StaticLoader.debugMode = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
		StaticLoader.profile = Environment.GetEnvironmentVariable("GAME_PROFILE") == "1";
		Engine.LoadFirstScene(Scenes.Splash);
		Engine.RunFrame();
		Print("start");
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			if (line == "quit")
			{
				break;
			}
			string error = Run(line);
			Print(error ?? line);
		}
		return 0;
	}

	// Runs one command; returns an error text when it can't be read.
	public static string Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			switch (words[0])
			{
				case "press":
					string[] p = arg.Split(' ');
					int frames = p.Length > 1 ? int.Parse(p[1]) : 1;
					Input.SetKeyHeld(Key(p[0]), true);
					Engine.RunFrames(frames);
					Input.SetKeyHeld(Key(p[0]), false);
					Engine.RunFrame();
					return null;
				case "hold":
					Input.SetKeyHeld(Key(arg), true);
					Engine.RunFrame();
					return null;
				case "release":
					Input.SetKeyHeld(Key(arg), false);
					Engine.RunFrame();
					return null;
				case "wait":
					Engine.RunSeconds(Number(arg));
					return null;
				case "frames":
					Engine.RunFrames(int.Parse(arg));
					return null;
				case "touch":
					// A finger at x y, moved by dx dy since the last frame, in a phase, for some frames.
					string[] t = arg.Split(' ');
					Touch finger = new Touch(0, new Vector2(Number(t[0]), Number(t[1])), new Vector2(Number(t[2]), Number(t[3])), (TouchPhase)Enum.Parse(typeof(TouchPhase), t[4], true));
					Input.SetTouches(new Touch[] { finger });
					Engine.RunFrames(t.Length > 5 ? int.Parse(t[5]) : 1);
					Input.SetTouches(new Touch[0]);
					return null;
				case "tilt":
					string[] a = arg.Split(' ');
					Input.SetAcceleration(new Vector3(Number(a[0]), Number(a[1]), Number(a[2])));
					Engine.RunFrame();
					return null;
				case "pad":
					// A pad of that name connected (none without a name).
					Input.SetJoystickNames(arg.Length > 0 ? new string[] { arg } : new string[0]);
					Engine.RunFrame();
					return null;
				case "stick":
					// Joystick J's axis A held at a value (0 lets it go).
					string[] j = arg.Split(' ');
					Input.SetJoystickAxis(int.Parse(j[0]), int.Parse(j[1]), Number(j[2]));
					Engine.RunFrame();
					return null;
				case "suspend":
				case "resume":
					Engine.ApplicationPause(words[0] == "suspend");
					Engine.RunFrame();
					return null;
				case "click":
					GUI.ClickButton(arg);
					Engine.RunFrame();
					return null;
			}
		}
		catch (Exception e)
		{
			return "can't run '" + line + "': " + e.Message;
		}
		return "unknown command '" + line + "' (press, hold, release, wait, frames, touch, tilt, pad, stick, suspend, resume, click, quit)";
	}

	// A KeyCode name (Return, UpArrow...) or a key name as Unity's Input reads it ("space", "up"...).
	static KeyCode Key(string name)
	{
		KeyCode code;
		if (Enum.TryParse(name, true, out code))
		{
			return code;
		}
		return Input.KeyCodeFromName(name);
	}

	static float Number(string text)
	{
		return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Print(string what)
	{
		Console.WriteLine("> " + what);
		foreach (string l in Engine.TakeLog())
		{
			Console.WriteLine("log: " + l);
		}
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (string t in GUI.ScreenText())
		{
			Console.WriteLine("screen: " + t);
		}
	}
}
