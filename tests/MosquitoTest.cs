using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MosquitoTest : GameTest
{
	// A mosquito idles from when the player comes near, then spits one shot along each of its spit
	// directions (down to either side); with a second-shot delay (the level's has one) it spits
	// again that much later. Its next round spits first after the same delay as the first did.
	[Fact]
	public void MosquitoIdlesThenSpitsAlongEachDirectionTwice()
	{
		Mosquito mosquito = PlayBeside<Mosquito>(LevelNames.WLD1_LVL7, -13f);
		float placed = Time.time;
		HashSet<Projectile> seen = new HashSet<Projectile>();
		List<float> times = new List<float>();
		List<Vector3> directions = new List<Vector3>();
		for (int i = 0; i < 300; i++)
		{
			Frames(1);
			foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile)))
			{
				if (p.name == "MosquitoSpit(Clone)" && seen.Add(p))
				{
					times.Add(Time.time - placed);
					directions.Add(p.rigidbody.velocity.normalized);
				}
			}
		}
		Assert.Equal(8, times.Count);
		Assert.InRange(times[0], mosquito.idleTime, mosquito.idleTime + 0.35f);
		Assert.Equal(times[0], times[1]);
		Assert.InRange(times[2] - times[0], 0.18f, 0.22f);
		Assert.Equal(times[2], times[3]);
		Assert.InRange(times[4] - times[0], 2.48f, 2.58f);
		Assert.True(directions[0].y < -0.5f && directions[1].y < -0.5f);
		Assert.Equal(-directions[0].x, directions[1].x, 2);
	}
}
