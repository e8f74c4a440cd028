/*
 * Links the slider to the music or sound-effect volume in SettingsManager, mapping steps to a 0..1
 * value.
 */
using UnityEngine;

public class MenuElementSliderAudio : MenuElementSlider {

	public bool music;

	public override void OnWillBeVisible() {
		float val;
		if(music) {
			val = SettingsManager.GetInstance().GetMusicVolume();
		} else {
			val = SettingsManager.GetInstance().GetSFXVolume();
		}

		// The volume is truncated to a step and Apply writes it back: 0.75 with 10 steps becomes
		// step 7 and is stored as 0.7.
		currentStep = (int)(val * steps);

		Apply();
	}

	protected override void OnValueChanged ()
	{
		float normalized = (float)currentStep/steps;
		if(music) {
			SettingsManager.GetInstance().SetMusicVolume(normalized);
		} else {
			SettingsManager.GetInstance().SetSFXVolume(normalized);
		}
	}
}
