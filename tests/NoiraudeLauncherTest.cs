using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NoiraudeLauncherTest : GameTest
{
	// A launcher shoots a noiraude straight up each second while the player is within 30 units of
	// it, and holds fire while he is farther.
	[Fact]
	public void LauncherShootsOnlyWhileThePlayerIsNear()
	{
		PlayerManager player = PlayAt(0f, LevelNames.WLD1_LVL6);
		float x = Find<NoiraudeLauncher>().transform.position.x;
		player.controller.transform.position = new Vector3(x - 31f, 0.1f, 0f);
		HashSet<Projectile> shots = new HashSet<Projectile>();
		List<Vector3> directions = new List<Vector3>();
		for (int i = 0; i < 130; i++)
		{
			if (i == 70)
			{
				Assert.Empty(shots);
				player.controller.transform.position = new Vector3(x - 28f, 0.1f, 0f);
			}
			Frames(1);
			foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile)))
			{
				if (p.name == "Noiraude(Clone)" && shots.Add(p))
				{
					directions.Add(p.rigidbody.velocity.normalized);
				}
			}
		}
		Assert.Single(directions);
		Assert.Equal(Vector3.up.ToString(), directions[0].ToString());
	}
}
