using UnityEngine;
using Xunit;

public class KokeshiShurikenTest : GameTest
{
	// A shuriken thrower that spots the player comes at him, throws one star straight at him,
	// which hurts him, and backs off.
	[Fact]
	public void ThrowerThrowsAStarAtThePlayerThenBacksOff()
	{
		KokeshiShuriken thrower = PlayBeside<KokeshiShuriken>(LevelNames.WLD1_LVL4, 4f);
		PlayerManager player = PlayerManager.GetInstance();
		thrower.possibleMoves = new AdvancedEnemy.STATUS[] { AdvancedEnemy.STATUS.PREPARE_ATTACK };
		thrower.dangerZones[0].active = false;
		GameObject star = null;
		for (int i = 0; i < 240 && star == null; i++)
		{
			Frames(1);
			star = GameObject.Find("Shuriken(Clone)");
		}
		Assert.NotNull(star);
		Assert.Equal(Vector3.right * star.GetComponent<Projectile>().speed, star.rigidbody.velocity);
		float thrownFrom = thrower.transform.position.x;
		Seconds(1.2f);
		Assert.Equal(3, player.health);
		Assert.True(thrower.transform.position.x < thrownFrom - 0.5f);
		Assert.True(star == null);
	}
}
