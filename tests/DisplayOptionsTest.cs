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
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.DownArrow);
		Assert.Contains("1600x900", ScreenText());
		Assert.Contains("BEAUTIFUL", ScreenText());
		Assert.Equal(1920, Screen.width);

		MenuPress(KeyCode.Return);
		Assert.Contains("APPLYING THE CHANGES...", ScreenText());
		Seconds(3f);
		Assert.DoesNotContain("APPLYING THE CHANGES...", ScreenText());
		Assert.Equal("Apply", Focused());
		Assert.Equal(1600, Screen.width);
		Assert.Equal(900, Screen.height);
		Assert.False(Screen.fullScreen);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal(1600, PlayerPrefs.GetInt("ScreenWidth"));
		Assert.Equal(0, PlayerPrefs.GetInt("ScreenFullScreen"));
		Assert.Equal(4, PlayerPrefs.GetInt("qualityLevel"));

		Scenes.Setup();
		StartToSlotSelect();
		Assert.Equal(1600, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void LeavingWithUnappliedChangesAsksAndNoDropsThem()
	{
		StartToDisplayOptions();
		MenuPress(KeyCode.Escape);
		Assert.Contains("LANGUAGE", ScreenText());

		MenuPress(KeyCode.Return);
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
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.Return);
		Assert.Contains("APPLYING THE CHANGES...", ScreenText());
		Seconds(3f);
		Assert.Equal(1600, Screen.width);
		Assert.Contains("LANGUAGE", ScreenText());
		Assert.DoesNotContain("1600x900", ScreenText());
	}
}
