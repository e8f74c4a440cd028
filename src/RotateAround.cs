/*
 * Orbits the object around point's position by speed degrees per second about axis, in Update or
 * in LateUpdate depending on lateUpdate. While cullingRenderer is not visible, the rotation is
 * only added up in nonRendererDelta. It is then applied in one step on the next visible frame.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {
	public Transform point;
	public bool local;
	
	public Vector3 axis;
	public float speed;
	
	public bool lateUpdate;
	
	private Transform _transform;
	
	private float nonRendererDelta;
	public Renderer cullingRenderer;
	
	// Use this for initialization
	void Start () {
		_transform = transform;
		
		if (cullingRenderer == null)
		{
			// This defaults to the object's own renderer. If there is none, the object rotates
			// every frame.
			cullingRenderer = renderer;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!lateUpdate)
		{
			DoYourStuff();
		}
	}
	
	void LateUpdate()
	{
		if (lateUpdate)
		{
			DoYourStuff();
		}
	}
	
	void DoYourStuff()
	{
		if (cullingRenderer != null && !(cullingRenderer.isVisible))
		{
			nonRendererDelta += speed * Time.deltaTime;
			// Keeps the saved angle within about ±360 degrees; for example, 370 wraps to 10, which
			// is the same turn.
			if (nonRendererDelta > 360)
			{
				nonRendererDelta -= 360;
			}
			else if (nonRendererDelta < -360)
			{
				nonRendererDelta += 360;
			}
		}
		else
		{
			if (!local)
			{
				_transform.RotateAround(point.position, axis, nonRendererDelta + speed * Time.deltaTime);
			}
			else
			{
				// With local, axis is given in the object's own space and converted to world space
				// each frame.
				_transform.RotateAround(point.position, transform.TransformDirection(axis), nonRendererDelta + speed * Time.deltaTime);
			}
			nonRendererDelta = 0;
		}
	}
}
