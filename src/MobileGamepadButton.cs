/*
 * Turns touches inside a GUITexture's screen rectangle into held, pressed and released flags for
 * the mobile gamepad.
 */
using UnityEngine;

public class MobileGamepadButton : MonoBehaviour {
	
	GUITexture gui;
	public bool isActive = false;
	public bool down = false;
	public bool up = false;
    private Rect touchZone;
	
	void Awake () {
		gui = guiTexture;
		// make the touchZone equal to the texture
        touchZone.x = transform.position.x * Screen.width;
        touchZone.y = transform.position.y * Screen.height;
				
		touchZone.x += gui.pixelInset.x;
		touchZone.y += gui.pixelInset.y;
		touchZone.width += gui.pixelInset.width;
		touchZone.height += gui.pixelInset.height;
	}
	
	public void ProcessTouch( Touch touch )
	{		
		// All flags reset on every call, so with several touches the last touch processed decides
		// the state.
		isActive = false;
		down = false;
		up = false;
		
		if( touchZone.Contains(touch.position ) )
		{
			if( touch.phase == TouchPhase.Began )
			{
				isActive = true;
				down = true;
			}
			else if( touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved )
			{
				isActive = true;
			}
			else if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				up = true;		
			}	
		}
	}
}
