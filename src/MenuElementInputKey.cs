/*
 * Rebinds one named button, primary or secondary, from a menu entry. Validating shows the input
 * screen's waiting popup and disables input; once the popup stops animating, the next detected key
 * press becomes the binding and every key entry in the scene is redrawn.
 */
using UnityEngine;

public class MenuElementInputKey : MenuElement
{
	public TextMesh text;
	public ScreenPopup waitingMessage;
	public bool primary;
	public CustomInputManager.InputNames button;
	
	bool askingForKey = false;

	/// <summary>
	/// Finds every key entry in the scene and redraws its label from the current bindings.
	/// </summary>
	public static void UpdateInputs() {
		MenuElementInputKey[] elements = (MenuElementInputKey[]) FindObjectsOfType(typeof(MenuElementInputKey));

		foreach(MenuElementInputKey element in elements) {
			element.OnWillBeVisible();
		}
	}

	public override void OnWillBeVisible()
	{
		// Reopening the screen cancels any pending capture.
		askingForKey = false;

		CustomInputManager.Key key = CustomInputManager.GetInstance().GetKeyForInput(primary, button);
		if(key!=null) {
			text.text = key.ToString();
		}

		MenuScreenInput screenInput = (MenuScreenInput)screen;
		waitingMessage = screenInput.waitingMessage;
	}
	
	void LateUpdate ()
	{
		if(isActive) {
			CustomInputManager manager = CustomInputManager.GetInstance();
			if(!askingForKey) {
				if(manager.GetGenericValidate()) {
					askingForKey = true;
					screen.ShowPopup(waitingMessage);
					manager.disableInputs = true;
				}
			}
		} else if(askingForKey) {
			if(!waitingMessage.IsAnimating()) {
				CustomInputManager manager = CustomInputManager.GetInstance();
				CustomInputManager.Key key = manager.DetectKeyPress();

				if(key!=null) {
					// Drops this key from its other bindings first; all key labels are then
					// refreshed.
					manager.InvalidateSettings(primary, key);
					manager.SetButton(primary, button, key);
					text.text = key.ToString();
					waitingMessage.Disappear();
					askingForKey = false;
					CustomInputManager.GetInstance().disableInputs = false;
					UpdateInputs();
				}
			}
		}
	}
}
