using UnityEngine;
using Xunit;

public class PauseTest : GameTest
{
	// The pause key stops the level: time stands still, a sound that played is paused and the
	// player doesn't move; the pause menu shows with resume first. The key again resumes it all.
	[Fact]
	public void ThePauseKeyStopsTheLevelAndResumesIt()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		SoundManager.GetInstance().PlaySFX(Build.Sound("Wind"), true);
		AudioSource sound = SoundManager.GetInstance().sfxSources[0];
		Assert.True(sound.isPlaying);
		MenuPress(KeyCode.Escape);
		Assert.True(PauseMenu.IsPaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.False(sound.isPlaying);
		Assert.Equal("Resume", Focused());
		Assert.Contains("RESUME", ScreenText());

		float time = SceneInfo.GetInstance().levelTime;
		float x = player.controller.transform.position.x;
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(0.5f);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.Equal(time, SceneInfo.GetInstance().levelTime);
		Assert.Equal(x, player.controller.transform.position.x);

		MenuPress(KeyCode.Escape);
		Assert.False(PauseMenu.IsPaused());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(sound.isPlaying);
		Assert.DoesNotContain("RESUME", ScreenText());
		Seconds(0.2f);
		Assert.True(SceneInfo.GetInstance().levelTime > time);
	}

	// Resume, options and achievements of the pause menu: the first closes the menu, the others
	// open their screen, and back comes back to the pause menu.
	[Fact]
	public void ThePauseMenuResumesAndOpensOptionsAndAchievements()
	{
		PlayUntilControls(LevelNames.WLD1_LVL1);
		MenuPress(KeyCode.Escape);
		MenuPress(KeyCode.Return);
		Assert.False(PauseMenu.IsPaused());
		Assert.Equal(1f, Time.timeScale);

		MenuPress(KeyCode.Escape);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		Assert.Equal("Display", Focused());
		Assert.Contains(Localization.GetString(3303).ToUpper(), ScreenText());
		MenuPress(KeyCode.Escape);
		Assert.Equal("Options", Focused());
		Assert.True(PauseMenu.IsPaused());

		MenuPress(KeyCode.DownArrow);
		Assert.Contains(Localization.GetString(2001).ToUpper(), ScreenText());
		MenuPress(KeyCode.Return);
		Assert.Equal("List", Focused());
		Assert.Contains(Localization.GetString(Scenes.AchievementTitleId(Achievements.FIRST_HAMMER)), ScreenText());
		MenuPress(KeyCode.Escape);
		Assert.Equal("MainMenu", Focused());
		Assert.True(PauseMenu.IsPaused());
	}

	// Back to the main menu (the last entry, with a question first) saves the slot on the way:
	// progress the slot held only in memory is on disk when the main menu shows, and time runs.
	[Fact]
	public void BackToTheMainMenuSavesFirst()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => SceneInfo.GetInstance().seyCount == 1, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 30f));
		Assert.Equal(0f, Progress(SaveData.Load(0), Achievements.LOT_OF_SEY));

		OpenTheMainMenuQuestion();
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.Return);
		Assert.True(WaitUntil(() => Application.loadedLevelName == "MainMenu", 60f));
		Assert.True(WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 30f));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(100.0 / 4000.0, Progress(SaveData.Load(0), Achievements.LOT_OF_SEY), 6);
	}

	// The main menu entry asks about the main menu; answering no leaves the game paused where it was.
	[Fact]
	public void AnsweringNoStaysInThePausedLevel()
	{
		PlayUntilControls(LevelNames.WLD1_LVL1);
		OpenTheMainMenuQuestion();
		Assert.Contains(Localization.GetString(3202).ToUpper(), ScreenText());
		Assert.DoesNotContain(Localization.GetString(3101).ToUpper(), ScreenText());
		Assert.Equal("No", Focused());
		MenuPress(KeyCode.Return);
		Seconds(1f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(PauseMenu.IsPaused());
		Assert.Equal("Quit", Focused());
	}

	void OpenTheMainMenuQuestion()
	{
		MenuPress(KeyCode.Escape);
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
	}

	static double Progress(SaveData data, Achievements id)
	{
		foreach (LocalAchievement a in data.achievements)
		{
			if (a.id == id)
			{
				return a.percentCompleted;
			}
		}
		return 0;
	}
}
