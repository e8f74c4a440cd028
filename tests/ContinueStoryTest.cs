using UnityEngine;
using Xunit;

public class ContinueStoryTest : GameTest
{
	// "Continue" from the main menu with a new slot: the Game scene replaces the menu behind the
	// loading screen, the first level is added and started, and the loading screen goes.
	[Fact]
	public void ContinueLoadsTheGameWithTheFirstUnfinishedLevel()
	{
		Load("MainMenu");
		Frames(2);
		StaticLoader.GetInstance().LoadSlot(0);
		StaticLoader.GetInstance().ContinueStory();
		Assert.True(WaitUntil(() => Application.loadedLevelName == "Game", 60f));
		Assert.True(LoadingScreen.GetInstance().IsFadedIn());
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded(), 60f));
		Seconds(1f);
		EditableLevel level = LevelLoader.GetInstance().GetCurrentLevel();
		Assert.Equal(LevelNames.WLD0_STY1, level.level);
		Assert.Same(level, PlayerManager.GetInstance().level);
		Assert.True(LoadingScreen.GetInstance().IsFadedOut());
	}

	// Finished levels are passed over.
	[Fact]
	public void ContinueSkipsTheFinishedLevels()
	{
		StaticLoader loader = SlotInGame();
		for (int i = 0; i < 3; i++)
		{
			loader.GetSaveData().GetLevelData((LevelNames)i).isFinished = true;
		}
		loader.ContinueStory();
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded(), 60f));
		Assert.Equal(LevelNames.WLD1_LVL3, LevelLoader.GetInstance().GetCurrentLevel().level);
	}

	// With every playable level finished, continue replays the last one rather than going on to
	// the game over level or an ending.
	[Fact]
	public void ContinueStopsAtTheLastPlayableLevel()
	{
		StaticLoader loader = SlotInGame();
		for (int i = 0; i < StaticLoader.playableLevelCount; i++)
		{
			loader.GetSaveData().GetLevelData((LevelNames)i).isFinished = true;
		}
		loader.ContinueStory();
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded(), 60f));
		Assert.Equal(LevelNames.WLD1_LVL9, LevelLoader.GetInstance().GetCurrentLevel().level);
	}

	// Without a slot there is no story to go on with: nothing is loaded.
	[Fact]
	public void ContinueWithoutASlotLoadsNothing()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().ContinueStory();
		Seconds(1f);
		Assert.Null(Find<EditableLevel>());
		Assert.DoesNotContain(log, l => l.StartsWith("Error"));
	}

	StaticLoader SlotInGame()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		return StaticLoader.GetInstance();
	}
}
