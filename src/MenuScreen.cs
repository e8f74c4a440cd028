/*
 * Handles input for one menu screen: it moves the selection between MenuElements along their
 * neighbour links, reports validation and leads a back request to its Menu. Menu calls
 * OnWillBeVisible when the screen appears and SetActive once its slide-in ends. Between those
 * calls isActive is false and Update ignores input. While a popup is open the selection is
 * cleared, and closing the popup restores the element that was selected before.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour {

		
	public Menu currentMenu;
	public MenuElement firstElement;
	protected MenuElement currentElement;
	
	private MenuElement elementActiveBeforePopup;
	
	public bool popupActive;
	public bool blockInput;
	
	protected bool isActive;
	
	public bool canGoBack = true;
	
	public virtual void SetActive (bool forward) {

		// Going forward, or with nothing selected yet, starts from firstElement; coming back keeps
		// the element selected when the screen was left.
		if (forward == true || currentElement == null) {
			currentElement = firstElement;
		}
		if (currentElement != null) {
			currentElement.SetActive();	
		}
		isActive = true;
	}
	
	public void SetInactive () {
		if (currentElement != null) {
			currentElement.SetInactive();
		}
		isActive = false;
	}
	
	void Update()
	{
		// Nothing selected also covers an open popup, since ShowPopup clears the selection.
		if (!isActive || currentElement == null || blockInput) {
			return;
		}
		
		CustomInputManager customInputManager = CustomInputManager.GetInstance();
		
		// At most one action per frame, checked in this order: up, down, left, right, validate,
		// back. A direction counts only when that neighbour is set.
		if (currentElement.meUp && customInputManager.GetGenericUp()) {
			SetCurrentElement(currentElement.meUp);
		}
		
		else if (currentElement.meDown && customInputManager.GetGenericDown()) {
			SetCurrentElement(currentElement.meDown);
		}
		
		else if (currentElement.meLeft && customInputManager.GetGenericLeft()) {
			SetCurrentElement(currentElement.meLeft);
		}

		else if (currentElement.meRight && customInputManager.GetGenericRight()) {
			SetCurrentElement(currentElement.meRight);
		}
		
		else if (customInputManager.GetGenericValidate()) {
			ElementValidated(currentElement);
		}
		
		else if (!popupActive && customInputManager.GetGenericBack() && OnBackRequest()) {
			currentMenu.Previous();
		}
	}
	
	public void SetCurrentElement (MenuElement el) {
		
		if (currentElement != null) {
			currentElement.SetInactive();
		}
		
		currentElement = el;
		
		if (currentElement != null) {
			// The element is pointed at this screen before highlighting, so elements reached by
			// navigation know their owner too.
			currentElement.screen = this;
			currentElement.SetActive();
		}
	}
	
	public virtual bool OnBackRequest () {
		return true;
	}
	
	public virtual void ElementValidated (MenuElement element) {
		
		
	}
	
	public virtual void OnWillBeVisible() {
		
		// Every child element and popup is pointed at this screen before it appears. The screen
		// then waits, with input off and no popup flagged, until Menu calls SetActive.
		MenuElement[] mes = this.gameObject.GetComponentsInChildren<MenuElement>();
		foreach (MenuElement me in mes) {
			me.screen = this;
			me.OnWillBeVisible();
		}
		
		ScreenPopup[] sps = this.gameObject.GetComponentsInChildren<ScreenPopup>();
		foreach (ScreenPopup p in sps) {
			p.screen = this;
			p.OnScreenWillBeVisible();
		}
		
		isActive = false;
		popupActive = false;
	}
	
	public void ShowPopup (ScreenPopup popup) {
		popupActive = true;
		popup.screen = this;
		// Remembered so OnPopupClosed or OnConfirmClosed can restore the selection.
		elementActiveBeforePopup = currentElement;
		
		SetCurrentElement(null);
		popup.Appear();
		
	}
	
	public virtual void OnPopupClosed () {
		popupActive = false;
		SetCurrentElement(elementActiveBeforePopup);
		
		Debug.Log("OnPopupClosed");
	}
	
	public virtual void OnConfirmClosed (bool answer, ScreenPopup sender) {
		popupActive = false;
		SetCurrentElement(elementActiveBeforePopup);
		
	}
}
