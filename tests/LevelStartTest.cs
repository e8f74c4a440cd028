using UnityEngine;
using Xunit;

public class LevelStartTest : GameTest
{
	// A level starts: its scene is added to the Game scene, the player stands on the floor at the
	// spawn point, and while the title and name show, controls are locked and the clock stands
	// still. Then the title goes, the HUD fades in, controls come back and the clock runs.
	[Fact]
	public void LevelShowsItsTitleThenHandsOverToThePlayer()
	{
		PlayerManager player = StartLevel(LevelNames.WLD1_LVL1);
		Seconds(1f);
		EditableLevel level = LevelLoader.GetInstance().GetCurrentLevel();
		string title = Localization.GetString(Scenes.LevelTitleId(LevelNames.WLD1_LVL1)).ToUpper();
		Assert.Equal(LevelNames.WLD1_LVL1, level.level);
		Assert.Equal(level.spawnPoint.position.x, player.controller.transform.position.x, 2);
		Assert.True(player.IsGrounded());
		Assert.Contains(title, ScreenText());
		Assert.False(player.AreControlsEnabled());
		Assert.Equal(0f, SceneInfo.GetInstance().levelTime);
		Assert.False(SceneInfo.GetInstance().timerRenderers[0].enabled);

		Seconds(3.5f);
		Assert.DoesNotContain(title, ScreenText());
		Assert.True(player.AreControlsEnabled());
		Assert.True(SceneInfo.GetInstance().levelTime > 0f);
		Assert.True(HUDShowCollectibleCount.GetInstance().faders[0].IsFadedIn());
	}

	// The level clock is shown only in a level finished before.
	[Fact]
	public void FinishedLevelShowsTheClock()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		StaticLoader.GetInstance().GetSaveData().GetLevelData(LevelNames.WLD1_LVL1).isFinished = true;
		StaticLoader.GetInstance().LoadLevel(LevelNames.WLD1_LVL1);
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded() && Find<LevelBegin>() == null, 60f));
		Assert.True(SceneInfo.GetInstance().timerRenderers[0].enabled);
		// The HUD fades in once the title is gone.
		Seconds(0.6f);
		Assert.Contains(Find<HUDShowTimer>().text.text, ScreenText());
	}

	// Pause pressed during the title is ignored; once the level is under way it pauses.
	[Fact]
	public void PauseWaitsForTheTitleToEnd()
	{
		StartLevel(LevelNames.WLD1_LVL1);
		Seconds(1f);
		Press(KeyCode.Escape);
		Assert.False(PauseMenu.IsPaused());
		Assert.Equal(1f, Time.timeScale);
		Seconds(3.5f);
		Press(KeyCode.Escape);
		Assert.True(PauseMenu.IsPaused());
	}

	// The next level starts afresh: the last level's SeY and checkpoint are gone and the player
	// starts at the new level's spawn point.
	[Fact]
	public void NextLevelStartsAfresh()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(1.5f);
		player.controller.transform.position = new Vector3(22f, 0.1f, 0f);
		Seconds(1f);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(SceneInfo.GetInstance().seyCount > 0);
		Assert.NotNull(SceneInfo.GetInstance().lastCheckpoint);

		StaticLoader.GetInstance().LoadNextLevel();
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().GetCurrentLevel() != null && LevelLoader.GetInstance().GetCurrentLevel().level == LevelNames.WLD1_LVL2, 60f));
		EditableLevel level = LevelLoader.GetInstance().GetCurrentLevel();
		Assert.Equal(LevelNames.WLD1_LVL2, level.level);
		Assert.Equal(0, SceneInfo.GetInstance().seyCount);
		Assert.Null(SceneInfo.GetInstance().lastCheckpoint);
		Assert.Equal(level.spawnPoint.position.x, player.controller.transform.position.x, 1);
	}
}
