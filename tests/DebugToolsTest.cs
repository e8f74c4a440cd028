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
		// A save asked for while the last one is finishing its write is lost (SaveData.Save).
		WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 5f);
		Assert.Contains("Unlock all levels", ScreenText());

		GUI.ClickButton("Unlock all levels");
		Frames(1);
		WaitUntil(() => !StaticLoader.GetInstance().GetSaveData().IsBusy(), 5f);
		Assert.True(SaveData.Load(0).GetLevelData(LevelNames.WLD1_LVL9).isFinished);
	}

	[Fact]
	public void WithoutDebugModeFOpensNothing()
	{
		StartToSlotSelect();
		Press(KeyCode.F);
		Assert.DoesNotContain("Detect enemies", ScreenText());
	}
}
