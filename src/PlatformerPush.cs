/*
 * Pushes non-kinematic rigidbodies that the character controller runs into, with force scaled by
 * the controller's speed, capped at walk speed.
 */
using UnityEngine;

public class PlatformerPush : MonoBehaviour
{
	PlatformerController controller;

    private float pushPower = 0.5f;
    /// <summary>
    /// -1 sets every bit, so bodies on any layer can be pushed.
    /// </summary>
    private LayerMask pushLayers = -1;
	
	void Start()
	{
		controller = (PlatformerController)GetComponent(typeof(PlatformerController));
	}
	
    public void OnControllerColliderHit (ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;

        if (body == null || body.isKinematic)
            return;

        int bodyLayerMask = 1 << body.gameObject.layer;
        if ((bodyLayerMask & pushLayers.value) == 0)
            return;

        // Skips hits while moving mostly downward, such as landing on a body.
        if (hit.moveDirection.y < -0.15f)
            return;

        Vector3 force = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        // Only the horizontal part of the move direction is used, times 0.5 * 150 * deltaTime *
        // min(speed, walkSpeed).
        body.AddForceAtPosition(force * pushPower * 150f * Time.deltaTime * Mathf.Min(controller.GetSpeed(), controller.movement.walkSpeed), hit.point);
   }
}
