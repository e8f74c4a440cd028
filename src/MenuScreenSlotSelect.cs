/*
 * Drives the save-slot menu and labels each slot button from its save. Choosing an existing slot
 * loads it and goes to the game menu. Choosing an empty slot loads it, shows a wait popup until
 * the save is no longer busy, and then continues the story. The options and quit buttons are
 * routed by their param values.
 */
using System;
using UnityEngine;
using System.Collections;

public class MenuScreenSlotSelect: MenuScreen{

	public MenuScreen	optionsMenu;
	public MenuScreen	gameMenu;
	public MenuElement[] slotButtons;

	public ScreenPopup	quitPopup;
	public ScreenPopup	waitPopup;

	private bool firstRun = false;

	public override void ElementValidated(MenuElement element)
	{
		
		if(element.param == -1) // Options button
		{
			currentMenu.Next(optionsMenu);
		}
		else if(element.param == 10) // Quit
		{
			ShowPopup(quitPopup);
		}
		else if (element.param >= 0 && element.param < slotButtons.Length)
		{
			firstRun = false;
			// This is checked before LoadSlot, so firstRun records the slot's state from before
			// loading.
			if (!SaveData.DoesSaveAlreadyExist(element.param))
			{
				firstRun = true;			
			}
			StaticLoader.GetInstance().LoadSlot(element.param);
			if (firstRun)
			{
				ShowPopup(waitPopup);
				StartCoroutine("WaitForSlotLoading");				
			}
			else
				currentMenu.Next(gameMenu);
			
		}
		
	}
	
	IEnumerator WaitForSlotLoading()
	{
		yield return 0;
		
		
		// Waits until save data exists and its background write thread has ended. Disappear then
		// plays the close animation, which reports back through OnConfirmClosed.
		while(StaticLoader.GetInstance().GetSaveData() == null || StaticLoader.GetInstance().GetSaveData().IsBusy())
		{
			yield return 0;			
		}
		
		waitPopup.Disappear();
		
	}
	
	public override void OnWillBeVisible()
	{
		base.OnWillBeVisible();

		firstRun = false; // Reset the first run flag
		
		for(int i=0; i<slotButtons.Length; i++)
		{
			slotButtons[i].GetComponent<TextMesh>().text = SaveData.GetSlotDescription(i).ToUpper();
			// The param doubles as the slot index that ElementValidated passes to
			// DoesSaveAlreadyExist and LoadSlot.
			slotButtons[i].param = i;
		}
	}
	
	public override void OnConfirmClosed (bool answer, ScreenPopup sender)
	{
		base.OnConfirmClosed (answer, sender);

		if(sender == quitPopup)
		{
			if(answer)
			{
				// Quit
				Application.Quit();
			}
		}
		else if(sender == waitPopup)
		{
			if(firstRun) // In the first version, we skip to the story straight away
			{
				StaticLoader.GetInstance().ContinueStory();
				currentMenu.HideMenu();
			}
			else	
				currentMenu.Next(gameMenu);
		}
	}
	
}
