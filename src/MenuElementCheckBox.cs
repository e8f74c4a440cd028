/*
 * A menu check box that flips its state on validate, left or right while active and swaps its
 * texture to match.
 */
using UnityEngine;

public class MenuElementCheckBox : MenuElement {

	public Renderer boxRenderer;
	public Texture2D tickedTexture;
	public Texture2D untickedTexture;
	
	bool cbState = false;

	void Update () {
		if(isActive) {
			CustomInputManager manager = CustomInputManager.GetInstance();

			if(manager.GetGenericValidate()||manager.GetGenericRight()||manager.GetGenericLeft()) {
				UpdateState(!cbState);
			}
		}
	}

	public void UpdateState(bool s) {
		cbState = s;
		if(cbState) {
			boxRenderer.material.mainTexture = tickedTexture;
		} else {
			boxRenderer.material.mainTexture = untickedTexture;
		}
	}

	public bool GetState() {
		return cbState;
	}

	/// <summary>
	/// Compares the box with the live Screen.fullScreen, so true means the box asks for a
	/// full-screen state that is not the current one.
	/// </summary>
	public bool HasChanged() {
		bool wasFullScreen = Screen.fullScreen;
		if(wasFullScreen!=cbState) {
			return true;
		}

		return false;
	}
}
