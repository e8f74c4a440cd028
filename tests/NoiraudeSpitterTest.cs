using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NoiraudeSpitterTest : GameTest
{
	// A spitter idles, turns by its angle, then spits one shot along each of its directions, which
	// turn with it: each round it has turned further.
	[Fact]
	public void SpitterTurnsThenSpitsAlongItsTurnedDirections()
	{
		NoiraudeSpitter spitter = PlayBeside<NoiraudeSpitter>(LevelNames.WLD1_LVL6, 13f);
		HashSet<Projectile> seen = new HashSet<Projectile>();
		List<Vector3> directions = new List<Vector3>();
		for (int i = 0; i < 400 && directions.Count < 4; i++)
		{
			Frames(1);
			foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile)))
			{
				if (p.name == "SpitterSpit(Clone)" && seen.Add(p))
				{
					directions.Add(p.rigidbody.velocity.normalized);
				}
			}
		}
		Assert.Equal(4, directions.Count);
		float s = Mathf.Sqrt(0.5f);
		Assert.Equal(new Vector3(s, s, 0f).ToString(), directions[0].ToString());
		Assert.Equal(new Vector3(-s, -s, 0f).ToString(), directions[1].ToString());
		Assert.Equal(Vector3.right.ToString(), directions[2].ToString());
		Assert.Equal(Vector3.left.ToString(), directions[3].ToString());
		Assert.Equal(270f, spitter.rotationParent.rotation.eulerAngles.z, 1);
	}
}
