/*
 * Fades a GUITexture's color alpha and can stretch it to the screen size once in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class GUITextureFader : Fader
{
	private GUITexture _guiTexture;
	public bool fullscreen;
	
	private void Awake()
	{
		_guiTexture = guiTexture;
		
		if( fullscreen )
		{
			// Only width and height are replaced, so the inset keeps its original x and y offset.
			Rect pixelInset = _guiTexture.pixelInset;
			pixelInset.width = Screen.width;
			pixelInset.height = Screen.height;
			_guiTexture.pixelInset = pixelInset;
		}
	}

	public override void SetProgress( float progress )
	{
		// Halving maps progress 1 to alpha 0.5, which is the level IsFadedIn checks for.
		float lerp = progress/2.0f; //2.0f for fullscreenColor gray
		Color c = GetColor();
		c.a = lerp;
		SetColor( c );
	}
	
	public override bool IsFadedIn()
	{
		if( GetColor().a >= 0.5f )
			return true;
		return false;
	}
	
	public override bool IsFadedOut()
	{
		if( GetColor().a <= 0 )
			return true;
		return false;
	}
	
	private Color GetColor()
	{
		return _guiTexture.color;
	}
	
	private void SetColor( Color c )
	{
		_guiTexture.color = c;
	}
}
