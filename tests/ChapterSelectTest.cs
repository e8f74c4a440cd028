/*
 * Writes save slot 1 directly through SaveData with its first two levels finished, then drives the
 * chapter select. The tests check the best results shown, the lock on the chapter after the first
 * unfinished one, and which level Enter or Play loads.
 */
using UnityEngine;
using Xunit;

public class ChapterSelectTest : GameTest
{
	// Slot 1 with the prologue and chapter 1 finished, then the chapter select of its game menu.
	void StartToChapterSelect()
	{
		// SaveData loads and saves in the background. Polling IsBusy before touching levelData,
		// and again after Save, keeps the menu from reading the slot before the save has
		// completed.
		SaveData data = SaveData.Load(0);
		while (data.IsBusy())
		{
			System.Threading.Thread.Sleep(5);
		}
		for (int i = 0; i < 2; i++)
		{
			data.levelData[i].isFinished = true;
			data.levelData[i].killCount = 999;
			data.levelData[i].seyCount = 30;
			// 75.5 seconds is 1 minute 15.5 seconds, shown on screen as 01:15:50 in minutes,
			// seconds and hundredths.
			data.levelData[i].time = 75.5f;
		}
		data.Save();
		while (data.IsBusy())
		{
			System.Threading.Thread.Sleep(5);
		}
		StartToSlotSelect();
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
	}

	[Fact]
	public void FinishedChaptersShowTheirBestAndTheFirstUnfinishedOneIsPlayed()
	{
		StartToChapterSelect();
		MenuElementChapterSelect chapter = Find<MenuElementChapterSelect>();
		Assert.Equal("PROLOGUE", chapter.title.text);
		Assert.Contains("01:15:50", ScreenText());
		Assert.Contains("30/" + StaticLoader.GetInstance().levels.descriptions[0].seyCount, ScreenText());
		Assert.True(chapter.enemyPerfect.active);

		// Two right presses from the prologue reach chapter 2, index 2 in levelTextures. It is
		// unfinished, so it shows no time and no perfect mark, but it can be played.
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.RightArrow);
		Assert.Equal("CHAPTER 2", chapter.title.text);
		Assert.DoesNotContain("01:15:50", ScreenText());
		Assert.False(chapter.enemyPerfect.active);
		Assert.Equal(chapter.levelTextures[2], chapter.levelTexturesRenderer.material.mainTexture);

		MenuPress(KeyCode.Return);
		Assert.Equal(LevelNames.WLD1_LVL2, StaticLoader.GetInstance().currentLevel);
		Assert.True(WaitUntil(() => Application.loadedLevelName == "Game", 5f));
	}

	[Fact]
	public void ALockedChapterIsRefused()
	{
		StartToChapterSelect();
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.RightArrow);
		}
		MenuElementChapterSelect chapter = Find<MenuElementChapterSelect>();
		Assert.Equal("CHAPTER 3", chapter.title.text);
		Assert.Equal("LOCKED", chapter.subTitle.text);
		Assert.Equal(chapter.lockedTexture, chapter.levelTexturesRenderer.material.mainTexture);

		// Enter on a locked chapter loads nothing: a second later the main menu is still up with
		// the chapter element focused.
		MenuPress(KeyCode.Return);
		Seconds(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("Chapter", Focused());
	}

	[Fact]
	public void ThePlayButtonLoadsTheChapterShown()
	{
		StartToChapterSelect();
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.DownArrow);
		Assert.Equal("Play", Focused());
		MenuPress(KeyCode.Return);
		Assert.Equal(LevelNames.WLD1_LVL1, StaticLoader.GetInstance().currentLevel);
		Assert.True(WaitUntil(() => Application.loadedLevelName == "Game", 5f));
	}
}
