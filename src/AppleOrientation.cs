/*
 * Watches the screen size and fullscreen flag at Awake and after every frame. On any change it
 * calls OnResolutionChanged on each ResolutionListener that FindObjectsOfType returns.
 */
using UnityEngine;

public class AppleOrientation : MonoBehaviour {
	
	public bool firstRun = false;
	
	private int width;
	private int height;
	private bool fullscreen;
	
	void Awake() {
		FixOrientation();
    }

    void LateUpdate() {
		FixOrientation();
    }
	
	private void FixOrientation() {
		// The fields start at 0 and false, so the first check in Awake normally sees a difference
		// and sends one event.
		if(width != Screen.width || height != Screen.height || Screen.fullScreen != fullscreen) {
			height = Screen.height;
			width = Screen.width;
			fullscreen = Screen.fullScreen;
			SendEvent();
		}
	}
	
	public static void SendEvent() {
		LogManager.Log("AppleOrientation::SendEvent ()");
		ResolutionListener[] behaviours = (ResolutionListener[])FindObjectsOfType(typeof(ResolutionListener));
    	
    	foreach(ResolutionListener waiter in behaviours) {
    		waiter.OnResolutionChanged();
    	}
	}
}
