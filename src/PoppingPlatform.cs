/*
 * Slides a platform into view while the player is near and back out after they leave. Start sets
 * the platform 3.9 units along local x and builds a sibling sphere trigger of radius 5.8, whose
 * TriggerProxy targets this object. A percent of 0 is the out position and 1 is the original
 * position, and the platform moves in about half a second at speed 2. After the player leaves, a
 * 1.4-second timer keeps the platform in place before it retracts.
 */
using UnityEngine;

public class PoppingPlatform : MonoBehaviour {
	private Vector3 originalPosition;
	private Vector3 targetPosition;
	private float percent;
	private bool opening;
	private bool closing;
	private bool canPopIn;
	private Transform triggerTransform;
	private float radius = 5.8f;
	private Vector3 delta = new Vector3(3.9f, 0, 0);
	private float openSpeed = 2f;
	private Timer minimumOutTimer = new Timer();

	

	private void Start(){
		originalPosition = transform.localPosition;
		targetPosition = originalPosition + delta;
		transform.localPosition = targetPosition;
		
		GameObject triggerParent = new GameObject("PoppingPlatformTrigger");
		triggerParent.transform.parent = transform.parent;
		triggerParent.transform.localScale = Vector3.one;
		triggerParent.transform.localRotation = Quaternion.identity;
		SphereCollider c = triggerParent.AddComponent<SphereCollider>();
		c.isTrigger = true;
		Vector3 pos = transform.position;
		// The trigger sits at z 0, level with the player, even when the platform is at another
		// depth.
		pos.z = 0;
		triggerParent.transform.position = pos;
		triggerParent.AddComponent<TriggerProxy>().target = gameObject;
		c.radius = radius;
		triggerParent.layer = LayerMask.NameToLayer("PlayerTrigger");
		
		minimumOutTimer.SetInterval(1.4f);
	}
	
	private void OnTriggerEnter(Collider other){
		if(!opening && other.tag == "Player"){
			opening = true;
			closing = false;
			canPopIn = false;
		}
	}
	
	private void OnTriggerExit(Collider other){
		if(!closing && other.tag == "Player"){
			opening = false;
			closing = true;
			canPopIn = false;
			minimumOutTimer.ReStart();
		}
	}
	
	private void Update(){
		if(!canPopIn && minimumOutTimer.Update()){
			canPopIn = true;
		}
		
		// During the 1.4-second grace period after the player leaves, the platform keeps moving
		// in, or stays put at 1, instead of retracting.
		if((closing && !canPopIn) || opening ){
			percent += Time.deltaTime * openSpeed;
			if(percent >= 1){
				opening 	= false;
				percent = 1;
			}
			transform.localPosition = Vector3.Lerp(targetPosition, originalPosition, Mathfx.Hermite(0, 1, percent));
		}else if(closing && canPopIn){
			percent -= Time.deltaTime * openSpeed;
			if(percent <= 0){
				percent = 0;
				closing = false;
			}
			transform.localPosition = Vector3.Lerp(targetPosition, originalPosition, Mathfx.Hermite(0, 1, percent));
		}
	}
}
