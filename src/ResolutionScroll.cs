/*
 * Lets the player pick among the resolution names from SettingsManager; the choice index is
 * compared with the current resolution index to detect a change, and GetSelectedResolution passes
 * it on as is.
 */
using UnityEngine;

public class ResolutionScroll : MenuElementScroll
{
	public override void OnWillBeVisible ()
	{
		choices = SettingsManager.GetInstance().GetSupportedResolutions();

		currentChoice = SettingsManager.GetInstance().GetCurrentResolution();

		UpdateChoice();
	}

	protected override void OnNextChoice ()
	{
		Apply();
	}
	
	protected override void OnPreviousChoice ()
	{
		Apply();
	}

	void Apply() {
	}

	public int GetSelectedResolution() {
		return currentChoice;
	}

	protected override void OnValidated ()
	{
	}

	public bool HasChanged() {
		int currentRes = SettingsManager.GetInstance().GetCurrentResolution();
		if(currentRes != currentChoice) {
			return true;
		}		

		
		return false;
	}
}
