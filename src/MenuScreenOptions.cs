/*
 * Options hub: params 1 to 4 open the display, audio, input and language screens; other params do
 * nothing.
 */
using UnityEngine;

public class MenuScreenOptions : MenuScreen {

	public MenuScreen displayMenu;
	public MenuScreen audioMenu;
	public MenuScreen inputMenu;
	public MenuScreen languageMenu;

	public override void ElementValidated (MenuElement element)
	{
		switch(element.param) {
			case 1:
				currentMenu.Next(displayMenu);
				break;
			case 2:
				currentMenu.Next(audioMenu);
				break;
			case 3:
				currentMenu.Next(inputMenu);
				break;
			case 4:
				currentMenu.Next(languageMenu);
				break;
			default:
				break;
		}
	}
}
