/*
 * Fades a GUIText by writing the value passed to SetProgress straight into its material alpha.
 * Faded in means an alpha of at least 1 and faded out an alpha of 0 or less, whatever range holds.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class GUITextFader : Fader
{
	private GUIText _guiText;
	
	private void Awake()
	{
		_guiText = guiText;	
	}
	
	public override void SetProgress( float progress )
	{
		Color c = GetColor();
		c.a = progress;
		SetColor( c );
	}
	
	public override bool IsFadedIn()
	{
		if( GetColor().a >= 1.0f )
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
		return _guiText.material.color;
	}
	
	private void SetColor( Color c )
	{
		_guiText.material.color = c;
	}
}
