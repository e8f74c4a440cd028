/*
 * A projectile that damages everything within area of its own position rather than just the hit
 * target, then explodes, hides its mesh and plays a sound. MakeDamage returns null, so the steel
 * bounce never applies.
 */
using UnityEngine;

public class ProjectileBomb : Projectile{
			
	public GameObject bombMesh;
	public ParticleEmitter explosion;
	
	public AudioClip explosionSound;
	
	public float area = 3.3f;
	
	protected override void End()
	{
		explosion.emit = true;
		explosion.GetComponent<ParticleAnimator>().autodestruct = true;
		bombMesh.SetActiveRecursively(false);
		
		audio.clip = explosionSound;
		audio.loop = false;
		audio.Play();
		// The 1 s delay keeps the AudioSource alive while the sound plays.
		Destroy(gameObject,1);
	}
	protected override Element MakeDamage(GameObject target,Vector3 normal,Vector3 point)
	{
		FightManager.GetInstance().targetManager.AreaOfEffect(transform.position,area,damage,weaponType,origin);
		return null;
	}
}
