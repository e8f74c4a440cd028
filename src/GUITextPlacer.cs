using UnityEngine;

/// <summary>
/// Uses GUIText's own anchor and sets the margins as the pixel offset.
/// </summary>
[RequireComponent( typeof( GUIText ) ) ] 
public class GUITextPlacer : GUIElementPlacer {
	
	GUIText _guiText;
	
	public override void Place () {
		
		if (_guiText == null) {
			_guiText = guiText;
		}
		
		_guiText.anchor = anchor;
		Vector2 vec2 = _guiText.pixelOffset;
		// Margins replace the existing offset rather than adding to it.
		vec2.x = margins.x;
		vec2.y = margins.y;
		_guiText.pixelOffset = vec2;
	}


}
