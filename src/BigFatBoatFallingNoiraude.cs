/*
 * Moves a dropped shell straight down at 60 units per second and uses a rigidbody sweep to look
 * ahead one frame's step. On a hit it shakes the camera, tells the boat it was hit, plays an
 * explosion at the contact point and destroys itself. On a miss it moves and destroys itself once
 * it is below the disappear height.
 */
using UnityEngine;

public class BigFatBoatFallingNoiraude : MonoBehaviour {
	public BigFatBoat boat;
	public Transform fallingNoiraudeDisappearHeight;
	public ParticleEmitter explosionParticle;
	
	private void Start(){
	}
	
	private void Update(){
		// A copy with no disappear height assigned removes itself on its first frame.
		if(fallingNoiraudeDisappearHeight == null){
			Destroy(this.gameObject);
			return;
		}
		
		
		Vector3 delta = Vector3.down * 60 * Time.deltaTime;
		Debug.DrawLine(transform.position, transform.position + delta, Color.red);
		RaycastHit raycast;
		if(rigidbody.SweepTest(delta.normalized, out raycast, delta.magnitude)){
			Debug.Log("Boat hit : " + raycast.collider.name);
			CameraTraveling.GetInstance().Rumble(0.095f, 0.2f);
			boat.OnHit();
			// The particle emitter is moved under the temp transform before the shell is
			// destroyed, so the explosion is not destroyed with it.
			explosionParticle.transform.parent = SceneInfo.GetInstance().GetTempTransform();
			explosionParticle.transform.position = raycast.point;
			explosionParticle.Emit();
			Destroy(this.gameObject);
		}else{
			transform.position += delta;
			rigidbody.MovePosition(transform.position);
			
			if(transform.position.y < fallingNoiraudeDisappearHeight.position.y){
				Destroy(this.gameObject);
			}
		}

	}
}
