/*
 * Fires the noiraude prefab from projectileSpawn every frequency seconds while the player is
 * within 30 units. The projectile is parented under the scene's temp transform and aimed along the
 * spawn's up axis, and the launcher emits particles and plays a clip.
 */
using UnityEngine;

public class NoiraudeLauncher : Platform
{
	public GameObject noiraude;
	public float frequency = 1;
	public float delay = 0;
	public ParticleEmitter launchParticles = null;
	public AudioClip launchClip = null;
	public Transform projectileSpawn;
	
	private Timer timer = new Timer();
	
	protected override void _Start()
	{
		timer.SetInterval(frequency);
		// delay becomes the timer's starting progress, which shifts when the first shot comes.
		timer.SetProgress(delay);
	}
	
	protected override void _Update()
	{
		if (timer.Update())
		{
			Transform playerRoot = PlayerManager.GetInstance().playerRoot.transform;
			if (Vector3.Distance(playerRoot.position, transform.position) < 30)
				Launch();
		}
	}
	
	private void Launch()
	{
		GameObject projectile = (GameObject)Instantiate(noiraude, projectileSpawn.position, Quaternion.identity);
		projectile.transform.parent = SceneInfo.GetInstance().GetTempTransform();
		projectile.transform.position = projectileSpawn.position;
		projectile.transform.rotation = Quaternion.identity;
		Projectile projectileComponent = projectile.GetComponent<Projectile>();
		// Setting right to the spawn's up turns the projectile's local x axis toward its flight
		// direction.
		projectile.transform.right = projectileSpawn.up;
		projectileComponent.Launch(this.gameObject, projectileSpawn.position, projectileSpawn.up);
		launchParticles.Emit();
		OneShotAudioSource.PlayOneShotAudio(launchClip, this.transform.position);
	}
}
