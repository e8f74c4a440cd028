using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class LevelEndTest : GameTest
{
	// The player walks into the level end with more SeY than the level holds, no kill, and over
	// the target time: the tally counts all the level's SeY (stamped), 0 of 1 enemy and the time
	// against the target (crossed); the best scores, the finished flag and the level's achievement
	// are in the save.
	// A key pressed while the rows count, or a direction held at the prompt, doesn't leave; a
	// button pressed at the prompt rolls the scroll up and the next level starts.
	[Fact]
	public void TheTallyCountsAgainstTheLevelSavesAndAKeyLoadsTheNextLevel()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		SceneInfo info = SceneInfo.GetInstance();
		info.seyCount = Scenes.TestLevelSey + 2;
		info.levelTime = 100f;
		LevelEnd end = WalkIntoTheEnd(player);
		float time = info.levelTime;
		Seconds(0.8f);
		Press(KeyCode.Space);
		Assert.True(RunUntil(() => end.anyKeyFader.loop, 900));
		Assert.Contains("ALL SEY FOUND!", ScreenText());
		Assert.DoesNotContain("ALL ENEMIES BEATEN!", ScreenText());

		string all = Scenes.TestLevelSey.ToString();
		Assert.Equal(new string[] { all, all, "0", "1" }, new string[] { end.seyCountText.text, end.totalSeyCountText.text, end.killCountText.text, end.totalKillCountText.text });
		Assert.Equal(StringUtils.FormatTime(time), end.timeText.text);
		Assert.Equal("01:00:00", end.ubTimeText.text);
		Assert.True(end.seyStamp.checkFader.IsFadedIn());
		Assert.True(end.warriorStamp.failFade.IsFadedIn());
		Assert.False(end.warriorStamp.checkFader.IsFadedIn());
		Assert.True(end.timeStamp.failFade.IsFadedIn());
		Assert.True(Achieved(Achievements.FIRST_DRUNKEN_MASTER));
		Assert.False(Achieved(Achievements.FIRST_WARRIOR));
		Assert.False(Achieved(Achievements.FIRST_MASTER_OF_TIME));
		Assert.True(WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 30f));
		SaveData.SaveLevelData saved = SaveData.Load(0).GetLevelData(LevelNames.WLD1_LVL1);
		Assert.True(saved.isFinished);
		Assert.Equal(Scenes.TestLevelSey, saved.seyCount);
		Assert.Equal(0, saved.killCount);
		Assert.Equal(time, saved.time);

		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(0.5f);
		Input.SetKeyHeld(KeyCode.D, false);
		Frames(1);
		Assert.True(end.scroll.active);
		Assert.False(player.AreControlsEnabled());
		Press(KeyCode.Space);
		Assert.True(RunUntil(() => Playing(LevelNames.WLD1_LVL2), 300));
	}

	// A finish worse than the last one loses nothing: a slot keeps the best of each count and
	// the shortest time over every finish; a level is complete once all its SeY and enemies were
	// got, even over two finishes.
	[Fact]
	public void TheSaveKeepsTheBestOfEveryFinish()
	{
		StaticLoader loader = SlotInGame();
		int sey = loader.levels.descriptions[(int)LevelNames.WLD1_LVL1].seyCount;
		loader.currentLevel = LevelNames.WLD1_LVL1;
		loader.SetHighScore(sey - 1, 1, 50f);
		SaveData.SaveLevelData saved = loader.GetSaveLevelData();
		Assert.True(saved.isFinished);
		Assert.False(saved.isComplete);

		loader.SetHighScore(Scenes.TestLevelSey, 0, 70f);
		Assert.Equal(Scenes.TestLevelSey, saved.seyCount);
		Assert.Equal(1, saved.killCount);
		Assert.Equal(50f, saved.time);
		Assert.True(saved.isComplete);

		loader.SetHighScore(0, 0, 40f);
		Assert.Equal(40f, saved.time);
		Assert.Equal(160f, loader.GetSaveData().totalTime);
	}

	// The all-levels achievements wait for every playable level: one perfect level gives none of
	// them (the levels not played yet have no time), the last perfect one gives all three.
	[Fact]
	public void EveryLevelAchievementsWaitForTheLastLevel()
	{
		StaticLoader loader = SlotInGame();
		Levels.LevelDescription[] levels = loader.levels.descriptions;
		loader.currentLevel = LevelNames.WLD1_LVL1;
		loader.SetHighScore(levels[1].seyCount, levels[1].enemyCount, 10f);
		Assert.False(Achieved(Achievements.ALL_SEY));
		Assert.False(Achieved(Achievements.ALL_WARRIOR));
		Assert.False(Achieved(Achievements.ALL_MASTER_OF_TIME));

		for (int i = 0; i < StaticLoader.playableLevelCount; i++)
		{
			loader.currentLevel = (LevelNames)i;
			loader.SetHighScore(levels[i].seyCount, levels[i].enemyCount, 10f);
		}
		Assert.True(Achieved(Achievements.ALL_SEY));
		Assert.True(Achieved(Achievements.ALL_WARRIOR));
		Assert.True(Achieved(Achievements.ALL_MASTER_OF_TIME));
	}

	// Chapter 3 ended without dying is an achievement of its own, given as the end starts.
	[Fact]
	public void ChapterThreeEndedWithoutDyingIsAnAchievement()
	{
		StaticLoader loader = SlotInGame();
		loader.LoadLevel(LevelNames.WLD1_LVL3);
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded(), 60f));
		Find<LevelEnd>().Go();
		Frames(1);
		Assert.True(Achieved(Achievements.MASTER_OF_UNDERWATER));
	}

	StaticLoader SlotInGame()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		return StaticLoader.GetInstance();
	}

	// The player put just before the level end and walked in; returns once the scroll is out.
	LevelEnd WalkIntoTheEnd(PlayerManager player)
	{
		LevelEnd end = Find<LevelEnd>();
		player.controller.transform.position = end.transform.position + new Vector3(-2f, -1.4f, 0f);
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => end.textParent.active, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		return end;
	}

	static bool Playing(LevelNames level)
	{
		EditableLevel current = LevelLoader.GetInstance().GetCurrentLevel();
		return current != null && current.level == level;
	}

	static bool Achieved(Achievements id)
	{
		IAchievementDescription description;
		IAchievement achievement;
		SocialManager.Instance.FetchAchievementData(id, out description, out achievement);
		return achievement != null && achievement.completed;
	}
}
