using UnityEngine;
using Xunit;

public class DebugToolsTest : GameTest
{
	public override void Dispose()
	{
		StaticLoader.debugMode = false;
		base.Dispose();
	}

	[Fact]
	public void InDebugModeFOpensTheTesterWindowThatUnlocksAllLevels()
	{
		StartToSlotSelect();
		StaticLoader.GetInstance().LoadSlot(0);
		StaticLoader.debugMode = true;
		Press(KeyCode.F);
		Assert.Contains("Detect enemies", ScreenText());
		GUI.ClickButton("Save slot");
		Frames(2);
		// The save is written by a thread of its own.
		WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 5f);
		Assert.Contains("Unlock all levels", ScreenText());

		GUI.ClickButton("Unlock all levels");
		Frames(1);
		WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 5f);
		Assert.True(SaveData.Load(0).GetLevelData(LevelNames.WLD1_LVL9).isFinished);
	}

	// The corners a debug window can be put in: GUI counts y from the top of the screen.
	[Fact]
	public void AWindowPutInARightCornerLandsThere()
	{
		Load("Game");
		Frames(1);
		Rect window = new Rect(20, 20, 250, 100);
		float right = Camera.main.pixelWidth - 250;
		Assert.Equal(new Rect(right, 0, 250, 100), UnityGuiUtils.AlignWindowUpperRight(window));
		Assert.Equal(new Rect(right, Camera.main.pixelHeight - 100, 250, 100), UnityGuiUtils.AlignWindowLowerRight(window));
	}

	// The coin a player took shows on the tester window's level page.
	[Fact]
	public void TesterWindowCountsTheCoinTaken()
	{
		PlayerManager player = PlayAt(13f);
		player.controller.transform.position = new Vector3(14f, 0.1f, 0f);
		Frames(2);
		StaticLoader.debugMode = true;
		Press(KeyCode.F);
		GUI.ClickButton("Level debug");
		Frames(2);
		Assert.Contains("Coin x1", ScreenText());
	}

	[Fact]
	public void InDebugModeAPlayedLevelShowsTheFpsAndHudAsToldAndLChangesTheLight()
	{
		StaticLoader.debugMode = true;
		PlayTestLevel();
		Seconds(1f);
		Assert.Contains(BuildInfo.version, ScreenText());
		Assert.Contains(ScreenText(), t => t.Contains(" FPS ["));
		Press(KeyCode.F);
		GUI.ClickButton("Level debug");
		Frames(1);
		GUI.ClickButton("Hide FPS");
		Frames(1);
		Assert.DoesNotContain(BuildInfo.version, ScreenText());
		Assert.DoesNotContain(ScreenText(), t => t.Contains(" FPS ["));
		GUI.ClickButton("Show FPS");
		Frames(1);
		Assert.Contains(BuildInfo.version, ScreenText());

		// Show HUD brings back what Hide HUD took off, and only that: no pause screen wakes.
		string seyCount = Find<HUDShowCollectibleCount>().riceCountText.text;
		int shown = ScreenText().Count;
		GUI.ClickButton("Hide HUD");
		Frames(1);
		Assert.Equal(shown - 3, ScreenText().Count);
		GUI.ClickButton("Show HUD");
		Frames(1);
		Assert.Equal(shown, ScreenText().Count);
		Assert.Contains(seyCount, ScreenText());

		Light light = Find<LightChanger>().targetLight;
		Color first = light.color;
		Press(KeyCode.L);
		Seconds(1.5f);
		Assert.NotEqual(first, light.color);
	}

	[Fact]
	public void WithoutDebugModeFOpensNothing()
	{
		StartToSlotSelect();
		Press(KeyCode.F);
		Assert.DoesNotContain("Detect enemies", ScreenText());
	}
}
