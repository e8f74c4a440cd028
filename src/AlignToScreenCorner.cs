/*
 * On a resolution change, moves the object to the chosen screen corner, edge midpoint or center as
 * seen by the main camera, keeping its distance along the camera's view direction.
 */
using UnityEngine;

public class AlignToScreenCorner :  ResolutionListener {
	public TextAnchor anchor;
	
	public override void OnResolutionChanged() {
		Vector2 corner = Vector2.one;
		switch(anchor) {
		case TextAnchor.LowerCenter:
			corner = new Vector2(.5f, 0);
			break;
		case TextAnchor.LowerLeft:
			corner = new Vector2(0, 0);
			break;
		case TextAnchor.LowerRight:
			corner = new Vector2(1, 0);
			break;
		case TextAnchor.MiddleCenter:
			corner = new Vector2(.5f, .5f);
			break;
		case TextAnchor.MiddleLeft:
			corner = new Vector2(0, .5f);
			break;
		case TextAnchor.MiddleRight:
			corner = new Vector2(1, .5f);
			break;
		case TextAnchor.UpperCenter:
			corner = new Vector2(.5f, 1);
			break;
		case TextAnchor.UpperLeft:
			corner = new Vector2(0, 1);
			break;
		case TextAnchor.UpperRight:
			corner = new Vector2(1, 1);
			break;
		default:
			break;
		}
		
		Ray strafeRay = Camera.main.ViewportPointToRay(corner);
		
		// The plane faces the camera and passes through the current position, so only the
		// on-screen placement changes; if the ray misses the plane, the object stays where it is.
		Plane normalPlane = new Plane(- Camera.main.transform.forward, transform.position);
		float dist = 0;
		if (normalPlane.Raycast(strafeRay, out dist))
		{
			transform.position = strafeRay.GetPoint(dist);
		}
	}
}
