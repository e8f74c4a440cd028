using UnityEngine;
using Xunit;

public class GameOverTest : GameTest
{
	// The last life lost in the lava: the game over level counts down; a key stops the count and,
	// once the try-again scene has played, the level starts again with full lives.
	[Fact]
	public void LastLifeLostCountsDownAndAKeyRetriesTheLevelWithFullLives()
	{
		PlayerManager player = PlayAt(-4f);
		SceneInfo.GetInstance().lives = 1;
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => player.IsPlayerDead(), 120));
		Input.SetKeyHeld(KeyCode.A, false);
		Assert.Equal(0, SceneInfo.GetInstance().lives);
		Assert.True(WaitUntil(() => ScreenText().Contains("10"), 60f));
		Assert.Equal(LevelNames.WLD9_0_GAME_OVER, LevelLoader.GetInstance().GetCurrentLevel().level);
		Assert.Equal(LevelNames.WLD1_LVL1, GameOverMenu.lastLevelLoaded);
		Seconds(1f);
		Assert.Contains("9", ScreenText());

		Press(KeyCode.Return);
		Assert.DoesNotContain("9", ScreenText());
		Assert.Equal(4, SceneInfo.GetInstance().lives);
		Seconds(5.5f);
		Assert.Equal(LevelNames.WLD9_0_GAME_OVER, LevelLoader.GetInstance().GetCurrentLevel().level);
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded() && LevelLoader.GetInstance().GetCurrentLevel().level == LevelNames.WLD1_LVL1, 60f));
		Assert.Equal(4, SceneInfo.GetInstance().lives);
		Assert.Equal(4, player.health);
	}

	// With no key pressed, the count goes down to nothing and the main menu comes back.
	[Fact]
	public void WithoutAKeyTheCountEndsInTheMainMenu()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		StaticLoader.GetInstance().LoadLevel(LevelNames.WLD9_0_GAME_OVER);
		Assert.True(WaitUntil(() => ScreenText().Contains("10"), 60f));
		Seconds(9.5f);
		Assert.Contains("1", ScreenText());
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(WaitUntil(() => Application.loadedLevelName == "MainMenu", 60f));
	}
}
