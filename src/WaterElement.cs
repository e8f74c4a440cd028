/*
 * Marks water surfaces: objects entering get a splash effect and a message carrying the surface
 * height, and objects leaving get an end message.
 */
using UnityEngine;

public class WaterElement : Element {
	Transform _transform;
	
	void Start() {
		_transform = transform;
		
		if(SettingsManager.GetInstance() != null)
		{
			SettingsManager.GetInstance().UpdateWaterQuality();
		}
	}
	
	public void OnControllerColliderHit (ControllerColliderHit hit)
	{
		Debug.Log("Water : OnControllerColliderHit");
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
		Debug.Log("Water : OnPlayerHit");
	}
	
    void OnTriggerExit(Collider other)
    {
        // Send message to that collider's object, or all its parents
		other.SendMessageUpwards("OnWaterSurfaceContactEnd", SendMessageOptions.DontRequireReceiver);
    }
   

	
	void OnTriggerEnter(Collider other)
    {
        // Places the splash at the object's x, the surface's y and z 0, facing up. The
        // ActivePlatform layer gets no splash.
        if (SceneInfo.GetInstance() != null && other.gameObject.layer != LayerMask.NameToLayer("ActivePlatform"))
            SceneInfo.GetInstance().GenerateHitFX(material, new Vector3(other.transform.position.x, _transform.position.y, 0),  Vector3.up);

        // Send to that collider's object, and all its parents!
        other.SendMessageUpwards("OnWaterSurfaceContactBegin", _transform.position.y, SendMessageOptions.DontRequireReceiver);
    }
}
