/*
 * When dieOnTouch is set, any collider entering the trigger and any player controller that hits it
 * gets OnDeadZoneTouched sent up its hierarchy, with no receiver required.
 */
using UnityEngine;

public class Generic : Element {
	public bool dieOnTouch;
	
	void OnTriggerEnter(Collider other) {
		if (dieOnTouch) {
			other.SendMessageUpwards("OnDeadZoneTouched", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
		if (dieOnTouch) {
			player.SendMessageUpwards("OnDeadZoneTouched", SendMessageOptions.DontRequireReceiver);
		}
	}
}
