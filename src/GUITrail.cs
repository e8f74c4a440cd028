/*
 * Flies a textured trail from a world point to a target transform and tells
 * HUDShowCollectibleCount when it has arrived. Go places it on the camera ray through the start
 * point at distanceToCam, gives it a starting velocity and turns its renderers on. Update then
 * bends the velocity toward the target until the trail passes the target's projection. It snaps to
 * the target, and one frame later turns everything off.
 */
using UnityEngine;

public class GUITrail : MonoBehaviour
{
	public WeaponTrail trail;
	public Collectible.CollectibleType collectibleType;
	
	public Transform target;
	private float speed = 5.0f;
	Vector3 currentVelocity;
	
	public Renderer otherRenderer;
	
	float distanceToCam = 2;
	
	bool stopNextFrame;
	
	bool running;
	
	void Start() {
		trail.SetEnabled(false);
		otherRenderer.enabled = false;
	}
	
	void Update()
	{
		if (!running) {
			return;
		}
		
		// Arrival is handled one frame after the snap to the target, so the trail is drawn once at
		// its end point before it is turned off.
		if (stopNextFrame) {
			trail.SetEnabled(false);
			running = false;
			otherRenderer.enabled = false;
			HUDShowCollectibleCount.GetInstance().OnTrailEnded(this);
			return;
		}
		
		Vector3 toTarget = target.position - transform.position;
		Vector3 desiredVelocity = toTarget.normalized * speed;

		// At 60 frames per second the blend factor is about 0.17, so the velocity turns toward the
		// target over a few frames rather than at once.
		currentVelocity = Vector3.Lerp(currentVelocity, desiredVelocity, Time.deltaTime * 10);

		transform.position += currentVelocity * Time.deltaTime;
		
		// Projects the target along the camera ray onto a plane through the trail that faces the
		// parent's forward axis, giving an end point in the same depth as the trail.
		Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(target.position));
		Plane p = new Plane(-transform.parent.forward, transform.position);
		float f;
		Vector3 end;
		if (p.Raycast(ray, out f)) {
			Vector3 inter = ray.GetPoint(f);
			end = transform.parent.InverseTransformPoint(inter);			
		}
		else {
			end = transform.parent.InverseTransformPoint(target.position);
		}
		// Measured in the parent's local space: once x drops below the end point or y rises above
		// it, the trail has passed the target on either axis and stops.
		if (transform.localPosition.x < end.x || transform.localPosition.y > end.y) {
			transform.position = target.position;
			stopNextFrame = true;
		}

		AlignToVelocity();
	}
	
	public bool IsRunning() {
		return running;
	}
	
	public void Go (Vector3 worldPosition, Transform targetTransform, Texture2D tex) {
		Ray r = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
		Vector3 p = r.GetPoint(distanceToCam);
		target = targetTransform;
		trail.SetTexture(tex);
		if (otherRenderer != null) {
			otherRenderer.material.mainTexture = tex;
		}
		transform.position = p;
		running = true;
		otherRenderer.enabled = true;
		
		trail.SetEnabled(true);
		
		stopNextFrame = false;
		
		// The starting velocity points right and half as much up, scaled to length 6, so the trail
		// arcs out before it turns toward the target.
		currentVelocity = transform.right + (.5f * transform.up);
		currentVelocity = currentVelocity.normalized * 6;
		
		AlignToVelocity();
	}
	
	void AlignToVelocity()
	{
		// The trail's right axis is set opposite to its motion, so its local +x points back along
		// its path.
		transform.right = -currentVelocity.normalized;
	}
}
