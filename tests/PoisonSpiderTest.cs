using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PoisonSpiderTest : GameTest
{
	// A poison spider walks its zone and spits poison forward once each loop of its walk; the
	// poison costs the player no health but takes his controls away for a while.
	[Fact]
	public void SpiderSpitsPoisonOnceAWalkLoop()
	{
		PoisonSpider spider = PlayBeside<PoisonSpider>(LevelNames.WLD1_LVL4, 6f);
		PlayerManager player = PlayerManager.GetInstance();
		HashSet<Projectile> seen = new HashSet<Projectile>();
		List<float> times = new List<float>();
		bool poisoned = false;
		for (int i = 0; i < 140 && times.Count < 2; i++)
		{
			Frames(1);
			poisoned |= !player.AreControlsEnabled();
			foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile)))
			{
				if (p.name == "Poison(Clone)" && seen.Add(p))
				{
					times.Add(spider._animation["Take 001"].time);
					Assert.True(p.rigidbody.velocity.x > 0f);
				}
			}
		}
		Assert.Equal(2, times.Count);
		Assert.InRange(times[0], 0.1f, 0.15f);
		Assert.InRange(times[1], 1.1f, 1.15f);
		Assert.True(poisoned);
		Assert.Equal(4, player.health);
	}
}
