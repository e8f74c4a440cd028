/*
 * Builds four-vertex quad meshes, and GameObjects to show them, either fitted to a rectangle of
 * screen pixels through the main camera or centred on the local origin at a given size.
 * Screen-fitted meshes cast a ray through each corner of the rectangle, grown by one pixel on
 * every side, and take the point at the given distance along it. SetQuadSize reruns that step on
 * an existing mesh. Every builder shares the vertex order bottom-left, bottom-right, top-right,
 * top-left, the same two triangles, and UVs running from 0 to 1 across that order.
 */
using UnityEngine;

public class QuadGenerator
{

	public QuadGenerator ()
	{
	}

	public static GameObject GenerateFullscreenQuad (string quadName, float distanceToCamera)
	{
		Rect screenDimensions = new Rect (0, 0, Screen.width, Screen.height);
		return GenerateQuad (quadName, distanceToCamera, screenDimensions);
	}

	public static GameObject GenerateQuad (string quadName, float distanceToCamera, Rect screenDimensions)
	{
		// The mesh vertices are world positions. The new object sits at the origin with an
		// identity transform, so it lines up with the screen only while that transform is left
		// unchanged.
		GameObject gameObject = new GameObject (quadName);
		gameObject.AddComponent (typeof(MeshRenderer));
		MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
		meshFilter.mesh = GenerateMesh (distanceToCamera, screenDimensions);

		return gameObject;
	}

	public static Mesh GenerateMesh (float distanceToCamera, Rect screenDimensions)
	{
		return GenerateMesh (distanceToCamera, screenDimensions, null);
	}

	public static Mesh GenerateMesh (float distanceToCamera, Rect _screenDimensions, Transform parent)
	{
		Rect screenDimensions = _screenDimensions;
		// Growing the rectangle by one pixel on each side makes the quad overhang its edges; a
		// full 800x600 screen becomes x -1, y -1, width 802, height 602.
		screenDimensions.x -= 1;
		screenDimensions.y -= 1;
		screenDimensions.width += 2;
		screenDimensions.height += 2;

		Camera _camera = Camera.main;
		Vector3[] verticies = new Vector3[4];
		// Each corner is the point distanceToCamera units along the camera's ray through that
		// screen point.
		verticies [0] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x, screenDimensions.y, 0)).GetPoint (distanceToCamera);
		verticies [1] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x + screenDimensions.width, screenDimensions.y, 0)).GetPoint (distanceToCamera);
		verticies [2] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x + screenDimensions.width, screenDimensions.y + screenDimensions.height, 0)).GetPoint (distanceToCamera);
		verticies [3] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x, screenDimensions.y + screenDimensions.height, 0)).GetPoint (distanceToCamera);

		if (parent != null) {
			for (int i = 0; i < verticies.Length; i++) {
				// With a parent given, the vertices become local to it, for use on an object that
				// shares the parent's space.
				verticies [i] = parent.InverseTransformPoint (verticies [i]);
			}

		}

		// Triangles 3-1-0 and 3-2-1 split the quad along the diagonal from top-left to
		// bottom-right.
		int[] triangles = new int[] { 3, 1, 0, 3, 2, 1 };
		Vector2[] uv = new Vector2[4];
		uv [0] = new Vector2 (0, 0);
		uv [1] = new Vector2 (1, 0);
		uv [2] = new Vector2 (1, 1);
		uv [3] = new Vector2 (0, 1);
		Vector3[] normal = new Vector3[4];
		// Only this builder sets normals; the centred builders leave them unset.
		normal [0] = new Vector3 (0, 0, -1);
		normal [1] = normal [0];
		normal [2] = normal [0];
		normal [3] = normal [0];
		
		Mesh mesh = new Mesh ();
		mesh.name = "Quad";
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.normals = normal;
		mesh.uv = uv;

		return mesh;
	}

	public static void SetQuadSize (MeshFilter _filter, float distanceToCamera, Rect _screenDimensions)
	{
		Rect screenDimensions = _screenDimensions;
		screenDimensions.x -= 1;
		screenDimensions.y -= 1;
		screenDimensions.width += 2;
		screenDimensions.height += 2;

		Camera _camera = Camera.main;
		Vector3[] verticies = new Vector3[4];
		verticies [0] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x, screenDimensions.y, 0)).GetPoint (distanceToCamera);
		verticies [1] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x + screenDimensions.width, screenDimensions.y, 0)).GetPoint (distanceToCamera);
		verticies [2] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x + screenDimensions.width, screenDimensions.y + screenDimensions.height, 0)).GetPoint (distanceToCamera);
		verticies [3] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x, screenDimensions.y + screenDimensions.height, 0)).GetPoint (distanceToCamera);
		// Only vertex positions are replaced, in the same order as GenerateMesh, so the existing
		// triangles and UVs still fit. No parent conversion is applied here, so the positions are
		// in world space.
		_filter.mesh.vertices = verticies;
	}

	public static Mesh GenerateCenteredQuad (Rect _screenDimensions)
	{
		Rect screenDimensions = _screenDimensions;
		screenDimensions.x -= 1;
		screenDimensions.y -= 1;
		screenDimensions.width += 2;
		screenDimensions.height += 2;

		Camera _camera = Camera.main;
		Vector3[] verticies = new Vector3[4];

		Vector3[] corners = new Vector3[4];
		// determine the size of the quad
		corners [0] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x, screenDimensions.y, 0)).GetPoint (0);
		corners [1] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x + screenDimensions.width, screenDimensions.y, 0)).GetPoint (0);
		corners [2] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x + screenDimensions.width, screenDimensions.y + screenDimensions.height, 0)).GetPoint (0);
		corners [3] = _camera.ScreenPointToRay (new Vector3 (screenDimensions.x, screenDimensions.y + screenDimensions.height, 0)).GetPoint (0);
		// Corners are taken at distance zero, the ray origins on the camera's near plane, and only
		// their spacing is kept; the quad itself is centred on the local origin.
		float halfWidth = Vector3.Distance (corners [0], corners [1]) / 2;
		float halfHeight = Vector3.Distance (corners [1], corners [2]) / 2;

		// apply size on verticies
		verticies [0] = new Vector3 (-halfWidth, -halfHeight, 0);
		verticies [1] = new Vector3 (halfWidth, -halfHeight, 0);
		verticies [2] = new Vector3 (halfWidth, halfHeight, 0);
		verticies [3] = new Vector3 (-halfWidth, halfHeight, 0);

		int[] triangles = new int[] { 3, 1, 0, 3, 2, 1 };
		Vector2[] uv = new Vector2[4];
		uv [0] = new Vector2 (0, 0);
		uv [1] = new Vector2 (1, 0);
		uv [2] = new Vector2 (1, 1);
		uv [3] = new Vector2 (0, 1);

		Mesh mesh = new Mesh ();
		mesh.name = "Quad";
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.uv = uv;

		return mesh;
	}

	public static GameObject GenerateCenteredWorldQuad (string name, Vector2 worldSize)
	{
		GameObject gameObject = new GameObject (name);
		gameObject.AddComponent (typeof(MeshRenderer));
		MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
		meshFilter.mesh = GenerateCenteredWorldQuadMesh (worldSize);

		return gameObject;
	}

	public static GameObject GenerateGameObjectWithMesh (string name, Mesh mesh)
	{
		GameObject gameObject = new GameObject (name);
		gameObject.AddComponent (typeof(MeshRenderer));
		MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
		meshFilter.mesh = mesh;
		return gameObject;
	}

	public static Mesh GenerateCenteredWorldQuadMesh (Vector2 worldSize)
	{

		Vector3[] verticies = new Vector3[4];
		// A world size of (2, 1) gives corners at x plus or minus 1 and y plus or minus 0.5.
		float halfWidth = worldSize.x / 2;
		float halfHeight = worldSize.y / 2;

		// apply size on verticies
		verticies [0] = new Vector3 (-halfWidth, -halfHeight, 0);
		verticies [1] = new Vector3 (halfWidth, -halfHeight, 0);
		verticies [2] = new Vector3 (halfWidth, halfHeight, 0);
		verticies [3] = new Vector3 (-halfWidth, halfHeight, 0);

		int[] triangles = new int[] { 3, 1, 0, 3, 2, 1 };
		Vector2[] uv = new Vector2[4];
		uv [0] = new Vector2 (0, 0);
		uv [1] = new Vector2 (1, 0);
		uv [2] = new Vector2 (1, 1);
		uv [3] = new Vector2 (0, 1);

		Mesh mesh = new Mesh ();
		mesh.name = "Quad";
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.uv = uv;

		return mesh;
	}
}
