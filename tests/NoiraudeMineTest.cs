using UnityEngine;
using Xunit;

public class NoiraudeMineTest : GameTest
{
	// A mine that sees the player lights its fuse (its warning turns red) and blows up a moment
	// later: two damage to the player within six units, and it counts as a kill. A blow on a mine
	// the player is behind does not light it.
	[Fact]
	public void MineInSightBlowsUpAfterItsFuse()
	{
		PlayerManager player = PlayAt(110f);
		Scenes.PlaceArena();
		NoiraudeMine lit = Scenes.PlaceEnemy<NoiraudeMine>(new Vector3(106f, 1f, 0f));
		NoiraudeMine struck = Scenes.PlaceEnemy<NoiraudeMine>(new Vector3(113f, 1f, 0f));
		Frames(2);
		Assert.Equal(Color.red, lit._animation.renderer.materials[2].color);
		StrikeMine(struck);
		Assert.Equal(3, struck.health);

		Seconds(0.4f);
		Assert.Equal(4, player.health);
		Seconds(0.1f);
		Assert.Equal(2, player.health);
		Assert.True(lit == null);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
		Assert.False(struck.isPlayerSpotted);
		Assert.NotEqual(Color.red, struck._animation.renderer.materials[2].color);
	}

	static void StrikeMine(Enemy enemy)
	{
		PlayerManager.GetInstance().targetManager.HitElement(enemy.gameObject, Vector3.right, enemy.transform.position, 1, Weapons.AXE, WeaponHitOrigin.PLAYER);
	}
}
