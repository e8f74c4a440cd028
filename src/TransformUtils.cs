using UnityEngine;

/// <summary>
/// Puts a transform under a parent with an identity local pose.
/// </summary>
public class TransformUtils
{
	/// <summary>
	/// Parents t under parent and resets its local position, rotation and scale.
	/// </summary>
	public static void SetParentAndResetLocalTransform(Transform t, Transform parent)
	{
		ResetTransformLocalWithDepth(t, parent, 0.0f);
	}
	
	/// <summary>
	/// Parents t under parent at local position (0, 0, z), with no local rotation and unit scale.
	/// </summary>
	public static void ResetTransformLocalWithDepth(Transform t, Transform parent, float z)
	{
		t.parent = parent;
		t.localPosition = new Vector3(0.0f, 0.0f, z);
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}
}
