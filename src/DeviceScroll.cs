/*
 * Scroll element that picks the input device: the device names from CustomInputManager become the
 * choices, and each step left or right stores the chosen index as the controller id. UpdateDisplay
 * then shows the primary or the secondary group of settings and rewires meUp/meDown so navigation
 * passes through whichever group is shown.
 */
using UnityEngine;

public class DeviceScroll : MenuElementScroll
{
	public MenuElement primaryFirstElement; //The element below this one when there's only one device
	public MenuElement primaryLastElement; //The element above the Back button
	public GameObject primaryParent;
	public MenuElement secondaryFirstElement;
	public MenuElement secondaryLastElement;
	public GameObject secondaryParent;
	public MenuElement lastElement; //The back button
	
	private void UpdateDisplay()
	{
		if (CustomInputManager.GetInstance().IsSecondaryDeviceUsed())
		{
			primaryParent.SetActiveRecursively(false);
			secondaryParent.SetActiveRecursively(true);
			
			secondaryFirstElement.meUp = this;
			meDown = secondaryFirstElement;
			lastElement.meUp = secondaryLastElement;
		}
		else
		{
			primaryParent.SetActiveRecursively(true);
			secondaryParent.SetActiveRecursively(false);
			
			primaryFirstElement.meUp = this;
			meDown = primaryFirstElement;
			lastElement.meUp = primaryLastElement;
		}
	}
	
	protected override void OnNextChoice()
	{
		Apply();
	}
	
	protected override void OnPreviousChoice()
	{
		Apply();
	}
	
	private void Apply()
	{
		CustomInputManager.GetInstance().SetControllerId(currentChoice);
		UpdateDisplay();
	}
	
	public override void OnWillBeVisible()
	{
		choices = CustomInputManager.GetInstance().GetDevicesNames();
		for (int i = 0; i < choices.Length; ++i)
		{
			// Names over 20 characters become their first 15 plus "...", so a 25-character name
			// ends up 18 long; a name of exactly 20 stays as is.
			if (choices[i].Length > 20)
			{
				choices[i] = choices[i].Substring(0, 15);
				choices[i] += "...";
			}
		}
		currentChoice = CustomInputManager.GetInstance().GetControllerId();
		UpdateChoice();
		UpdateDisplay();
	}
}
