using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTest : GameTest
{
	// In play, a SeY picked up counts towards its achievement and the first hammer slam completes
	// one, which pops up with its title; both are in the slot when the game is started again.
	[Fact]
	public void ProgressFromPlayIsKeptInTheSlotAndACompletionPopsUp()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Assert.IsType<LocalPlatform>(Social.Active);
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => SceneInfo.GetInstance().seyCount == 1, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.Equal(100.0 / 4000.0, Achievement(Achievements.LOT_OF_SEY).percentCompleted, 6);

		Press(KeyCode.Space);
		Frames(10);
		Input.SetKeyHeld(KeyCode.S, true);
		Press(KeyCode.Mouse0);
		Input.SetKeyHeld(KeyCode.S, false);
		HUDShowAchievement popup = Find<HUDShowAchievement>();
		Assert.Equal(Localization.GetString(Scenes.AchievementTitleId(Achievements.FIRST_HAMMER)), popup.titleText.text);
		Assert.True(popup.appearAnimation["AchievementAppear"].enabled);
		Assert.True(WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 30f));

		Scenes.Setup();
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
		Assert.True(Achievement(Achievements.FIRST_HAMMER).completed);
		Assert.Equal(100.0 / 4000.0, Achievement(Achievements.LOT_OF_SEY).percentCompleted, 6);
	}

	// The achievements screen of the game menu shows them three a page, down to the last page:
	// localised title and description, the percent of one under way, a hidden one masked.
	[Fact]
	public void TheAchievementsScreenPagesThroughThemAll()
	{
		ToTheAchievementsScreen();
		MenuElementAchievementListAchievement[] rows = Rows();
		Assert.Equal(3, rows.Length);
		Assert.Equal(Text(Achievements.FIRST_HAMMER, 0), rows[0].titleText.text);
		Assert.Equal(Text(Achievements.FIRST_HAMMER, 1), rows[0].descriptionText.text);
		Assert.Equal("", rows[0].percentageText.text);
		Assert.Equal(Text(Achievements.FIRST_DRUNKEN_MASTER, 2), rows[1].descriptionText.text);

		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.DownArrow);
		rows = Rows();
		Assert.Equal(Text(Achievements.LOT_OF_SEY, 0), rows[0].titleText.text);
		Assert.Equal("50 %", rows[0].percentageText.text);

		MenuPress(KeyCode.DownArrow);
		rows = Rows();
		Assert.Equal(Localization.GetString(2010), rows[1].titleText.text);
		Assert.Equal(rows[1].hiddenAchievementIcon, rows[1].iconRenderer.material.mainTexture);
		Assert.Equal(Text(Achievements.MASTER_OF_UNDERWATER, 0), rows[2].titleText.text);

		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.DownArrow);
		rows = Rows();
		Assert.Equal(2, rows.Length);
		Assert.Equal(Localization.GetString(2010), rows[1].titleText.text);
	}

	// Paging up from the first page or down from the last one stays where it is.
	[Fact]
	public void PagingPastEitherEndStaysOnThePage()
	{
		ToTheAchievementsScreen();
		MenuElementAchievementList list = Find<MenuElementAchievementList>();
		Press(KeyCode.UpArrow);
		Assert.False(list.upPulse.isPulsing());
		Assert.Equal(Text(Achievements.FIRST_HAMMER, 0), Rows()[0].titleText.text);

		for (int i = 0; i < 5; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		Press(KeyCode.DownArrow);
		Assert.False(list.downPulse.isPulsing());
		Assert.Equal(2, Rows().Length);
		Press(KeyCode.UpArrow);
		Assert.True(list.upPulse.isPulsing());
		Assert.Equal(3, Rows().Length);
	}

	// Completions met at once pop up one after the other; one already complete doesn't pop up
	// again.
	[Fact]
	public void CompletionsPopUpInTurnAndOnlyOnce()
	{
		SlotInGame();
		HUDShowAchievement popup = Find<HUDShowAchievement>();
		SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_WARRIOR);
		SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_DRUNKEN_MASTER);
		Assert.Equal(Text(Achievements.FIRST_WARRIOR, 0), popup.titleText.text);
		Assert.DoesNotContain(popup.titleText.text, ScreenText());
		Seconds(1f);
		Assert.Contains(popup.titleText.text, ScreenText());
		Seconds(2.1f);
		Assert.Equal(Text(Achievements.FIRST_DRUNKEN_MASTER, 0), popup.titleText.text);
		Seconds(3.1f);
		// Each pop-up leaves the screen once its clip is over.
		Assert.DoesNotContain(popup.titleText.text, ScreenText());
		AnimationState appear = popup.appearAnimation["AchievementAppear"];
		Assert.False(appear.enabled);
		SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_WARRIOR);
		Frames(1);
		Assert.False(appear.enabled);
	}

	// Counted achievements add each report up to their target: 4000 SeY complete the SeY one.
	[Fact]
	public void CountedProgressCompletesAtItsTarget()
	{
		SlotInGame();
		HUDShowAchievement popup = Find<HUDShowAchievement>();
		SocialManager.Instance.OnAchievementProgress(Achievements.LOT_OF_SEY, 3999);
		Assert.False(Achievement(Achievements.LOT_OF_SEY).completed);
		Assert.Equal("", popup.titleText.text);
		SocialManager.Instance.OnAchievementProgress(Achievements.LOT_OF_SEY, 1);
		Assert.True(Achievement(Achievements.LOT_OF_SEY).completed);
		Assert.Equal(Text(Achievements.LOT_OF_SEY, 0), popup.titleText.text);
	}

	// Before a slot is chosen there is nowhere to store a completion: none is kept or shown, and
	// reports go through again once a slot is loaded.
	[Fact]
	public void WithoutASlotNothingIsStored()
	{
		Load("Game");
		Frames(1);
		HUDShowAchievement popup = Find<HUDShowAchievement>();
		SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_HAMMER);
		Assert.Equal("", popup.titleText.text);
		StaticLoader.GetInstance().LoadSlot(0);
		Assert.Null(Achievement(Achievements.FIRST_HAMMER));
		SocialManager.Instance.OnAchievementComplete(Achievements.FIRST_HAMMER);
		Assert.True(Achievement(Achievements.FIRST_HAMMER).completed);
	}

	// A name that is no achievement (as the debug window's "ACV1") is refused and nothing is
	// stored for it; a report without a callback is taken too.
	[Fact]
	public void AnUnknownAchievementIsRefusedAndNothingIsStored()
	{
		SlotInGame();
		bool? reported = null;
		Social.Active.ReportProgress("ACV1", 100, delegate(bool ok) { reported = ok; });
		Assert.False(reported);
		Assert.Empty(StaticLoader.GetInstance().GetSaveData().achievements);
		Social.Active.ReportProgress(Achievements.FIRST_HAMMER.ToString(), 100, null);
		Assert.Equal(Achievements.FIRST_HAMMER, Assert.Single(StaticLoader.GetInstance().GetSaveData().achievements).id);
	}

	void SlotInGame()
	{
		Load("Game");
		Frames(1);
		StaticLoader.GetInstance().LoadSlot(0);
	}

	// Slot 1 holding the hammer achievement and half the SeY one, then its game menu's
	// achievements screen.
	void ToTheAchievementsScreen()
	{
		SaveData data = SaveData.Load(0);
		WaitUntil(() => !data.IsBusy(), 30f);
		data.ReportProgress(Achievements.FIRST_HAMMER, 100);
		data.ReportProgress(Achievements.LOT_OF_SEY, 50);
		data.Save();
		WaitUntil(() => !data.IsBusy(), 30f);
		StartToSlotSelect();
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		Assert.Equal("List", Focused());
	}

	// The rows of the page shown, top to bottom.
	static MenuElementAchievementListAchievement[] Rows()
	{
		MenuElementAchievementListAchievement[] rows = (MenuElementAchievementListAchievement[])UnityEngine.Object.FindObjectsOfType(typeof(MenuElementAchievementListAchievement));
		Array.Sort(rows, (a, b) => a.transform.localPosition.z.CompareTo(b.transform.localPosition.z));
		return rows;
	}

	// An achievement's title (0), achieved (1) or unachieved (2) description.
	static string Text(Achievements id, int which)
	{
		return Localization.GetString(Scenes.AchievementTitleId(id) + which);
	}

	static IAchievement Achievement(Achievements id)
	{
		IAchievementDescription description;
		IAchievement achievement;
		SocialManager.Instance.FetchAchievementData(id, out description, out achievement);
		return achievement;
	}
}
