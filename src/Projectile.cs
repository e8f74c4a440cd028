/*
 * A rigidbody projectile that hits the first object other than its source, then removes itself.
 * Launch sets its velocity to dir times speed and ignores collisions with the source;
 * AppearAndLaunch first fades the faders in over 0.3 s. Physics contacts and controller hits both
 * go through HandleCollision, which deals damage once through MakeDamage and passes the hit
 * Element to Destruct. Destruct either ends at once or, with bounceOnSteel against steel, lets the
 * body tumble, fade and end. FixedUpdate ends it beyond travelLength and turns gravity on after
 * applyGravityDelay.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class Projectile : Element {
	

	private GameObject source;
	
	public int damage=1;
	
	public Weapons weaponType = Weapons.TORPEDO;
	
	public float speed = 6;
		
	public WeaponHitOrigin origin = WeaponHitOrigin.ENEMY;
	
	public bool autodestruct = true;
	public float travelLength = 20;
	public GameObject hitEffect; 	// effect to show when colliding
	private Vector3 originalPosition;
	
	
	public bool applyGravity = false;
	public float applyGravityDelay = 1;
	private Timer applyGravityTimer = new Timer();
	
	public bool rotate = false;
	public Vector3 rotateVelocity = new Vector3(0,0,-40);
	
	public bool bounceOnSteel = false;
	/// <summary>
	/// Guards against damaging more than once across later contacts or controller hits.
	/// </summary>
	private bool hasHit = false;
	
	public ParticleEmitter destroyParticles;
	
	public Fader[] faders;
	
	void Start(){
		if(hitEffect != null){
			hitEffect.SetActiveRecursively(false);
		}
		applyGravityTimer.SetInterval(applyGravityDelay);
	}
	
	void FixedUpdate(){
		// Measured from the launch point; Destruct gets null, so running out of range never takes
		// the steel-bounce path.
		if(autodestruct && (Vector3.Distance(transform.position,originalPosition)>travelLength)){
			Destruct(null);
		}
		// Once gravity is on, the timer is no longer updated.
		if(applyGravity && !rigidbody.useGravity){
			if(applyGravityTimer.Update())
				rigidbody.useGravity = true;
		}
		
	}
	
	public void Launch(GameObject sourceObject,Vector3 origin, Vector3 dir){
		originalPosition = origin;
		source = sourceObject;
		if(sourceObject != null)
			Physics.IgnoreCollision(sourceObject.collider,collider);
		transform.position = origin; 
		// dir is not normalized: a dir of length 2 doubles the speed.
		rigidbody.velocity = dir*speed;
		if(rotate){
			rigidbody.angularVelocity = rotateVelocity;
		}
		
	}
	
	public void AppearAndLaunch(GameObject sourceObject,Vector3 origin, Vector3 dir)
	{
		StartCoroutine(_AppearAndLaunch(sourceObject,origin,dir));
	}

	private IEnumerator _AppearAndLaunch(GameObject sourceObject,Vector3 origin, Vector3 dir)
	{
		originalPosition = origin;
		transform.position = origin;
		
		if(sourceObject != null)
			Physics.IgnoreCollision(sourceObject.collider,collider);
		
		foreach(Fader fader in faders){
			fader.FadeOutImmediate();
			StartCoroutine(fader.FadeIn());
		}		
		yield return new WaitForSeconds(0.3f);
		Launch(sourceObject,origin,dir);
	}
	
	protected override void OnCollisionEnter(Collision collision){
		if(hasHit) return;
		
		GameObject go = collision.gameObject;
		// Parts of a compound body are resolved to the object that owns the rigidbody.
		if(collision.rigidbody != null){
			go = collision.rigidbody.gameObject;
		}
		
		// Only the first contact point is used.
		HandleCollision(go,collision.contacts[0].point,-collision.contacts[0].normal);		
	}

	public override void OnControllerHit(GameObject player,Vector3 point,Vector3 normal)
	{
		if(hasHit) return;
		HandleCollision(player,point,normal);
	}
	
	private void HandleCollision(GameObject go, Vector3 point,Vector3 normal)
	{
		if((source!=null && go == source) || hasHit)
			return;
		
		
		GameObject target = go;
		// Objects on this layer are replaced by their parent as the damage target, so they must
		// have a parent.
		if(go.layer == LayerMask.NameToLayer("CharacterControllerHack")){
			target = go.transform.parent.gameObject;
		}
			
		// Set before dealing damage, so any later call returns early.
		hasHit = true;
		Element e = MakeDamage(target,normal,point);
		Destruct(e);
	}
	
	protected virtual Element MakeDamage(GameObject target,Vector3 normal,Vector3 point)
	{
		return FightManager.GetInstance().targetManager.HitElement(target,normal,point,damage,weaponType,origin);
	}
	
	
	private void Destruct(Element element){
		if(hitEffect != null){
			hitEffect.SetActiveRecursively(true);
			hitEffect.transform.parent = null;
		}
		if(bounceOnSteel && element!=null && element.material == ElementMaterial.Steel){
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
			rigidbody.constraints = RigidbodyConstraints.None;
			// With all constraints freed, discrete detection and layer 18, the body can tumble
			// before _Destruct removes it.
			gameObject.layer = 18;
			// Started by name, so renaming _Destruct breaks this without a compile error.
			StartCoroutine("_Destruct");
		}else{
			End();
		}
	}
	
	protected virtual void End(){
		if(destroyParticles != null){
			// Reparented to the temp transform so the emitter outlives Destroy and keeps emitting.
			destroyParticles.transform.parent = SceneInfo.GetInstance().GetTempTransform();
			destroyParticles.transform.position = transform.position;
			destroyParticles.emit = true;
		}
		Destroy(gameObject);
	}

	private IEnumerator _Destruct(){
		yield return new WaitForSeconds(0.8f);
		// After 0.8 s of tumbling, a Disappear component fades the object, and End runs 0.8 s
		// later.
		Disappear d = gameObject.AddComponent<Disappear>();
		d.disappearTime = 0.1f;
		d.disappearFadeTime = 0.5f;
		d.WaitAndFade();
		yield return new WaitForSeconds(0.8f);
		End();
	}
	
}
