using UnityEngine;
 
/// <summary>
/// Keeps the burn effect (origin) on the ground under its parent, and plays its emitters and audio
/// only while ground is within reach.
/// </summary>
public class FinalBossBurnFX : MonoBehaviour
{
	
	public LayerMask physicsLayer;
	
	public Rigidbody ignoreRigidbody;
	
	public Transform origin;
	
	public Transform parent;
	
	public ParticleEmitter[] emitters;
	
	// Use this for initialization
	void Start ()
	{
		foreach(ParticleEmitter emitter in emitters)
		{
			emitter.emit = false;
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		
		float checkDistance = 4.3f;
	    Ray downCheckRay = new Ray(parent.position, -origin.up);
		Debug.DrawLine(parent.position, downCheckRay.GetPoint(checkDistance));
		
		bool hitSomething = false;
		
		RaycastHit[] hits = Physics.RaycastAll(downCheckRay, checkDistance, physicsLayer.value);
		if (hits.Length > 0)
		{
			foreach(RaycastHit hit in hits)
			{
				// The first hit that is not the ignored rigidbody wins. RaycastAll results are not
				// ordered by distance, so this is not necessarily the nearest hit.
				if (hit.collider.attachedRigidbody != ignoreRigidbody)
				{
					origin.position = hit.point;
					hitSomething = true;
					break;
				}
			}
		}
		
		foreach(ParticleEmitter emitter in emitters)
		{
			emitter.emit = hitSomething;
			
			if (audio != null)
			{
				// Audio is started or stopped only when its state must change, so a playing clip
				// is not restarted every frame.
				if (audio.isPlaying != hitSomething)
				{
					if (hitSomething)
					{
						audio.Play();
					}
					else
					{
						audio.Stop();
					}
				}
			}
		}
		
	}
}
