/*
 * Blends a renderer material color through an ordered list of colors. The value given to
 * SetProgress is read as a 0 to 1 position along that list, so faded in means the last color is
 * showing and faded out means the first.
 */
using UnityEngine;

public class ColorFader : Fader
{
	private Renderer _renderer;
	public Color[] colors = new Color[1];
	public string colorName = "_Color";
	
	private void Awake()
	{
		_renderer = renderer;
	}

	public override void SetProgress( float progress )
	{
		float lerp = progress;
		
		// Progress 1 is handled apart because the segment math would put firstIndex on the last
		// color and wrap lastIndex to 0.
		if( lerp == 1 )
			SetColor( colors[colors.Length-1] );
		else
		{
			// by is the share of progress covered by each segment: with 3 colors, progress 0.75
			// gives by 0.5, firstIndex 1 and cLerp 0.5, which lands halfway from colors[1] to
			// colors[2].
			float by = 1 / (float) (colors.Length-1);
			int firstIndex = (int) ((lerp - (lerp % by)) * (colors.Length-1));
			int lastIndex = firstIndex + 1;
			if( lastIndex >= colors.Length )
				lastIndex = 0;

			float cLerp = (lerp % by) / by;
			Color cColor;
			if( cLerp == 0 )
				cColor = colors[firstIndex];
			else
				cColor = Color.Lerp( colors[firstIndex], colors[lastIndex], cLerp );
			
			SetColor( cColor );
		}
	}
	
	public override bool IsFadedIn()
	{
		if( GetColor() == colors[colors.Length-1] )
			return true;
		return false;
	}
	
	public override bool IsFadedOut()
	{
		if( GetColor() == colors[0] )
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
