/*
 * On activation, focus moves to the button matching the current language, falling back to
 * firstElement when that index is out of range or has no button.
 */
using UnityEngine;

public class MenuScreenLanguage : MenuScreen
{
	public MenuElement[] languageButtons;
	
	public override void SetActive (bool forward)
	{
		base.SetActive (forward);

		if(currentElement != null) {
			currentElement.SetInactive();
		}

		int idx = (int)Localization.GetLanguage();
		if(idx<0 || idx >= languageButtons.Length || languageButtons[idx]==null) {
			currentElement = firstElement;
		} else {
			currentElement = languageButtons[idx];
		}

		if(currentElement != null) {
			currentElement.SetActive();
		}
	}
}
