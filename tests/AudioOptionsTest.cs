/*
 * Drives the audio options with simulated menu key presses. It checks that the music and effects
 * sliders change the live volumes, are written to PlayerPrefs and survive a fresh start of the
 * scenes. StartToAudioOptions goes from the slot select through Options to the audio screen, where
 * the Music slider has focus.
 */
using UnityEngine;
using Xunit;

public class AudioOptionsTest : GameTest
{
	void StartToAudioOptions()
	{
		StartToSlotSelect();
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
	}

	/// <summary>
	/// The assertions compare this source volume with the music setting multiplied by 0.45.
	/// </summary>
	static float MusicSourceVolume()
	{
		return Find<SoundManager>().musicPlayer.musicSource.volume;
	}

	[Fact]
	public void SlidersSetTheMusicAndEffectsVolumesAndANewStartKeepsThem()
	{
		StartToAudioOptions();
		Assert.Equal("Music", Focused());
		Assert.True(Find<SoundManager>().musicPlayer.musicSource.isPlaying);
		Assert.Equal(0.7f * 0.45f, MusicSourceVolume(), 4);
		// Each left press lowers a slider by 0.1: two presses take music from 0.7 to 0.5, and one
		// takes effects from 1.0 to 0.9.
		MenuPress(KeyCode.LeftArrow);
		MenuPress(KeyCode.LeftArrow);
		Assert.Equal(0.5f * 0.45f, MusicSourceVolume(), 4);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.LeftArrow);
		Assert.Equal(0.9f, AudioListener.volume, 4);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("musicVolume"), 4);
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("sfxVolume"), 4);

		// Scenes.Setup rebuilds the game as on a new launch while PlayerPrefs are kept, so the
		// volumes checked next come from the saved settings.
		Scenes.Setup();
		StartToSlotSelect();
		Assert.Equal(0.5f, SettingsManager.GetInstance().GetMusicVolume(), 4);
		Assert.Equal(0.5f * 0.45f, MusicSourceVolume(), 4);
		Assert.Equal(0.9f, AudioListener.volume, 4);

		// A level's song fades in to the saved volume too.
		StartLevel(LevelNames.WLD1_LVL1);
		Seconds(2f);
		Assert.Equal(0.5f * 0.45f, MusicSourceVolume(), 4);
	}

	[Fact]
	public void ASliderStopsAtItsEnd()
	{
		StartToAudioOptions();
		MenuPress(KeyCode.DownArrow);
		// The effects slider is reached as the music slider's down neighbour. Its right bracket is
		// hidden at the top value and shown again once the slider can rise.
		MenuElementSliderAudio effects = (MenuElementSliderAudio)Find<MenuElementSliderAudio>().meDown;
		Assert.False(effects.rightBracket.active);
		MenuPress(KeyCode.RightArrow);
		Assert.Equal(1f, AudioListener.volume, 4);
		Assert.Equal(1f, SettingsManager.GetInstance().GetSFXVolume(), 4);
		Assert.Equal("Effects", Focused());
		MenuPress(KeyCode.LeftArrow);
		Assert.Equal(0.9f, AudioListener.volume, 4);
		Assert.True(effects.rightBracket.active);
	}
}
