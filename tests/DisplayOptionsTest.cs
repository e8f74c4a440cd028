/*
 * Drives the display options, the first entry under Options. Resolution, quality and full-screen
 * edits are held until Apply, applied after a wait with a message, saved to PlayerPrefs and read
 * back on a new start. Leaving with pending edits asks first.
 */
using UnityEngine;
using Xunit;

public class DisplayOptionsTest : GameTest
{
	void StartToDisplayOptions()
	{
		StartToSlotSelect();
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.Return);
	}

	[Fact]
	public void ResolutionQualityAndFullScreenAreAppliedAndKept()
	{
		StartToDisplayOptions();
		Assert.Contains("1920x1080", ScreenText());
		Assert.Contains("GOOD", ScreenText());
		// Left on resolution goes from 1920x1080 to 1600x900, two lefts on quality go from GOOD to
		// FAST (level 1), and Enter on the next row turns full screen off. The screen stays 1920
		// wide until Apply.
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.DownArrow);
		Assert.Contains("1600x900", ScreenText());
		Assert.Contains("FAST", ScreenText());
		Assert.Equal(1920, Screen.width);

		// Apply shows a message that is gone within three seconds; by then the new mode is live
		// and focus is back on Apply.
		MenuPress(KeyCode.Return);
		Assert.Contains("APPLYING THE CHANGES...", ScreenText());
		Seconds(3f);
		Assert.DoesNotContain("APPLYING THE CHANGES...", ScreenText());
		Assert.Equal("Apply", Focused());
		Assert.Equal(1600, Screen.width);
		Assert.Equal(900, Screen.height);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1600, PlayerPrefs.GetInt("ScreenWidth"));
		Assert.Equal(0, PlayerPrefs.GetInt("ScreenFullScreen"));
		Assert.Equal(1, PlayerPrefs.GetInt("qualityLevel"));

		Scenes.Setup();
		StartToSlotSelect();
		Assert.Equal(1600, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1, QualitySettings.GetQualityLevel());

		// A level's camera follows the saved quality: FAST has glow and no noise.
		StartLevel(LevelNames.WLD1_LVL1);
		Seconds(1f);
		Assert.True(Camera.main.GetComponent<GlowEffect>().enabled);
		Assert.False(Camera.main.GetComponent<NoiseEffect>().enabled);
	}

	[Fact]
	public void LeavingWithUnappliedChangesAsksAndNoDropsThem()
	{
		StartToDisplayOptions();
		MenuPress(KeyCode.Escape);
		Assert.Contains("LANGUAGE", ScreenText());

		MenuPress(KeyCode.Return);
		// Escape asks only after an edit; without one it leaves at once, as above. No, the focused
		// default, drops the edit: the screen stays 1920 wide, and reopening shows 1920x1080
		// again.
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.Escape);
		Assert.Contains("APPLY THE CHANGES BEFORE LEAVING?", ScreenText());
		MenuPress(KeyCode.Return);
		Seconds(3f);
		Assert.Contains("LANGUAGE", ScreenText());
		Assert.Equal(1920, Screen.width);
		MenuPress(KeyCode.Return);
		Assert.Contains("1920x1080", ScreenText());
	}

	[Fact]
	public void YesOnLeavingAppliesThenLeaves()
	{
		StartToDisplayOptions();
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.Escape);
		// Right moves the prompt's focus to Yes, which applies the edit and then returns to the
		// options list.
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.Return);
		Assert.Contains("APPLYING THE CHANGES...", ScreenText());
		Seconds(3f);
		Assert.Equal(1600, Screen.width);
		Assert.Contains("LANGUAGE", ScreenText());
		Assert.DoesNotContain("1600x900", ScreenText());
	}
}
