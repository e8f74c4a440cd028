using UnityEngine;
/*
 * @class MenuElementPopupButton
 * @brief in-game button bound to a popup choice(ex : yes or no).
 * */
public class MenuElementPopupButton : MenuElementButton
{
	public ScreenPopup popup;
	public bool val;

	protected override void OnButtonPushed ()
	{
		// Forwards this button's fixed answer to the popup.
		popup.OnButtonValidated(val);
	}
}
