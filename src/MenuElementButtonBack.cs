/*
 * Button that sends the owning screen's menu back to its previous screen.
 */
using UnityEngine;

public class MenuElementButtonBack : MenuElementButton
{
	protected override void OnButtonPushed()
	{
		screen.currentMenu.Previous();
	}
}
