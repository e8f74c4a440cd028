/*
 * Switches the language from the options menu and checks that it is saved and used for the menu
 * text. It also checks that an unrecognized saved language gives way to the system locale's
 * language, which is then saved.
 */
using UnityEngine;
using Xunit;

public class LanguageTest : GameTest
{
	// The language is the game's own static state: the next tests start in English again.
	public override void Dispose()
	{
		Localization.SetLanguage(Localization.Languages.en);
		base.Dispose();
	}

	[Fact]
	public void SwitchingToFrenchIsKeptAndTheMenuReadsFrench()
	{
		StartToSlotSelect();
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		// The language list opens on the current language; the row below en is fr, and Enter picks
		// it.
		Assert.Equal("en", Focused());
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		Assert.Equal(Localization.Languages.fr, Localization.GetLanguage());
		Assert.Equal("fr", PlayerPrefs.GetString("Language"));

		// Two escapes return to the first screen, whose labels are now French.
		MenuPress(KeyCode.Escape);
		MenuPress(KeyCode.Escape);
		Assert.Contains("NOUVELLE PARTIE", ScreenText());
		Assert.DoesNotContain("NEW GAME", ScreenText());
		MenuPress(KeyCode.Return);
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		Assert.Equal("fr", Focused());
	}

	[Fact]
	public void AnUnknownSavedLanguageFallsBackToTheSystemLanguage()
	{
		// The game starts on a French machine.
		System.Environment.SetEnvironmentVariable("LC_ALL", "fr_FR.UTF-8");
		// The locale variable is set before Scenes.Setup, and the saved code is one the game does
		// not know. SetDefaultLanguage therefore falls back to the locale and saves fr in its
		// place.
		Scenes.Setup();
		PlayerPrefs.SetString("Language", "tlh");
		Localization.SetDefaultLanguage();
		Assert.Equal(Localization.Languages.fr, Localization.GetLanguage());
		Assert.Equal("Nouvelle partie", Localization.GetString(601));
		Assert.Equal("fr", PlayerPrefs.GetString("Language"));
	}
}
