/*
 * Fires a shuriken prefab from this object's position every frequency seconds while the player is
 * within 30 units, parenting it under the scene's temp transform.
 */
using UnityEngine;

public class ShurikenLauncher : Platform
{
	public GameObject shuriken;
	public float frequency = 1;
	public float delay = 0;
	
	private Timer timer = new Timer();
	
	protected override void _Start()
	{
		timer.SetInterval(frequency);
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
		GameObject projectile = (GameObject)Instantiate(shuriken, this.transform.position, Quaternion.identity);
		projectile.transform.parent = SceneInfo.GetInstance().GetTempTransform();
		projectile.transform.position = this.transform.position;
		projectile.transform.rotation = Quaternion.identity;
		Projectile projectileComponent = projectile.GetComponent<Projectile>();
		// The launcher is passed as owner, and -right sends the shuriken toward the object's local
		// left.
		projectileComponent.Launch(this.gameObject, this.transform.position, -this.transform.right);
	}
}
