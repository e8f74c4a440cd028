// The start: the "Game" scene (player, camera, HUD) and the level scenes.
using UnityEngine;

public static partial class Scenes
{
	static void BuildGame()
	{
	}

	static void BuildLevel(LevelNames level)
	{
	}
}
