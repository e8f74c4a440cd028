using UnityEngine;
using Xunit;

public class BlobCostaudTest : GameTest
{
	// The hammer blob swings at a player within six units (never before 3.5 s of play, nor twice
	// in 3.5 s): its hammer hurts only in the middle of the swing, which ends on the ground in a
	// burst. When it dies its hammer falls away on a body of its own, harmless.
	[Fact]
	public void HammerIsDeadlyOnlyMidSwingAndFallsAwayOnDeath()
	{
		BlobCostaud blob = PlayBeside<BlobCostaud>(LevelNames.WLD1_LVL5, 4f);
		PlayerManager player = PlayerManager.GetInstance();
		blob.dangerZones[0].active = false;
		GameObject deadly = blob.hammerDeathZone;
		GameObject hammer = blob.hammerCollision;
		Transform arm = hammer.transform.parent;
		int deadlyFrames = 0;
		float firstDeadly = 0f;
		for (int i = 0; i < 240 && (deadlyFrames == 0 || deadly.active); i++)
		{
			int health = player.health;
			Frames(1);
			Assert.True(player.health == health || deadly.active);
			if (deadly.active)
			{
				firstDeadly = deadlyFrames == 0 ? Time.time : firstDeadly;
				deadlyFrames++;
				Assert.False(hammer.active);
			}
		}
		Assert.True(firstDeadly > 3.5f);
		Assert.InRange(deadlyFrames, 13, 17);
		Assert.NotNull(GameObject.Find("HammerHitParticles(Clone)"));
		Seconds(1.5f);
		Assert.False(deadly.active);

		HitEnemy(blob, Weapons.AXE, 100);
		Frames(1);
		Assert.True(blob.fallingHammerCollision.active);
		Assert.Equal(blob.fallingHammerCollision.transform, arm.parent);
		Assert.True(deadly == null);
		Assert.True(hammer == null);
	}

	static void HitEnemy(Enemy enemy, Weapons weapon, int damage)
	{
		PlayerManager.GetInstance().targetManager.HitElement(enemy.gameObject, Vector3.right, enemy.transform.position, damage, weapon, WeaponHitOrigin.PLAYER);
	}
}
