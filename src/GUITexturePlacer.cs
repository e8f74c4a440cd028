/*
 * Sizes a GUITexture's pixel inset to its texture and shifts the inset so the chosen anchor point
 * sits on the element's position, plus margins.
 */
using UnityEngine;

[RequireComponent( typeof( GUITexture ) ) ] 
public class GUITexturePlacer : GUIElementPlacer {

	GUITexture _guiTexture;

	public override void Place () {
		
		if (_guiTexture == null) {
			_guiTexture = guiTexture;
		}
		
		// Without a texture the inset is left untouched.
		if (_guiTexture.texture == null) {
			return;
		}
		
		Texture2D guiTextureTexture = (Texture2D) _guiTexture.texture;
		float texW = guiTextureTexture.width / 2f;
		float texH = guiTextureTexture.height / 2f;
		// Starts from the current inset so an anchor not listed below keeps its existing x and y.
		Rect position = _guiTexture.pixelInset;
		
		position.width = guiTextureTexture.width;
		position.height = guiTextureTexture.height;
		
		// x is 0, -w/2 or -w for left, center or right, and y is 0, -h/2 or -h for lower, middle
		// or upper. A 100x40 texture with UpperRight gives x = -100, y = -40 before margins.
		switch (anchor) {
		case TextAnchor.LowerCenter:
			position.x = - texW;
			position.y =  0;
			break;
		case TextAnchor.LowerLeft:
			position.x = 0;
			position.y = 0;
			break;
		case TextAnchor.LowerRight:
			position.x = - 2 * texW;
			position.y = 0;
			break;
			
		case TextAnchor.MiddleCenter:
			position.x = - texW;
			position.y = - texH;
			break;
		case TextAnchor.MiddleLeft:
			position.x = 0;
			position.y = - texH;
			break;
		case TextAnchor.MiddleRight:
			position.x = - 2 * texW;
			position.y = - texH;
			break;
			
		case TextAnchor.UpperCenter:
			position.x = - texW;
			position.y = - 2 * texH;
			break;
		case TextAnchor.UpperLeft:
			position.x = 0;
			position.y = - 2 * texH;
			break;
		case TextAnchor.UpperRight:
			position.x = - 2 * texW;
			position.y = - 2 * texH;
			break;
			
		default:
			break;
		}
			
		position.x += margins.x;
		position.y += margins.y;
	
		// Written back as a whole because pixelInset is a Rect value.
		_guiTexture.pixelInset = position;
	}
}
