/*
 * While the button is active, each frame with generic validate input calls OnButtonPushed, the
 * hook that subclasses override.
 */
using UnityEngine;

public class MenuElementButton : MenuElement
{
	void Update()
	{
		if (isActive && CustomInputManager.GetInstance().GetGenericValidate())
		{
			OnButtonPushed();
		}
	}
	
	protected virtual void OnButtonPushed()
	{
		Debug.Log("OnButtonPushed");
	}
}
