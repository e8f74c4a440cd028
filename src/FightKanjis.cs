using UnityEngine;

/// <summary>
/// The kanji burst shown where a blow lands on an enemy. HitTargetManager makes a copy for each
/// hit and calls Emit; the copy bursts once, its particles flying along the blow, and removes
/// itself when they are gone.
/// </summary>
public class FightKanjis : MonoBehaviour
{
	/// <summary>
	/// Speed of the particles along the blow's direction.
	/// </summary>
	public float speed = 2.0f;
	
	/// <summary>
	/// Seconds before the copy is destroyed; longer than the particles live.
	/// </summary>
	public float lifeTime = 2.0f;
	
	public void Emit(Vector3 point, Vector3 direction)
	{
		transform.position = point;
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>())
		{
			emitter.worldVelocity = direction.normalized * speed;
			emitter.Emit();
		}
		Destroy(gameObject, lifeTime);
	}
}
