/*
 * Video settings screen with quality, resolution and full-screen controls, applied together while
 * a wait popup shows. Back asks for confirmation if any control differs from the live settings;
 * confirming applies them and then leaves once the wait popup closes.
 */
using UnityEngine;
using System.Collections;

public class MenuScreenDisplay : MenuScreen
{
	public ScreenPopup backConfirmation;
	public ScreenPopup waitWhileApplying;
	public QualityScroll quality;
	public ResolutionScroll res;
	public MenuElementCheckBox fs;
	
	bool goBackonApplyEnd = false;

	public override void OnWillBeVisible ()
	{
		base.OnWillBeVisible();

		fs.UpdateState(SettingsManager.GetInstance().IsFullScreen());
	}

	public override void ElementValidated(MenuElement element)
	{
		if(element.param == 154) {
			OnBackRequest();
		} else if(element.param == 155) { // Apply
			goBackonApplyEnd = false;
			Apply();
		}
	}

	public override bool  OnBackRequest ()
	{		
		Debug.Log ("OnBackRequest()");
		// Any pending change asks first; otherwise go straight back. The request always returns
		// false.
		if(quality.HasChanged()||res.HasChanged()||fs.HasChanged()) {
			ShowPopup(backConfirmation);
		} else {
			currentMenu.Previous();
		}

		return false;
	}

	public void Apply() {
		ShowPopup(waitWhileApplying);
		StartCoroutine("_Apply");
	}

	/// <summary>
	/// Waits 0.7 s of real time, then applies all three settings in one call and closes the wait
	/// popup.
	/// </summary>
	IEnumerator _Apply() {
		Timer t = new Timer();
		t.realTime = true;
		t.SetInterval(0.7f);
		yield return StartCoroutine(t.WaitForEnd());

		yield return StartCoroutine(SettingsManager.GetInstance().ApplyVideoSettings(res.GetSelectedResolution(), fs.GetState(), quality.GetChoice()));
		waitWhileApplying.Disappear();
	}

	public override void OnConfirmClosed (bool answer, ScreenPopup sender)
	{
		base.OnConfirmClosed (answer, sender);

		if(sender==backConfirmation) {
			if(answer) {
				Apply();
				// Set after Apply starts; the coroutine's initial wait means the wait popup cannot
				// close before this flag is in place.
				goBackonApplyEnd = true;
			} else {
				currentMenu.Previous();
			}
		} else if(sender == waitWhileApplying && goBackonApplyEnd) {
			goBackonApplyEnd = false;
			currentMenu.Previous();
		}
	}
}
