/*
 * Checks the main menu's flow. On first launch the intro plays with the camera culling everything,
 * until a key or the intro's end opens the slot select. It also covers moving between the slot,
 * options and quit entries, the back key, the quit confirmation, and coming back from a game with
 * a slot loaded, which skips the intro and opens the game menu.
 */
using UnityEngine;
using Xunit;

public class MainMenuTest : GameTest
{
	[Fact]
	public void FirstLaunchPlaysTheIntroThenTheSlotSelectIsBrowsedWithTheKeys()
	{
		Load(Scenes.Splash);
		Seconds(2f);
		MainMenu menu = Find<MainMenu>();
		// A culling mask of zero means the menu camera draws nothing, which is how the test sees
		// the intro still running.
		Assert.Equal(0, menu.mainCamera.cullingMask);
		Assert.DoesNotContain("OPTIONS", ScreenText());

		Press(KeyCode.Return);
		Seconds(0.4f);
		Assert.NotEqual(0, menu.mainCamera.cullingMask);
		// With no saved games, each of the three slots reads NEW GAME.
		Assert.Equal(new string[] { "NEW GAME", "NEW GAME", "NEW GAME", "OPTIONS", "QUIT" }, ScreenText().ToArray());
		Assert.Equal("Slot1", Focused());
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.DownArrow);
		Assert.Equal("Options", Focused());

		MenuPress(KeyCode.Return);
		Assert.Contains("LANGUAGE", ScreenText());
		Assert.DoesNotContain("QUIT", ScreenText());
		Assert.Equal("Display", Focused());
		MenuPress(KeyCode.Escape);
		Assert.Contains("QUIT", ScreenText());
		Assert.Equal("Options", Focused());
	}

	[Fact]
	public void TheIntroLeftToItsEndAlsoOpensTheMenu()
	{
		Load(Scenes.Splash);
		// Left alone, the intro opens the menu between 5.5 and 6.1 seconds after the splash loads.
		Seconds(5.5f);
		Assert.DoesNotContain("QUIT", ScreenText());
		Seconds(0.6f);
		Assert.Contains("QUIT", ScreenText());
		Assert.Equal("Slot1", Focused());
	}

	[Fact]
	public void BackOnTheFirstScreenStaysThere()
	{
		StartToSlotSelect();
		MenuPress(KeyCode.DownArrow);
		// Escape on the first screen has nowhere to go, so focus stays on Slot2.
		MenuPress(KeyCode.Escape);
		Assert.Contains("QUIT", ScreenText());
		Assert.Equal("Slot2", Focused());
	}

	[Fact]
	public void QuitAsksFirstAndOnlyYesQuits()
	{
		StartToSlotSelect();
		for (int i = 0; i < 4; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		Assert.Contains("QUIT THE GAME?", ScreenText());
		// The prompt opens on No, so Enter alone closes it without quitting; Yes lies to its
		// right.
		Assert.Equal("No", Focused());
		MenuPress(KeyCode.Return);
		Assert.DoesNotContain("QUIT THE GAME?", ScreenText());
		Assert.Equal("Quit", Focused());
		Assert.False(Application.quitRequested);

		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.RightArrow);
		Assert.Equal("Yes", Focused());
		MenuPress(KeyCode.Return);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void ComingBackWithASlotLoadedOpensTheGameMenuWithoutTheIntro()
	{
		StartToSlotSelect();
		// Loading slot 0 first makes GoToMainMenu open the game menu with Continue focused, and
		// Escape still leads back to the slot screen.
		StaticLoader.GetInstance().LoadSlot(0);
		StaticLoader.GetInstance().GoToMainMenu();
		Seconds(1.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotEqual(0, Find<MainMenu>().mainCamera.cullingMask);
		Assert.Contains("CONTINUE", ScreenText());
		Assert.Equal("Continue", Focused());
		MenuPress(KeyCode.Escape);
		Assert.Contains("QUIT", ScreenText());
	}
}
