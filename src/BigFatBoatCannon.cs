/*
 * Runs a hammer-triggered cannon that fires a shell at a boat. The flags loading, fireing, falling
 * and cooling form a sequence in which at most one flag is true, and Prepare clears all of them. A
 * hammer hit starts a 0.45-second load, after which the shell flies along fireDirection until it
 * passes a height. A copy of the falling template is then spawned above the point where the firing
 * ray meets a plane through the boat. A short cool-down then reopens the box and resets the
 * cannon.
 */
using UnityEngine;

public class BigFatBoatCannon : Platform {
	public BigFatBoat boat;
	public Animation inAnimation;
	public Transform noiraudeTransform;
	public Transform fireDirection;
	public Transform fireDisappearHeight;
	public GameObject fallingNoiraude;
	public Transform fallingNoiraudeAppearHeight;
	public Transform fallingNoiraudeDisappearHeight;
	public Transform boatTransform;
	public Animation cannonAnimation;
	public Animation boxAnimation;
	public ParticleEmitter fireParticles;
	public Blink fireBlink;

	private bool loading;
	private bool fireing;
	private bool falling;
	private bool cooling;
	private Timer timer = new Timer();
	/// <summary>
	/// The cannon starts disabled and only accepts hits after StartCannon is called.
	/// </summary>
	private bool disabled = true;
	
	public void StartCannon(){
		boxAnimation.Play("pop");
		boxAnimation.CrossFadeQueued("idle");
		disabled = false;
	}
	
	public void DisableCannon(){
		boxAnimation.Play("push", AnimationPlayMode.Stop);
		disabled = true;
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin){
		// Hits are ignored unless the cannon is enabled, idle and struck by the hammer.
		if(disabled 	||
			loading 	||
			fireing		||
			cooling		||
			weapon != Weapons.HAMMER){
			return;
		}
		
		loading = true;
		boxAnimation.Play("push");
		timer.SetInterval(0.45f);
	}
	
	private void Prepare(){
		fallingNoiraude.SetActiveRecursively(false);
		
		loading = false;
		fireing = false;
		falling = false;
		cooling = false;
	}
	
	private void Start(){
		boxAnimation.Play("push");
		fallingNoiraude.SetActiveRecursively(false);
		Prepare();
	}
	
	private void FireFX(){
		fireParticles.Emit();
		fireBlink.Hop();
	}
	
	private void Update(){
		// A shell already in flight keeps moving after DisableCannon, because the fireing flag
		// lets Update continue.
		if(disabled && !fireing){
			return;
		}
		
		if(loading){
			if(timer.Update()){
				loading 	= false;
				fireing 	= true;
				
				FireFX();
				
				cannonAnimation.Play(AnimationPlayMode.Stop);
				noiraudeTransform.gameObject.SetActiveRecursively(true);
				noiraudeTransform.position = fireDirection.position;
			}
		}
		else if(fireing){
			// The shell climbs along the muzzle direction at 30 units per second until it passes
			// fireDisappearHeight.
			noiraudeTransform.position += fireDirection.forward * 30 * Time.deltaTime;
			
			if(noiraudeTransform.position.y > fireDisappearHeight.position.y){
				fireing = false;
				falling = true;
				
				// The plane passes through the boat and faces along the boat's right axis. The
				// firing ray is cut against it to find where along the boat the falling shell
				// should appear.
				Plane dropPlane = new Plane(boatTransform.right, boatTransform.position);
				Ray dropRay = new Ray(fireDirection.position, fireDirection.forward);
				float distance;
				bool intersects = dropPlane.Raycast(dropRay, out distance);
				if(intersects){
					GameObject bomb = (GameObject)Instantiate(fallingNoiraude);
					Vector3 point = dropRay.GetPoint(distance);
					point.y = fallingNoiraudeAppearHeight.position.y;
					bomb.transform.position = point;
					// The template is switched off in Prepare, and so is its copy until here.
					bomb.SetActiveRecursively(true);
					bomb.rigidbody.MovePosition(bomb.transform.position);
					noiraudeTransform.gameObject.SetActiveRecursively(false);
				}else{
					Debug.LogError("Error : could not launch noiraude.");
					falling = false;
					cooling = true;
					timer.SetInterval(3f);
				}
			}
		}
		else if(falling){
			// The falling state lasts a single frame and only starts the 0.2-second cool-down,
			// because the spawned copy moves on its own.
			falling = false;
			cooling = true;
			timer.SetInterval(0.2f);
		}
		else if(cooling){
			// Cooling waits out the interval set above before the cannon resets.
			if(timer.Update()){
				boxAnimation.Play("pop", AnimationPlayMode.Stop);
				boxAnimation.CrossFadeQueued("idle");
				Prepare();
			}
		}
		

	}
	
	private void FixedUpdate(){
	}
}
