using UnityEngine;
using Xunit;

public class NoiraudeMineTest : GameTest
{
	// A blow on a mine the player is behind does not light it. A mine that sees the player lights
	// its fuse (its warning turns red) and blows up a moment later: two damage to the player within
	// six units, and it counts as a kill.
	[Fact]
	public void MineInSightBlowsUpAfterItsFuse()
	{
		NoiraudeMine mine = PlayBeside<NoiraudeMine>(LevelNames.WLD1_LVL6, -3f);
		PlayerManager player = PlayerManager.GetInstance();
		Frames(2);
		PlayerManager.GetInstance().targetManager.HitElement(mine.gameObject, Vector3.right, mine.transform.position, 1, Weapons.AXE, WeaponHitOrigin.PLAYER);
		Assert.Equal(3, mine.health);
		Frames(2);
		Assert.False(mine.isPlayerSpotted);
		Assert.NotEqual(Color.red, mine._animation.renderer.materials[2].color);

		player.controller.transform.position = new Vector3(mine.transform.position.x + 4f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(Color.red, mine._animation.renderer.materials[2].color);
		Seconds(0.4f);
		Assert.Equal(4, player.health);
		Seconds(0.1f);
		Assert.Equal(2, player.health);
		Assert.True(mine == null);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
	}
}
