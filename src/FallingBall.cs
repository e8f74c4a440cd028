/*
 * Runs a physics ball that can damage the player on a fast, head-on controller contact and can be
 * destroyed by other balls, listed objects, weapon hits or player contact, depending on its flags.
 * Every destruction path goes through DestroyBall, which stops the rolling effects, advances the
 * inherited state, plays the fall sound and tells the spawner. The collision callbacks count the
 * non-player colliders the ball is touching, and UpdateRollingFX switches the rolling sound and
 * particles from that count.
 */
using UnityEngine;

public class FallingBall : DestructibleParts {
	public bool kills;
	public bool hurts = true;
	public bool explodeOnTouch;
	public GameObject[] explodeOnTouchGameObjects;
	public bool explodeOnHit;
	public GameObject spawner;
	public AudioClip fallSound;
	public GameObject fallParticles;
	public ParticleEmitter rollParticles;
	public float rollParticlesRelativeVelocityRatio = 2;
	
	/// <summary>
	/// Non-player colliders currently in contact; the rolling sound and particles run only while
	/// this is above zero.
	/// </summary>
	private int touchingCollidersCount;
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
		if (kills || hurts) {
			float dot = Vector3.Dot(normal, rigidbody.velocity.normalized);
			
			Debug.DrawRay(point, normal, Color.blue);
			Debug.DrawRay(point, rigidbody.velocity.normalized, Color.green);
			
			// The contact normal must lie within about 60 degrees of the travel direction, and
			// speed must exceed 3. Velocity (3,4,0) gives direction (0.6,0.8,0), and with normal
			// (0,1,0) the dot is 0.8, which passes.
			if (dot > 0.5f) {
				if (rigidbody.velocity.magnitude > 3) {
					int damage = 0;
					
					// hurts is checked first, so a ball with both flags set deals 1, not 10000.
					if (hurts) {
						damage =  1;
					}
					else if (kills) {
						damage = 10000;
					}
					
					PlayerManager.GetInstance().targetManager.HitElement(player, normal, point, damage, Weapons.HAMMER, WeaponHitOrigin.ENVIRONMENT);
					if (explodeOnTouch) {
						DestroyBall(point);
					}
				}
			}
		}
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage,  Weapons weapon, WeaponHitOrigin hitOrigin) {
		Debug.Log("Falling ball was hit by " + weapon.ToString());
		
		if (explodeOnHit && !wasHitOnFrame) {
			// Set before the weapon check, so a disabled weapon still uses up this frame's hit.
			wasHitOnFrame = true;
			if (IsWeaponEnabled(weapon)) {
				DestroyBall(point);
			}
		}
	}
	
	void DestroyBall(Vector3 point) {
		// Zeroing the count first makes UpdateRollingFX stop the rolling sound and particles.
		touchingCollidersCount = 0;
		UpdateRollingFX();
		
		SetNextState(point);
		OneShotAudioSource.PlayOneShotAudio(fallSound, this.transform.position, audio.maxDistance, audio.rolloffMode, 0.5f);
		
		if (spawner != null) {
			spawner.SendMessage("OnFallingBallDestroyed", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	protected override void OnCollisionEnter(Collision collision) {
		base.OnCollisionEnter(collision);
		
		GameObject touchedObject = collision.gameObject;
		// Resolve to the rigidbody's object so a hit on a child collider still matches another
		// ball or a listed object.
		if (collision.collider.attachedRigidbody != null) {
			touchedObject = collision.collider.attachedRigidbody.gameObject;
		}
		
		// destroy if collided an other fallingBall
		if (touchedObject.GetComponent<FallingBall>() != null) {
			DestroyBall(collision.contacts[0].point);
			return;
		}
		// destroy touching one of explode gameobjects
		foreach (GameObject go in explodeOnTouchGameObjects) {
			if (touchedObject == go) {
				DestroyBall(collision.contacts[0].point);
				return;
			}
		}
		
		if (collision.gameObject.tag != "Player") {
			touchingCollidersCount++;
			UpdateRollingFX();
			
			ContactPoint contact = collision.contacts[0];
				
			Debug.DrawRay(this.transform.position, collision.relativeVelocity.normalized, Color.yellow, 0.1f);
			
			float dot = Vector3.Dot(collision.relativeVelocity.normalized, contact.normal);
				
			if (collision.gameObject.tag != "Player") {
				// The landing effect plays only on a floor-like contact, with the normal pointing
				// mostly up, that is struck along that normal.
				if (collision.contacts[0].normal.y > 0.5f && dot > 0.5f) {
					Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.red, 0.6f);
					
					OneShotAudioSource.PlayOneShotAudio(fallSound, contact.point, audio.maxDistance, audio.rolloffMode, 0.5f);
					Instantiate(fallParticles, contact.point, Quaternion.identity);
				}
			}
		}
	}
	
	protected override void OnCollisionStay(Collision collision) {
		if (collision.gameObject.tag != "Player") {
			ContactPoint contact = collision.contacts[0];
			rollParticles.transform.position = contact.point;
			// A relative velocity of (4,0,0) with the default ratio 2 gives the particles a
			// velocity of (2,0,0).
			rollParticles.worldVelocity = collision.relativeVelocity / rollParticlesRelativeVelocityRatio;
		}
	}
	
	protected override void OnCollisionExit(Collision collision) {
			if (collision.gameObject.tag != "Player") {
				touchingCollidersCount--;
				UpdateRollingFX();	
			}
	}
	
	void UpdateRollingFX() {
		// Acts only on transitions, judged by the audio state, so repeated calls don't restart the
		// sound.
		if (touchingCollidersCount <= 0 && audio.isPlaying) {
			audio.Stop();
			rollParticles.emit = false;
		}
		else if (touchingCollidersCount > 0 && !audio.isPlaying) {
			audio.Play();
			rollParticles.emit = true;
		}
	}
}
