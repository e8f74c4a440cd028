using UnityEngine;

/// <summary>
/// Fullscreen fade, use a 2D guiTexture 
/// </summary>
public class FullscreenTextureFader : Fader
{
	public Color backgroundColor; //not used
	
	/// <summary>
	/// Texture of the guiTexture
	/// </summary>
	public Texture2D texture;
	
	/// <summary>
	/// Show on Awake ?
	/// </summary>
	public bool showOnLoad = true;
	
	/// <summary>
	/// Is the guiTexture enabled ?
	/// </summary>
	private bool isEnabled;
	
	/// <summary>
	/// If true, keep initial texture at a 1/1 ratio, if false, stretch texture on screen
	/// </summary>
	public bool dontStretch = true;
	
	/// <summary>
	/// The texture must be assigned in the inspector; SetTexture reads its size.
	/// </summary>
	private void Awake()
	{
		SetTexture();
		if( showOnLoad )
			SetProgress( 1 );
		else
			SetProgress( 0 );
	}
	
	public void SetTexture( Texture2D _texture )
	{
		texture = _texture;
		SetTexture();
	}
	
	private void SetTexture()
	{
		guiTexture.texture = texture;
		if( dontStretch )
		{
			// Centered on the anchor; a texture larger than the screen is scaled down to fit,
			// keeping aspect, but is never scaled up.
			Vector2 center = new Vector2( texture.width/2f, texture.height/2f );
			float ratio = 1;
			if( texture.width > Screen.width )
				ratio = (float) Screen.width / (float) texture.width;

			if( texture.height > Screen.height )
			{
				// The smaller ratio wins, so both width and height fit.
				float _ratio = (float) Screen.height / (float) texture.height;
				ratio = Mathf.Min( _ratio, ratio);
			}

			Rect pixelInset = new Rect( -center.x * ratio, -center.y * ratio, texture.width * ratio, texture.height * ratio );
			guiTexture.pixelInset = pixelInset;
		}
		else
		{
			Rect pixelInset = new Rect( 0, 0, Screen.width, Screen.height );
			guiTexture.pixelInset = pixelInset;
		}
	}
	
	public override void OnResolutionChanged ()
	{
		SetTexture();
	}

	private void Update()
	{
	}
	
	protected override void OnFadedOut ()
	{
	}

	public override void SetProgress( float progress )
	{
		if( progress > 0 && !isEnabled ) 
			SetEnabled( true );
		
		Color backgroundColor = Color.gray;
		// GUITexture color is doubled when drawn, so gray at half alpha gives a neutral tint at
		// full strength.
		backgroundColor.a = ( progress * range.y ) / 2;
		guiTexture.color = backgroundColor;

		if( progress == 0 && isEnabled )
			SetEnabled( false );
	}
	
	private void SetEnabled( bool en )
	{
		guiTexture.enabled = en;
		isEnabled = en;
	}
	
	public override bool IsFadedIn()
	{
		// Matches SetProgress, which writes half of range.y.
		if( guiTexture.color.a >= ( range.y * 0.5f ))
			return true;
		return false;
	}
	
	public override bool IsFadedOut()
	{
		if( guiTexture.color.a <= 0 )
			return true;
		return false;
	}
}
