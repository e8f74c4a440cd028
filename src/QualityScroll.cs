/*
 * Lists the quality levels above level 0 with localized labels, mapping choice i to quality level
 * i + 1.
 */
using System;
using UnityEngine;
using System.Collections;

public class QualityScroll : MenuElementScroll
{
	public override void OnWillBeVisible() {
		string[] supported = QualitySettings.names;
		
		// With six quality names there are five choices, labelled by strings 211 to 215; a live
		// level of 3 selects choice 2.
		choices = new string[supported.Length-1];

		System.Array.Copy(supported, 1, choices, 0, choices.Length);
		for(int i=0;i<choices.Length;i++) {
			choices[i] = Localization.GetString(210+i+1).ToUpper();
		}
		
		
		
		currentChoice = QualitySettings.GetQualityLevel()-1;

		UpdateChoice();
	}

	IEnumerator _Apply() {
		Timer timer = new Timer();
		timer.realTime = true;
		timer.SetInterval(0.09f);
		timer.ReStart();

		while(!timer.Update()) {
			yield return 0;
		}

		yield return new WaitForEndOfFrame();

		SettingsManager.GetInstance().SetQualityLevel(currentChoice+1);
	}

	public int GetChoice() {
		return currentChoice+1;
	}

	public bool HasChanged() {
		int wasQS = QualitySettings.GetQualityLevel()-1;
		if(wasQS!=currentChoice) {
			return true;
		}
		
		return false;
	}
}
