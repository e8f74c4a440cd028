/*
 * Computes, in pixels, the largest rectangle of the given aspect ratio centred inside a relative
 * part of the screen. It also converts points and sizes between screen pixels and coordinates
 * relative to that rectangle. The rectangle is recomputed on each resolution callback.
 */
using UnityEngine;

public class RatioKeeper : ResolutionListener
{
	public Rect correctedScreenRect;
	public float ratio = 4.0f / 3.0f;
	public Rect relativeRect = new Rect (0, 0, 1, 1);

	public void UpdateCorrectedScreenRect ()
	{
		// The span is height minus y and width minus x, so the default (0, 0, 1, 1) uses the whole
		// screen.
		int _height = (int)((relativeRect.height - relativeRect.y) * Screen.height);
		int _width = (int)((relativeRect.width - relativeRect.x) * Screen.width);
		float currentRatio = (float)_width / (float)_height;
		
		// A 1920x1080 screen at 4:3 is too wide: the width becomes 1440 and x moves to 240, giving
		// (240, 0, 1440, 1080).
		if (currentRatio > ratio) {
			int newWidth = (int)(_height * ratio);
			float screenY = Screen.height * relativeRect.y;
			float screenX = Screen.width * relativeRect.x + (_width - newWidth) / 2f;
			correctedScreenRect = new Rect (screenX, screenY, newWidth, _height);
		} else {
			// A 1001x1001 screen is too tall: 1001 divided by 4/3 truncates to 750, plus one gives
			// 751, and y moves to 125.
			int newHeight = (int)(_width / ratio);
			newHeight++;
			float screenX = Screen.width * relativeRect.x;
			float screenY = Screen.height * relativeRect.y + (_height - newHeight) / 2f;
			correctedScreenRect = new Rect (screenX, screenY, _width, newHeight);
		}
	}

	public Vector2 RelativeToScreenPoint (Vector2 relativePoint)
	{
		Vector2 screenPoint = new Vector2 ();
		screenPoint.x = correctedScreenRect.x + relativePoint.x * correctedScreenRect.width;
		screenPoint.y = correctedScreenRect.y + relativePoint.y * correctedScreenRect.height;
		return screenPoint;
	}

	public Vector2 ScreenToRelativePoint (Vector2 screenPoint)
	{
		Vector2 relativePoint = new Vector2 ();
		relativePoint.x = (screenPoint.x - correctedScreenRect.x) / correctedScreenRect.width;
		relativePoint.y = (screenPoint.y - correctedScreenRect.y) / correctedScreenRect.height;
		return relativePoint;
	}

	/// <summary>
	/// Relative sizes are measured against the width of correctedScreenRect, both ways.
	/// </summary>
	public float ScreenToRelativeSize (float size)
	{
		return size / correctedScreenRect.width;
	}

	public float RelativeToScreenSize (float size)
	{
		return size * correctedScreenRect.width;
	}


	public override void OnResolutionChanged ()
	{
		UpdateCorrectedScreenRect ();
	}

}
