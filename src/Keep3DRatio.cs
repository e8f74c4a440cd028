/*
 * Scales an object so that its renderer's bounds, as seen through the main camera, fill the
 * aspect-corrected screen rectangle that RatioKeeper computes. Start picks the renderer, fixes the
 * ratio at 4:3 and adapts once, and each resolution callback adapts again. Adapting resets the
 * local scale to one, measures the bottom and left edges of the bounds in screen pixels, and
 * divides the corrected rectangle's size by them. In the editor, a red outline of the bounds is
 * drawn as a gizmo.
 */
using UnityEngine;

public class Keep3DRatio : RatioKeeper
{
	public Renderer targetRenderer;

	void Start ()
	{
		if (targetRenderer == null) {
			// Falls back to the renderer on this same object when none is assigned in the
			// inspector.
			targetRenderer = renderer;
		}
		ratio = 4.0f / 3.0f;

		AdaptScale ();
	}

	void OnDrawGizmos ()
	{
		if (targetRenderer == null) {
			return;
		}

		Bounds bounds = targetRenderer.bounds;
		Vector3[] coordinates = new Vector3[] { new Vector3 (bounds.center.x - bounds.extents.x, bounds.center.y - bounds.extents.y, 0), new Vector3 (
				bounds.center.x + bounds.extents.x, bounds.center.y - bounds.extents.y, 0), new Vector3 (bounds.center.x + bounds.extents.x, bounds.center.y
				+ bounds.extents.y, 0), new Vector3 (bounds.center.x - bounds.extents.x, bounds.center.y + bounds.extents.y, 0) };

		Gizmos.color = Color.red;
		Gizmos.DrawLine (coordinates [0], coordinates [1]);
		Gizmos.DrawLine (coordinates [1], coordinates [2]);
		Gizmos.DrawLine (coordinates [2], coordinates [3]);
		Gizmos.DrawLine (coordinates [3], coordinates [0]);

	}

	void Update ()
	{

	}

	public override void OnResolutionChanged ()
	{
		base.OnResolutionChanged ();
		AdaptScale ();
	}

	void AdaptScale ()
	{

		if (targetRenderer == null) {
			return;
		}

		base.OnResolutionChanged ();

		// Resetting to unit scale first means the bounds below are measured unscaled, so repeated
		// calls don't compound. For example, an edge spanning 200 pixels with a corrected width of
		// 1440 gives a scale of 7.2.
		transform.localScale = new Vector3 (1, 1, 1);

		Bounds bounds = targetRenderer.bounds;
		Camera main = Camera.main;

		Vector3 worldX1 = new Vector3 (bounds.center.x - bounds.extents.x, bounds.center.y - bounds.extents.y, 0);
		Vector3 worldX2 = new Vector3 (bounds.center.x + bounds.extents.x, bounds.center.y - bounds.extents.y, 0);
		Vector2 screenX1 = main.WorldToScreenPoint (worldX1);
		Vector2 screenX2 = main.WorldToScreenPoint (worldX2);

		float screenWidth = Vector2.Distance (screenX1, screenX2);

		float scaleX = correctedScreenRect.width / screenWidth;

		Vector3 worldY1 = new Vector3 (bounds.center.x - bounds.extents.x, bounds.center.y - bounds.extents.y, 0);
		Vector3 worldY2 = new Vector3 (bounds.center.x - bounds.extents.x, bounds.center.y + bounds.extents.y, 0);
		Vector2 screenY1 = main.WorldToScreenPoint (worldY1);
		Vector2 screenY2 = main.WorldToScreenPoint (worldY2);

		float screenHeight = Vector2.Distance (screenY1, screenY2);
		float scaleY = correctedScreenRect.height / screenHeight;
		Vector3 s = transform.localScale;
		s.x = scaleX;
		// The vertical ratio is written to local z, and local y keeps the 1 set above.
		s.z = scaleY;
		transform.localScale = s;

	}

}
