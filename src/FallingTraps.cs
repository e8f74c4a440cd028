/*
 * A one-shot trap: any collider entering this object's trigger starts the fall, and each listed
 * trigger collider is given a TriggerProxy that targets this object. The fall plays the animation
 * and the falling sound, waits timeToFall, then plays the crush sound, bursts the particles,
 * removes objectsToDestroy and shakes the camera, as the flags allow.
 */
using UnityEngine;
using System.Collections;

public class FallingTraps : Element {
	public float timeToFall = 0.5f;
	public bool destroyOnFall = true;
	public bool rumbleCameraOnFall = true;
	public Collider[] triggers;
	public Animation _animation;
	public GameObject[] objectsToDestroy;
	
	public bool instantDeath;
	
	public ParticleEmitter[] particles;
	public AudioClip fallingSound;
	public AudioClip crushSound;
	
	private bool falling;
	
	// Use this for initialization
	void Start () {
		foreach (Collider trigger in triggers) {
			TriggerProxy tp = trigger.gameObject.AddComponent<TriggerProxy>();
			tp.target = this.gameObject;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		Fall();
	}
	
	void Fall() {
		// falling is never cleared, so the trap runs only once.
		if (!falling) {
			falling = true;
			StartCoroutine("_Fall");
		}
	}
	
	IEnumerator _Fall() {
		_animation.Play();
		OneShotAudioSource.PlayOneShotAudio(fallingSound, transform.position);
		
		yield return new WaitForSeconds(timeToFall);
		
		OneShotAudioSource.PlayOneShotAudio(crushSound, transform.position);
		
		foreach (ParticleEmitter part in particles) {
			part.Emit();
		}
		
		if (destroyOnFall) {
			foreach (GameObject go in objectsToDestroy) {
				Destroy(go);
			}
		}
		
		if (rumbleCameraOnFall) {
			CameraTraveling.GetInstance().Rumble();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
