/*
 * A stationary mine that arms once the player is spotted. It turns one material red and starts a
 * countdown matched to its dying clip, which plays at 2.2 times speed. When the countdown ends,
 * Explode detaches and fires every death emitter, deals area damage, shakes the camera and calls
 * Die. Hits are ignored.
 */
using UnityEngine;

public class NoiraudeMine : Enemy
{
	public enum STATUS{
		IDLE,
		DYING,
		DEAD
	}
		
	public ParticleEmitter[] deathParticles;
				
	private STATUS currentStatus;
	
	private Timer deathTimer = new Timer();
	
	void Awake(){	
		StatusConfig s = statuses[(int)STATUS.DYING];
		_animation[s.animationClip.name].speed = 2.2f;
		// At speed 2.2 a clip of length L lasts L/2.2; for a 1.1 s clip that is 0.5 s, so the
		// timer fires at 0.463 s.
		deathTimer.SetInterval(s.animationClip.length/2.2f-0.037f);
		spotPlayerOnHit = false;
	}
	
	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	
		
	protected override void OnGoingOutOfBounds(){

	}
	

	protected override void OnPlayerSpotted()
	{
		// Only IDLE arms the mine, so spotting it again does not restart the countdown.
		if(currentStatus == STATUS.IDLE){
			currentStatus = STATUS.DYING;
			
			// Requires the renderer to have at least three materials.
			Material m = _animation.renderer.materials[2];
			m.color = Color.red;
			_animation.renderer.materials[2] =  m;
			
			deathTimer.ReStart();
		}

	}
	
	
	protected override void OnPlayerLost()
	{
	}
	
	protected override void _UpdateStatus()
	{
		switch(currentStatus){
		
		case STATUS.IDLE:
			
		
			currentMovementType = GenericMovement.NONE;
			break;
		case STATUS.DYING:
			if(deathTimer.Update()){
				// DEAD is set before Explode, so later ticks only keep the mine still.
				currentStatus = STATUS.DEAD;
				Explode();
			}
			currentMovementType = GenericMovement.NONE;
			break;
		case STATUS.DEAD:
			currentMovementType = GenericMovement.NONE;
			break;
		default:
			currentMovementType = GenericMovement.NONE;
			break;
		}
	}

	
	private void Explode()
	{
		foreach(ParticleEmitter p in deathParticles){
			p.transform.parent = null;
			p.Emit();
		}
		
		// Deals 2 damage within a radius of 6 around the mine.
		PlayerManager.GetInstance().targetManager.AreaOfEffect(transform.position,6.0f,2,Weapons.CONTACT_BOMB,WeaponHitOrigin.ENEMY);
		CameraTraveling.GetInstance().Rumble(0.6f,0.7f);
		Die();
		
	}

	protected override void EnemyWasHit(Weapons weapon)
	{

	}
	
	protected override void EnemyIsDying()
	{
		currentStatus = STATUS.DEAD;
		Destroy(gameObject);
	}
}
