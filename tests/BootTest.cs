/*
 * Loads the splash scene and checks start-up: the switch to the main menu about a second later and
 * the singletons it leaves behind. It also checks the first-launch screen and music defaults, and
 * the fallback from an unreadable saved key configuration.
 */
using UnityEngine;
using Xunit;

public class BootTest : GameTest
{
	[Fact]
	public void SplashWaitsThenLoadsTheMainMenuWithTheSingletons()
	{
		Load(Scenes.Splash);
		Seconds(0.5f);
		Assert.Equal(Scenes.Splash, Application.loadedLevelName);
		// Together the waits show the switch happens between 0.5 and 1.1 seconds after the splash
		// loads.
		Seconds(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Frames(2);
		Assert.NotNull(Find<StaticLoader>());
		Assert.True(Find<LoadingScreen>().IsFadedOut());
		Assert.NotNull(SettingsManager.GetInstance());
		Assert.NotNull(CustomInputManager.GetInstance());
		Assert.NotNull(SoundManager.GetInstance());
	}

	[Fact]
	public void TheFirstStartTakesTheLargestScreenAndALaterOneTheSavedScreen()
	{
		Load(Scenes.Splash);
		Seconds(1.5f);
		Assert.Equal(1920, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("musicVolume"), 4);

		// Scenes.Setup resets the scenes but keeps these keys, so the next splash applies 1024x768
		// windowed.
		PlayerPrefs.SetInt("ScreenWidth", 1024);
		PlayerPrefs.SetInt("ScreenHeight", 768);
		PlayerPrefs.SetInt("ScreenFullScreen", 0);
		Scenes.Setup();
		Load(Scenes.Splash);
		Seconds(1.5f);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void ADamagedControlsSettingFallsBackToTheDefaults()
	{
		// The saved XML stops mid-element and the pad setting is empty. The defaults, with JUMP on
		// Space, are loaded and written back over the damaged value.
		PlayerPrefs.SetString("inputConfiguration", "<InputConfiguration><keys>");
		PlayerPrefs.SetString("secondaryInputConfiguration", "");
		Load(Scenes.Splash);
		Seconds(1.5f);
		Assert.Equal(KeyCode.Space, CustomInputManager.GetInstance().GetKeyForInput(true, CustomInputManager.InputNames.JUMP).keyCode);
		Assert.Contains("<keyCode>Space</keyCode>", PlayerPrefs.GetString("inputConfiguration"));
	}
}
