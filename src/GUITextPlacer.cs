/*
 * Copies the anchor onto the GUIText and uses margins as its pixel offset.
 */
using UnityEngine;

[RequireComponent( typeof( GUIText ) ) ] 
public class GUITextPlacer : GUIElementPlacer {
	
	GUIText _guiText;
	
	public override void Place () {
		
		if (_guiText == null) {
			_guiText = guiText;
		}
		
		_guiText.anchor = anchor;
		Vector2 offset = _guiText.pixelOffset;
		offset.x = margins.x;
		offset.y = margins.y;
		_guiText.pixelOffset = offset;
	}


}
