using UnityEngine;

/// <summary>
/// Controls the particles of an object
/// </summary>
[RequireComponent(typeof(ParticleRenderer))]
[RequireComponent(typeof(ParticleAnimator))]
[RequireComponent(typeof(ParticleEmitter))]
public class ParticleFX : MonoBehaviour
{
	private ParticleEmitter _particleEmitter;
	private Transform _transform;
	
	public bool forceEmit;
	/// <summary>
	/// Emitters that are used with this
	/// </summary>
	public ParticleEmitter[] otherEmitters;
	
	public float distanceFromCamera = 50;
	
	/// <summary>
	/// Quantity of particle emitted, 0.9 is 90%
	/// </summary>
	public float simulateAmount = 0.9f;
	
	private void Awake()
	{
		_transform = transform;
		_particleEmitter = particleEmitter;
		// Emitters start off unless forceEmit is set.
		_particleEmitter.emit = forceEmit;
		foreach( ParticleEmitter p in otherEmitters )
			p.emit = forceEmit;
	}
	
	/// <summary>
	/// Emit from a point in the world
	/// </summary>
	public void EmitFromWorldPoint( Vector3 worldPoint )
	{
		Vector2 screenPoint =  (Vector2) Camera.main.WorldToScreenPoint( worldPoint );
		EmitFromScreenPoint( screenPoint );
	}
	
	/// <summary>
	/// Emit from a point on the screen
	/// </summary>
	public void EmitFromScreenPoint( Vector2 screenPoint )
	{
		// Places the emitter distanceFromCamera units along the view ray, independent of the
		// point's original depth.
		Vector3 particlePosition = Camera.main.ScreenPointToRay( screenPoint ).GetPoint( distanceFromCamera );
		_transform.position = particlePosition;
		Emit();
	}
	
	/// <summary>
	/// Emit
	/// </summary>
	public void Emit()
	{
		// Clears old particles, then pre-simulates so the burst appears already partly spread.
		_particleEmitter.ClearParticles();
		_particleEmitter.emit = true;
		// simulateAmount is passed to Simulate as a time step.
		_particleEmitter.Simulate( simulateAmount );
		
		foreach( ParticleEmitter p in otherEmitters )
		{
			p.ClearParticles();
			p.emit = true;
			p.Simulate( simulateAmount );
		}
	}
	
	/// <summary>
	/// Stop emit
	/// </summary>
	public void StopEmitting()
	{
		StopEmitting( false );
	}
	
	/// <summary>
	/// Stop emit and clear
	/// </summary>
	public void StopEmitting( bool clear )
	{
		_particleEmitter.emit = false;
		foreach( ParticleEmitter p in otherEmitters )
			p.emit = false;
		
		if( clear )
		{
			_particleEmitter.ClearParticles();
			foreach( ParticleEmitter p in otherEmitters )
				p.ClearParticles();
		}
	}
}
