/*
 * Button that restores and saves the default input settings, refreshes its screen through
 * OnWillBeVisible, and then calls screen.SetActive(false) two frames later from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class MenuElementButtonDefaultInput : MenuElementButton
{
	protected override void OnButtonPushed()
	{
		CustomInputManager.GetInstance().SetDefault();
		CustomInputManager.GetInstance().SaveConfiguration();
		SetInactive();
		screen.OnWillBeVisible();
		StartCoroutine("WaitBeforeActivatingScreen");
	}
	
	private IEnumerator WaitBeforeActivatingScreen()
	{
		yield return 0;
		yield return 0; //wait 2 frames because of bug in unity involving NGUI
		screen.SetActive(false);
	}
}
