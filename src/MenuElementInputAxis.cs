/*
 * Rebinds one half, positive or negative, of a primary or secondary, horizontal or vertical axis
 * from a menu entry. Validating the entry shows the input screen's waiting popup and disables
 * normal input. On later frames when the element is not active and the popup has stopped
 * animating, the next key press or joystick movement is written into the axis through
 * CustomInputManager. Both this label and the other half's label are then refreshed.
 */
using UnityEngine;

public class MenuElementInputAxis : MenuElement
{
	public TextMesh text;
	public ScreenPopup waitingMessage;
	public bool primary;
	public bool horizontal;
	public bool positive;
	public MenuElementInputAxis otherHalf;

	bool askingForKey = false;

	public override void OnWillBeVisible()
	{
		CustomInputManager.Axis axis = CustomInputManager.GetInstance().GetAxis(primary, horizontal);
		if(axis!=null) {
			text.text = axis.ToString(positive);
		}

		// The cast requires this element to sit on a MenuScreenInput, which owns the shared
		// waiting popup.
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

				CustomInputManager.Axis axis = manager.GetAxis(primary, horizontal);
				CustomInputManager.Key key = manager.DetectKeyPress();

				if(key!=null) {
					if(positive) {
						axis.positiveKey = key;
					} else {
						axis.negativeKey = key;
					}
					// A key binding clears the axis name so the axis is driven by keys again.
					axis.axisName = null;
					manager.SetAxis(primary, horizontal, axis);
					waitingMessage.Disappear();
					askingForKey = false;
					CustomInputManager.GetInstance().disableInputs = false;
					OnWillBeVisible();
					otherHalf.OnWillBeVisible();
				} else {
					float axisValue = 0.0f;
					string axisName = string.Empty;
					if(manager.DetectJoystickMovement(ref axisName, ref axisValue)) {
						Debug.Log("Joystick moved : "+axisName+", "+axisValue);
						// A joystick binding replaces both keys with KeyCode.None, which is why
						// the other half's label is refreshed too.
						axis.negativeKey = new CustomInputManager.Key(KeyCode.None);
						axis.positiveKey = new CustomInputManager.Key(KeyCode.None);
						axis.axisName = axisName;
						axis.invert = false;
						// Invert when the stick moved against the half being bound: binding the
						// positive half with a value of -0.8 sets invert.
						if(positive && Mathf.Sign(axisValue)<0 || !positive && Mathf.Sign(axisValue)>0) {
							axis.invert=true;
						}
						manager.SetAxis(primary, horizontal, axis);
						waitingMessage.Disappear();
						askingForKey = false;
						CustomInputManager.GetInstance().disableInputs = false;
						OnWillBeVisible();
						otherHalf.OnWillBeVisible();
					}
				}
			}
		}
	}
}
