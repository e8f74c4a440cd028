/*
 * Pause menu screen: param 1 calls PauseMenu.ShowPauseMenu, param 2 opens options, and params 3
 * and 4 handle the main-menu and quit choices, whose meaning changes when social features are on.
 * A yes in either confirmation quits or returns to the main menu depending on isQuitPopup.
 */
using UnityEngine;

public class MenuScreenPause : MenuScreen
{
	public MenuScreen optionsMenu;
	public ScreenPopup mainMenuPopup;
	public ScreenPopup quitPopup;
	public MenuElement mainMenuButton;
	public MenuElement quitButton;
	
	public MenuScreen achievementsMenu;

	bool isQuitPopup = false;

	/// <summary>
	/// With social features, the quit button takes the main-menu button's text, and the main-menu
	/// button becomes string 2001 at a fixed scale and leads to achievements.
	/// </summary>
	void Awake() {
		if(StaticLoader.useSocial) {
			quitButton.GetComponent<LocalizedTextMesh>().SetStringId(mainMenuButton.GetComponent<LocalizedTextMesh>().stringId);
			mainMenuButton.GetComponent<LocalizedTextMesh>().SetStringId(2001);
			mainMenuButton.transform.localScale = Vector3.one * 0.001827068f;
		}
	}

	public override void ElementValidated (MenuElement element)
	{
		switch(element.param) {
		case 1:
			PauseMenu.GetInstance().ShowPauseMenu();
			break;
		case 2:
			currentMenu.Next(optionsMenu);
			break;
		case 3:
			if(StaticLoader.useSocial) {
				currentMenu.Next(achievementsMenu);
			} else {
				ShowPopup(mainMenuPopup);
				isQuitPopup = false;
			}
			break;
		case 4:
			ShowPopup(quitPopup);
			if(StaticLoader.useSocial) {
				isQuitPopup = false;
			} else {
				// Without social features, a yes in the quit popup quits; with them it goes to
				// the main menu.
				isQuitPopup = true;
			}
			break;
		default:
			break;
		}
	}

	public override void OnConfirmClosed (bool answer, ScreenPopup sender)
	{
		base.OnConfirmClosed (answer, sender);
		if(answer) {
			if(isQuitPopup) {
				Application.Quit();
			} else {
				StaticLoader.GetInstance().GoToMainMenu();
				currentMenu.HideMenu();
			}
		}
	}
}
