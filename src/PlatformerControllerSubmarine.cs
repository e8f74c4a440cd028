/*
 * Drives a submarine player's particle effects: thrusters follow horizontal input, each jump emits
 * a burst, and hits and death spawn particle objects. Firing the secondary weapon blocks turning
 * briefly. The death particle instance is kept so OnWillSpawn can destroy it before respawning.
 */
using UnityEngine;
using System.Collections;

public class PlatformerControllerSubmarine : PlatformerController
{
	public ParticleEmitter jumpParticles;
	public ParticleEmitter[] thrustParticles;
	public GameObject hitParticles, deathParticles, brokenParticles;
	
	GameObject instantiatedDeathParticles;
	
	public override void Setup()
	{
		jumpParticles.emit = false;
		foreach(ParticleEmitter thrust in thrustParticles)
		{
			thrust.emit = false;
		}
	}
	
	public override void DidJump()
	{
		base.DidJump();
		jumpParticles.Emit();
	}
	
	public override void UpdateEffects()
	{
		// A 0.1 dead zone keeps small stick input from firing the thrusters.
		if(Mathf.Abs(horizontalInput) > 0.1f)
		{
			foreach(ParticleEmitter thrust in thrustParticles)
			{
				thrust.emit = true;
			}
		}
		else
		{
			foreach(ParticleEmitter thrust in thrustParticles)
			{
				thrust.emit = false;
			}
		}
	}
	
	public override void OnSecondaryWeaponFired()
	{
		PlayerManager.GetInstance().canTurn = false;
		// A coroutine turns turning back on after 0.2 s; it is started by name, so the string must
		// match.
		StartCoroutine("_WaitBeforeEnablingTurn");
	}
	
	IEnumerator _WaitBeforeEnablingTurn()
	{
		yield return new WaitForSeconds(0.2f);
		PlayerManager.GetInstance().canTurn = true;
	}
	
	public override void OnPlayerDied()
	{
		base.OnPlayerDied();
		instantiatedDeathParticles = (GameObject)GameObject.Instantiate(deathParticles);
	}
	
	public override void OnPlayerHit()
	{
		base.OnPlayerHit();
		// The copy appears at the prefab's own position and rotation, not the player's.
		GameObject.Instantiate(hitParticles, hitParticles.transform.position, hitParticles.transform.rotation);
	}
	
	public override void OnWillSpawn()
	{
		base.OnWillSpawn();
		if(instantiatedDeathParticles != null)
		{
			GameObject.Destroy(instantiatedDeathParticles);
			instantiatedDeathParticles = null;
		}
	}
	
	public void OnCustomAnimationMessage(string message)
	{
		if(message == "break")
		{
			brokenParticles.SetActiveRecursively(true);
			// Triples the playback speed of the current default clip.
			_animation[_animation.clip.name].speed = 3f;
		}
	}

}
