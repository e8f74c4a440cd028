using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BlobBombTest : GameTest
{
	// A bomb blob throws one bomb forward and up at each attack, an attack clip and its fire frequency apart; where the
	// bomb comes down it bursts and hurts the player within its area, its mesh gone, the burst over
	// a second later.
	[Fact]
	public void BlobThrowsOneBombAnAttackThatBurstsOnThePlayer()
	{
		BlobBomb blob = PlayBeside<BlobBomb>(LevelNames.WLD1_LVL5, 6f);
		PlayerManager player = PlayerManager.GetInstance();
		HashSet<Projectile> seen = new HashSet<Projectile>();
		List<float> times = new List<float>();
		ProjectileBomb first = null;
		for (int i = 0; i < 400 && times.Count < 2; i++)
		{
			Frames(1);
			foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile)))
			{
				if (p.name == "Bomb(Clone)" && seen.Add(p))
				{
					times.Add(Time.time);
					first = first ?? (ProjectileBomb)p;
					Assert.True(p.rigidbody.velocity.x > 0f && p.rigidbody.velocity.y > 0f);
				}
			}
		}
		Assert.Equal(2, times.Count);
		Assert.InRange(times[1] - times[0], blob.fireFrequency + 0.95f, blob.fireFrequency + 1.1f);
		Assert.Equal(3, player.health);
		Assert.False(first.bombMesh.active);
		Seconds(1f);
		Assert.True(first == null);
	}
}
