using UnityEngine;
using Xunit;

public class EndingTest : GameTest
{
	// The levels hold just the SeY the winning ending needs: a player who jumps for every SeY of a
	// test level (a pile and its enemy's drop among them) gets its whole count, and the boat boss's level holds its own
	// in its arena.
	[Fact]
	public void TheLevelsHoldTheSeyTheWinNeeds()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		int total = 0;
		foreach (Levels.LevelDescription d in StaticLoader.GetInstance().levels.descriptions)
		{
			total += d.seyCount;
		}
		Assert.Equal(StaticLoader.seyCountNeededToWin, total);
		// Its enemy's drop among them.
		Picanno picanno = Find<Picanno>();
		GameObject drop = picanno.drops[0].drop;
		player.controller.transform.position = new Vector3(picanno.transform.position.x - 2f, 0.1f, 0f);
		Press(KeyCode.D, 3);
		Press(KeyCode.Mouse0);
		Assert.True(RunUntil(() => drop.active, 60));
		foreach (Collectible c in Object.FindObjectsOfType(typeof(Collectible)))
		{
			if (c.collectibleType == Collectible.CollectibleType.Sey)
			{
				JumpFor(player, c);
			}
		}
		Assert.Equal(Scenes.LevelSey(LevelNames.WLD1_LVL1), SceneInfo.GetInstance().seyCount);

		player = PlayUntilControls(LevelNames.WLD1_LVL8);
		JumpFor(player, GameObject.Find("SeYPile").GetComponent<Collectible>());
		Assert.Equal(Scenes.LevelSey(LevelNames.WLD1_LVL8), SceneInfo.GetInstance().seyCount);
	}

	void JumpFor(PlayerManager player, Collectible sey)
	{
		int before = SceneInfo.GetInstance().seyCount;
		player.controller.transform.position = new Vector3(sey.transform.position.x, 0.1f, 0f);
		Frames(5);
		Press(KeyCode.Space, 10);
		Assert.True(RunUntil(() => SceneInfo.GetInstance().seyCount > before, 60));
		Assert.True(RunUntil(() => player.IsGrounded(), 120));
	}

	// A new game whose slot holds what a player who took every SeY of every level has: at the end
	// of the last playable level the winning ending follows, its sentence comes in, then the
	// credits scroll up and the main menu comes back.
	[Fact]
	public void TheLastLevelLeadsToTheEndingThenTheCreditsScrollToTheMainMenu()
	{
		StaticLoader loader = NewGameWithEverySey();
		loader.LoadLevel(LevelNames.WLD1_LVL9);
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().IsLevelLoaded() && Find<EditableLevel>().level == LevelNames.WLD1_LVL9, 30f));
		LevelEnd end = Find<LevelEnd>();
		PlayerManager.GetInstance().controller.transform.position = end.transform.position + new Vector3(0f, -1.4f, 0f);

		Assert.True(WaitUntil(() => Find<Credits>() != null, 60f));
		Credits credits = Find<Credits>();
		Assert.Equal(LevelNames.WLD9_END_WIN, Find<EditableLevel>().level);
		Assert.True(RunUntil(() => credits.winFaders[0].IsFadedIn() && credits.looseFaders[0].IsFadedOut(), 120));
		Assert.Equal(0f, credits.scrollParent.localPosition.y);
		string last = Localization.GetString(3916).ToUpper();
		Assert.DoesNotContain(last, ScreenText());

		// The credits scroll up to their last line, then the main menu comes.
		Assert.True(RunUntil(() => ScreenText().Contains(last), 900));
		Assert.True(WaitUntil(() => Application.loadedLevelName == "MainMenu", 60f));
	}

	// One SeY missed is one too few, even with a slot claiming more than a level holds (the total
	// counts each level's SeY only up to what it holds): the losing ending follows the last level.
	[Fact]
	public void OneSeyMissedLeadsToTheLosingEnding()
	{
		StaticLoader loader = NewGameWithEverySey();
		loader.GetSaveData().GetLevelData(LevelNames.WLD1_LVL1).seyCount = 1000;
		loader.GetSaveData().GetLevelData(LevelNames.WLD1_LVL2).seyCount--;
		loader.currentLevel = LevelNames.WLD1_LVL9;
		loader.LoadNextLevel();

		Assert.True(WaitUntil(() => Find<Credits>() != null, 60f));
		Credits credits = Find<Credits>();
		Assert.Equal(LevelNames.WLD9_END_LOOSE, Find<EditableLevel>().level);
		Assert.True(RunUntil(() => credits.looseFaders[0].IsFadedIn() && credits.winFaders[0].IsFadedOut(), 120));
	}

	StaticLoader NewGameWithEverySey()
	{
		StartToSlotSelect();
		Press(KeyCode.Return);
		Assert.True(WaitUntil(() => Application.loadedLevelName == "Game" && LevelLoader.GetInstance().IsLevelLoaded(), 30f));
		StaticLoader loader = StaticLoader.GetInstance();
		for (int i = 0; i < StaticLoader.playableLevelCount; i++)
		{
			loader.GetSaveData().GetLevelData((LevelNames)i).seyCount = Scenes.LevelSey((LevelNames)i);
		}
		return loader;
	}
}
