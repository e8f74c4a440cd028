/*
 * After each frame's updates, puts this object at the main camera's x and y, with z set to -dst.
 */
using UnityEngine;

public class CameraHorizon : MonoBehaviour
{
    private Transform _transform;
    public float dst = 3.0f;

    void Start()
    {
        _transform = transform;
    }

    void LateUpdate()
    {
        // With no main camera, the object stays where it was.
        if(Camera.main != null)
        {
            var pos = Camera.main.transform.position;
            pos.z = -dst;
            _transform.position = pos;
        }
    }
}
