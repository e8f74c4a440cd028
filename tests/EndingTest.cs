using UnityEngine;
using Xunit;

public class EndingTest : GameTest
{
	readonly int seyNeeded = StaticLoader.seyCountNeededToWin;

	public override void Dispose()
	{
		StaticLoader.seyCountNeededToWin = seyNeeded;
		base.Dispose();
	}

	// The player reaches the end of the last playable level with a slot holding every SeY (the
	// win is set at what the test levels hold): the winning ending follows, its sentence comes
	// in, then the credits scroll up and the main menu comes back.
	[Fact]
	public void TheLastLevelLeadsToTheEndingThenTheCreditsScrollToTheMainMenu()
	{
		StaticLoader loader = SlotInGame();
		StaticLoader.seyCountNeededToWin = Scenes.TestLevelSey * StaticLoader.playableLevelCount;
		for (int i = 0; i < StaticLoader.playableLevelCount; i++)
		{
			loader.GetSaveData().GetLevelData((LevelNames)i).seyCount = Scenes.TestLevelSey;
		}
		loader.LoadLevel(LevelNames.WLD1_LVL9);
		Assert.True(RunUntil(() => LevelLoader.GetInstance().IsLevelLoaded(), 300));
		LevelEnd end = Find<LevelEnd>();
		PlayerManager.GetInstance().controller.transform.position = end.transform.position + new Vector3(0f, -1.4f, 0f);

		Assert.True(RunUntil(() => Find<Credits>() != null, 300));
		Credits credits = Find<Credits>();
		Assert.Equal(LevelNames.WLD9_END_WIN, Find<EditableLevel>().level);
		Assert.True(RunUntil(() => credits.winFaders[0].IsFadedIn() && credits.looseFaders[0].IsFadedOut(), 120));
		Assert.Contains(Localization.GetString(3916).ToUpper(), ScreenText());
		Assert.Equal(0f, credits.scrollParent.localPosition.y);

		Seconds(5f);
		Assert.True(credits.scrollParent.localPosition.y > 1f);
		Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu", 900));
	}

	// The total counts each level's SeY only up to what the level holds: a slot claiming more
	// in one level still falls short, and the losing ending follows the last level.
	[Fact]
	public void TooFewSeYOverTheLevelsLeadToTheLosingEnding()
	{
		StaticLoader loader = SlotInGame();
		StaticLoader.seyCountNeededToWin = Scenes.TestLevelSey * StaticLoader.playableLevelCount;
		loader.GetSaveData().GetLevelData(LevelNames.WLD1_LVL1).seyCount = 1000;
		loader.currentLevel = LevelNames.WLD1_LVL9;
		loader.LoadNextLevel();

		Assert.True(RunUntil(() => Find<Credits>() != null, 300));
		Credits credits = Find<Credits>();
		Assert.Equal(LevelNames.WLD9_END_LOOSE, Find<EditableLevel>().level);
		Assert.True(RunUntil(() => credits.looseFaders[0].IsFadedIn() && credits.winFaders[0].IsFadedOut(), 120));
	}

	StaticLoader SlotInGame()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		return StaticLoader.GetInstance();
	}
}
