/*
 * Positions GUI window rectangles against the main camera's pixel size, with y counted down from
 * the top of the screen, and returns the moved copy.
 */
using UnityEngine;

public class UnityGuiUtils
{
	public static Rect CenterWindow(Rect windowRect)
	{
		float halfWidth = windowRect.width * 0.5f;
		float halfHeight = windowRect.height * 0.5f;

		Vector2 center = new Vector2( Camera.main.pixelWidth * 0.5f, Camera.main.pixelHeight * 0.5f);

		// Example: a 200×100 window on an 800×600 camera goes to x 300, y 250.
		windowRect.x = center.x - halfWidth;
		windowRect.y = center.y - halfHeight;

		return windowRect;
	}

	public static Rect AlignWindowUpperRight( Rect windowRect )
	{
		windowRect.x = Camera.main.pixelWidth - windowRect.width;
		windowRect.y = 0.0f;

		return windowRect;
	}

	public static Rect AlignWindowLowerRight( Rect windowRect )
	{
		windowRect.x = Camera.main.pixelWidth - windowRect.width;
		windowRect.y = Camera.main.pixelHeight - windowRect.height;

		return windowRect;
	}

	public static Rect AlignWindowLowerCenter( Rect windowRect )
	{
		float halfWidth = windowRect.width * 0.5f;
		Vector2 center = new Vector2( Camera.main.pixelWidth * 0.5f, Camera.main.pixelHeight * 0.5f);

		windowRect.x = center.x - halfWidth;
		windowRect.y = Camera.main.pixelHeight - windowRect.height;

		return windowRect;
	}

	public static Rect AlignWindowLowerLeft( Rect windowRect )
	{
		windowRect.x = 0.0f;
		windowRect.y = Camera.main.pixelHeight - windowRect.height;

		return windowRect;
	}

	public static Rect AlignWindowSidesToWorldPoint( Rect windowRect, Vector3 worldPosition )
	{
		float halfWidth = windowRect.width * 0.5f;
		float halfHeight = windowRect.height * 0.5f;

		Vector2 center = Camera.main.WorldToScreenPoint(worldPosition);

		windowRect.x = center.x - halfWidth;
		// Screen points count y up from the bottom, so the height is subtracted to get GUI
		// coordinates with y counted down from the top.
		windowRect.y = Camera.main.pixelHeight - center.y - halfHeight;

		return windowRect;
	}
}
