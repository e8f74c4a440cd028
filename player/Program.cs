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
					Engine.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
					return null;
				case "frames":
					Engine.RunFrames(int.Parse(arg));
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
		return "unknown command '" + line + "' (press, hold, release, wait, frames, click, quit)";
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
