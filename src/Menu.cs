/*
 * Drives a stack of menu screens. Next pushes the current screen and slides in a new one, Previous
 * pops back, and HideMenu slides the last screen out. Every change runs through the SwitchScreens
 * coroutine, and while it runs the animating flag makes Next, Previous, ShowMenu and HideMenu
 * return at once. A screen is parented under menuParent while shown and moved back under this
 * object once hidden. Opening from no screen first plays the appear clip, and closing to no screen
 * plays the disappear clip and then calls OnQuitMenu.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	
	public Transform menuParent;
	public Animation appearAnimation;
	public AnimationClip appearAnimationClip;
	public AnimationClip disappearAnimationClip;
	
	public MenuScreen firstScreen;
	protected MenuScreen currentScreen;
	protected bool animating;
	
	/// <summary>
	/// Screens to return to: filled by forward moves and AddScreenToHistory, emptied by Previous
	/// and HideMenu.
	/// </summary>
	Stack screenHistory = new Stack ();
	
	protected float screenFadeTime = 0.25f;
	private Timer screenFadeTimer = new Timer();
	/// <summary>
	/// Local x distance at which an entering screen starts and a leaving screen ends.
	/// </summary>
	private float screenWidth = 0.6f;
	
	public bool quitOnLastScreen = true;
	
	protected void DisplayScreen (MenuScreen screen, bool push) {
		// Only a non-null screen being replaced in a forward move is recorded.
		if (currentScreen != screen &&
			currentScreen != null && push) {
			screenHistory.Push (currentScreen);
		}
		MenuScreen oldScreen = currentScreen;
		currentScreen = screen;

		if (currentScreen != null) {
			// The new screen is activated and told it is about to be shown before it is placed, so
			// its elements point at it; it gets input only when the slide ends.
			currentScreen.gameObject.SetActiveRecursively(true);
			currentScreen.OnWillBeVisible();
			
			currentScreen.currentMenu = this;
			currentScreen.transform.parent = menuParent;
			currentScreen.transform.localPosition = new Vector3 (0, 0, 0.35f);
			currentScreen.transform.localRotation = Quaternion.identity;
			currentScreen.transform.localScale = Vector3.one;
		}
		
		StartCoroutine (SwitchScreens (oldScreen, screen, push));
	}
	
	IEnumerator SwitchScreens (MenuScreen screen1, MenuScreen screen2, bool push) {
		
		// way sets the slide direction: going forward, the new screen enters from x = 0.6 and the
		// old one leaves to -0.6, and going back mirrors both.
		float way = 1;
		if (!push) {
			way = -1;
		}
		animating = true;
		
		Vector3 s1p1 = Vector3.zero;
		Vector3 s1p2 = Vector3.zero;
		if (screen1 != null) {
			// The outgoing screen drops its selected element at once, so it takes no input during
			// the slide.
			screen1.SetInactive();
			s1p1 = new Vector3 (0, 0, 0.35f);
			s1p2 = new Vector3 (way * -screenWidth, 0, 0.35f);
			screen1.transform.localPosition = s1p1;
		}
		
		Vector3 s2p1 = Vector3.zero;
		Vector3 s2p2 = Vector3.zero;
		if (screen2 != null) {
			s2p1 = new Vector3 (way * screenWidth, 0, 0.35f);
			s2p2 = new Vector3 (0, 0, 0.35f);
			screen2.transform.localPosition = s2p1;
		}
		
		// Only when opening from no screen. The clip is stepped by hand, with normalizedTime set
		// from the timer's progress and sampled each frame. It is then pinned at 1 so it ends on
		// its last pose.
		if (screen1 == null &&
			appearAnimation != null &&
			appearAnimationClip != null) {
			appearAnimation.gameObject.SetActiveRecursively(true);
			TransformUtils.ResetTransformLocalWithDepth(appearAnimation.transform, menuParent, 0.35f);
			
			appearAnimation.Play(appearAnimationClip.name);
			Timer timer = new Timer();
			timer.realTime = true;
			timer.SetInterval(appearAnimationClip.length);
			timer.ReStart();
			
			do {
				appearAnimation[appearAnimationClip.name].normalizedTime = timer.GetProgress();
				appearAnimation.Sample();
				yield return 0;
			}
			while (! timer.Update());
			appearAnimation[appearAnimationClip.name].normalizedTime = 1;
			appearAnimation.Sample();

		}
		
		screenFadeTimer.realTime = true;
		screenFadeTimer.SetInterval(screenFadeTime);
		screenFadeTimer.ReStart();
		while (!screenFadeTimer.Update()) {
			
			if (screen1 != null) {
				// Both screens follow the same eased fraction, so they move together.
				screen1.transform.localPosition = Vector3.Lerp(s1p1, s1p2,
				                                               Mathfx.Hermite(0, 1, screenFadeTimer.GetProgress()));
			}
			
			if (screen2 != null) {
				screen2.transform.localPosition = Vector3.Lerp(s2p1, s2p2,
				                                               Mathfx.Hermite(0, 1, screenFadeTimer.GetProgress()));
			}
			
			yield return 0;
		}
		if (screen2 != null) {
			screen2.transform.localPosition = s2p2;
			// With push the screen restarts at its first element; going back it keeps the element
			// it had when it was left.
			screen2.SetActive(push);
		}
		
		// Showing the same screen again must not switch it off.
		if (screen1 != null && screen1 != screen2) {
			screen1.transform.parent = this.gameObject.transform;
			screen1.gameObject.SetActiveRecursively(false);
		}
		
		// A null target means the menu is closing.
		if (screen2 == null) {

			if (appearAnimation != null &&
				disappearAnimationClip != null) {
				appearAnimation.Play(disappearAnimationClip.name);
				Timer timer = new Timer();
				timer.realTime = true;
				timer.SetInterval(disappearAnimationClip.length);
				timer.ReStart();

				do {
					appearAnimation[disappearAnimationClip.name].normalizedTime = timer.GetProgress();
					appearAnimation.Sample();
					yield return 0;
				}
				while (! timer.Update());
				appearAnimation[disappearAnimationClip.name].normalizedTime = 1;
				appearAnimation.Sample();
				TransformUtils.ResetTransformLocalWithDepth(appearAnimation.transform, this.gameObject.transform, 0);
				appearAnimation.gameObject.SetActiveRecursively(false);
			}
			
			OnQuitMenu();
		}
		animating = false;
	}
	
	public void Previous () {
		if (animating) {
			return;
		}
		
		// An empty history closes the menu only when quitOnLastScreen is set; otherwise the call
		// does nothing.
		if (screenHistory.Count > 0) {
			MenuScreen s = (MenuScreen) screenHistory.Pop ();
			DisplayScreen(s, false);
		}
		else {
			if (quitOnLastScreen) {
				HideMenu();
			}
		}
	}
	
	public void Next (MenuScreen screen) {
		if (animating) {
			return;
		}
		DisplayScreen(screen, true);
	}
	
	/// <summary>
	/// Lets a caller add a screen to go back to without showing it.
	/// </summary>
	public void AddScreenToHistory (MenuScreen screen) {
		screenHistory.Push (screen);
	}
	
	public void ShowMenu () {
		if (!animating) {
			DisplayScreen(firstScreen, true);
			OnStartMenu();
		}
	}

	public void HideMenu () {
		if (animating) {
			return;
		}
		// The current screen slides out as if going back, and the history is dropped so a later
		// ShowMenu starts fresh.
		DisplayScreen(null, false);
		currentScreen = null;
		screenHistory.Clear();
	}

	public virtual void OnStartMenu () {
		
	}
	
	public virtual void OnQuitMenu () {
		
	}
}
