/*
 * Fades the renderer material color property named by colorName by writing the value passed to
 * SetProgress into its alpha. Faded in means an alpha of at least 1 and faded out an alpha of 0 or
 * less.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererFader : Fader
{
	private Renderer _renderer;
	public string colorName = "_Color";
	
	private void Awake()
	{
		_renderer = renderer;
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
		return _renderer.material.GetColor( colorName );
	}
	
	private void SetColor( Color c )
	{
		_renderer.material.SetColor( colorName, c );
	}
}
