using UnityEngine;

/// <summary>
/// Passes this object's trigger events on to target, so a trigger on a child or another object
/// acts as one of target's own. The receivers may be private, and a target without one is
/// skipped.
/// </summary>
public class TriggerProxy : MonoBehaviour
{
	public GameObject target;
	
	void OnTriggerEnter(Collider other)
	{
		target.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTriggerStay(Collider other)
	{
		target.SendMessage("OnTriggerStay", other, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTriggerExit(Collider other)
	{
		target.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
	}
}
