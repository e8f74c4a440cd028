/*
 * Keeps a quad mesh covering the aspect-corrected screen rectangle from RatioKeeper. A quad is
 * built either by the static GenerateQuad or on Start when generateQuadOnStart is set.
 * GenerateQuad creates a new object with a 4:3 ratio and the full relative rectangle unless others
 * are given. Each resolution callback then resizes the existing mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class RatioDependentQuad : RatioKeeper
{

	public bool generateQuadOnStart = false;
	public float distanceToCamera = 1;

	public static GameObject GenerateQuad (float distanceToCamera, string name)
	{
		return GenerateQuad (distanceToCamera, name, 4.0f / 3.0f);
	}

	public static GameObject GenerateQuad (float distanceToCamera, string name, float ratio)
	{
		return GenerateQuad (distanceToCamera, name, ratio, new Rect (0, 0, 1, 1));
	}

	public static GameObject GenerateQuad (float distanceToCamera, string name, float ratio, Rect relativeRect)
	{
		GameObject gameObject = new GameObject (name);
		// RequireComponent makes AddComponent also add the MeshFilter and MeshRenderer this class
		// needs.
		RatioDependentQuad quad = (RatioDependentQuad)gameObject.AddComponent (typeof(RatioDependentQuad));
		quad.ratio = ratio;
		quad.distanceToCamera = distanceToCamera;
		quad.relativeRect = relativeRect;
		quad.CreateQuad ();
	

		return gameObject;
	}

	public override void OnResolutionChanged ()
	{
		base.OnResolutionChanged ();
		AdaptQuad ();
	}

	void Start ()
	{
		MeshFilter _filter = (MeshFilter)GetComponent (typeof(MeshFilter));
		if (_filter != null) {
			if (generateQuadOnStart) {
				CreateQuad ();
			}
		}
	}

	void AdaptQuad ()
	{
		MeshFilter _filter = (MeshFilter)GetComponent (typeof(MeshFilter));
		QuadGenerator.SetQuadSize (_filter, distanceToCamera, correctedScreenRect);
	}

	void CreateQuad ()
	{
		MeshFilter _filter = (MeshFilter)GetComponent (typeof(MeshFilter));
		_filter.mesh = QuadGenerator.GenerateMesh (distanceToCamera, new Rect (0, 0, Screen.width, Screen.height));
	
		// The rectangle must be recomputed before AdaptQuad, which reads it to move the
		// full-screen vertices onto the corrected area.
		UpdateCorrectedScreenRect ();
		AdaptQuad ();
	}
}
