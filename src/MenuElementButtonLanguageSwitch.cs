/*
 * Button that switches the game's language to the one set in lang.
 */
using UnityEngine;

public class MenuElementButtonLanguageSwitch : MenuElementButton
{
	public Localization.Languages lang;
	
	protected override void OnButtonPushed()
	{
		Localization.SetLanguage(lang);
	}
}
