/*
 * A thrown bomb that gets its launch velocity and spin in Start, then explodes on first contact or
 * on a timer, as its flags choose, damaging what lies within area through the hit manager and
 * removing itself once the explosion sound has played.
 */
using UnityEngine;
using System.Collections;

public class LaunchBomb : SecondaryWeapon {
	
	/// <summary>
	/// Only the first collision is handled; later contacts do nothing.
	/// </summary>
	private bool hasHit;

	public GameObject bombMesh;
	public ParticleEmitter explosion;
	public AudioClip explosionSound;

	public float area = 3.3f;
	public bool explodeOnTimer;
	public float explodeTime = 2.2f;

	public bool stickOnContact;
	public bool explodeOnContact = true;
	public bool explodeOnContactWithTimer;

	private float penetration = 0.1f;
	private Timer explodeTimer = new Timer();

	public LaunchBomb() {}

	// Use this for initialization
	void Start () {
		Vector3 direction = new Vector3(launchDirection, launchHeight, 0);
		rigidbody.velocity = direction*speed;
		direction.Normalize();

		rigidbody.angularVelocity = new Vector3(0, 0, -10);
		bombMesh.SetActiveRecursively(true);
		hasHit = false;
		explodeTimer.SetInterval(explodeTime);
	}
	
	// Update is called once per frame
	void Update () {
		if(explodeOnTimer && explodeTimer.Update()) {
			Explode();
			// Clearing the flag stops a second timed explosion.
			explodeOnTimer = false;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if(!hasHit) {
			hasHit = true;
			if(explodeOnContact) {
				if(stickOnContact) {
					// With physics removed, the bomb rides along as a child of the object it hit.
					Destroy(rigidbody);
					Destroy(collider);

					transform.parent = collision.transform;
					transform.position = collision.contacts[0].point + penetration*collision.contacts[0].normal;
				}

				if(explodeOnContactWithTimer) {
					// Contact then only arms the timer, and Update performs the explosion.
					explodeOnTimer = true;	
				} else {
					Explode();
				}
			}
		}
	}
	
	void Explode() {
		hitManager.AreaOfEffect(transform.position, area, 15, Weapons.CONTACT_BOMB, WeaponHitOrigin.PLAYER);
		explosion.emit = true;
		explosion.GetComponent<ParticleAnimator>().autodestruct = true;
		bombMesh.SetActiveRecursively(false);

		audio.clip = explosionSound;
		audio.loop = false;
		audio.Play();
		StartCoroutine("WaitAndDestroy");
	}
	
	IEnumerator WaitAndDestroy() {
		// The object lives one second past the sound's length.
		yield return new WaitForSeconds(explosionSound.length+1);
		Destroy(gameObject);
	}
}
