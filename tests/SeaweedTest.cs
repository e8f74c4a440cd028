using UnityEngine;
using Xunit;

public class SeaweedTest : GameTest
{
	// Seaweed hurts the player who runs into it, then lets him through until he has recovered; no
	// weapon harms it.
	[Fact]
	public void SeaweedHurtsOnceThenLetsThePlayerThroughWhileHeRecovers()
	{
		PlayerManager player = PlayAt(111f);
		Scenes.PlaceArena();
		Seaweed weed = Scenes.PlaceEnemy<Seaweed>(new Vector3(113f, 0.5f, 0f));
		Input.SetKeyHeld(KeyCode.D, true);
		for (int i = 0; i < 90 && player.health == 4; i++)
		{
			Frames(1);
		}
		Assert.Equal(3, player.health);
		Assert.False(weed.collider.enabled);
		Seconds(1f);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(player.controller.transform.position.x > 114f);
		Assert.Equal(3, player.health);
		Seconds(0.5f);
		Assert.True(weed.collider.enabled);

		PlayerManager.GetInstance().targetManager.HitElement(weed.gameObject, Vector3.right, weed.transform.position, 100, Weapons.AXE, WeaponHitOrigin.PLAYER);
		Assert.Equal(weed.maxHealth, weed.health);
		Assert.Equal(0, SceneInfo.GetInstance().killCount);
	}
}
