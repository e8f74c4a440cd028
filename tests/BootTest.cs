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
		Seconds(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Frames(2);
		Assert.NotNull(StaticLoader.GetInstance());
		Assert.NotNull(LoadingScreen.GetInstance());
		Assert.NotNull(SettingsManager.GetInstance());
		Assert.NotNull(CustomInputManager.GetInstance());
	}
}
