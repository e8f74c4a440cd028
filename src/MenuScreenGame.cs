/*
 * Main game menu screen that maps element params to continuing the story, deleting the save slot,
 * stage select, and either achievements or options.
 */
using UnityEngine;

public class MenuScreenGame : MenuScreen
{
	public MenuElement popupFirstElement;
	public MenuScreen stageSelect;
	public MenuScreen options;
	public MenuElement achievementsButton;
	public MenuScreen achievementsScreen;
	public ScreenPopup deletePopup;

	/// <summary>
	/// With social features on, the achievements button gets string 2001 and a fixed scale.
	/// </summary>
	void Start() {
		if(StaticLoader.useSocial && achievementsButton!=null) {
			achievementsButton.GetComponent<LocalizedTextMesh>().SetStringId(2001);
			achievementsButton.transform.localScale = Vector3.one * 0.001827068f;
		}
	}

	public override void ElementValidated(MenuElement element)
	{
		if(element.param == -1) {
			StaticLoader.GetInstance().ContinueStory();
			currentMenu.HideMenu();
		} else if(element.param == 4) {
			ShowPopup(deletePopup);
		} else if(element.param == 2) {
			currentMenu.Next(stageSelect);
		} else if(element.param == 3) {
			if(StaticLoader.useSocial && achievementsButton!=null) {
				currentMenu.Next(achievementsScreen);
			} else {
				currentMenu.Next(options);
			}
		}
	}

	public override void OnConfirmClosed (bool answer, ScreenPopup sender)
	{
		base.OnConfirmClosed (answer, sender);
		// This screen opens only deletePopup, so any yes deletes the current slot and goes back.
		if(answer) { // delete
			StaticLoader.GetInstance().DeleteCurrentSlot();
			currentMenu.Previous();
		}
	}
}
