/*
 * Builds a camera-facing quad mesh sized to its material's main texture and offset so the chosen
 * anchor corner or edge sits at the origin, then shifted by margins. Place runs when the component
 * starts and can be called again to rebuild the mesh.
 */
using UnityEngine;

[RequireComponent( typeof( MeshFilter ) ) ] 
[RequireComponent( typeof( MeshRenderer ) ) ] 
public class GUIQuadPlacer : GUIElementPlacer {
	
	Renderer _renderer;
	MeshFilter _filter;
	float distanceToCamera = 1; 
	
	public override void Place () {
		
		if (_renderer == null) {
			_renderer = renderer;
		}
		
		if (_filter == null) {
			_filter = (MeshFilter) GetComponent (typeof(MeshFilter));
		}
		
		// No texture means no size to work from, so the current mesh is kept.
		if (_renderer.sharedMaterial.mainTexture == null) {
			return;
		}
		
		// The object is reset to the origin first, so the whole offset comes from the mesh
		// rectangle.
		transform.position = new Vector3 (0, 0, 0);
		
		Texture2D quadTexture = (Texture2D) _renderer.sharedMaterial.mainTexture;
		float texW = quadTexture.width / 2f;
		float texH = quadTexture.height / 2f;
		
		Rect position = new Rect();
		position.width = quadTexture.width;
		position.height = quadTexture.height;
		
		// x is 0 for left, -w/2 for center and -w for right, and y is 0 for lower, -h/2 for middle
		// and -h for upper. A 128x64 texture with MiddleCenter gives x = -64, y = -32 before
		// margins are added.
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
			// Any other anchor keeps x and y at 0, the same as LowerLeft.
			break;
		}
			
		position.x += margins.x;
		position.y += margins.y;

		Mesh mesh = QuadGenerator.GenerateMesh(distanceToCamera, position);
		_filter.mesh = mesh;
	}
}
