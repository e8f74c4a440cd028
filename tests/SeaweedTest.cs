/*
 * Starts a level beside a seaweed and holds D to walk the player into it. The test checks the
 * damage, the pass-through while the player cools down and the seaweed's immunity to a player
 * weapon.
 */
using UnityEngine;
using Xunit;

public class SeaweedTest : GameTest
{
	// Seaweed hurts the player who runs into it, then lets him through until he has recovered; no
	// weapon harms it.
	[Fact]
	public void SeaweedHurtsOnceThenLetsThePlayerThroughWhileHeRecovers()
	{
		Seaweed weed = PlayBeside<Seaweed>(LevelNames.WLD1_LVL7, -2f);
		PlayerManager player = PlayerManager.GetInstance();
		float x = weed.transform.position.x;
		Input.SetKeyHeld(KeyCode.D, true);
		// Each wait runs one frame at a time, capped at 90 frames, and ends early once its
		// condition is met; here health goes from 4 to 3 on contact.
		for (int i = 0; i < 90 && player.health == 4; i++)
		{
			Frames(1);
		}
		Assert.Equal(3, player.health);
		// The seaweed turns its collider off while the player cools down, which is why he can walk
		// past its x position.
		Assert.False(weed.collider.enabled);
		for (int i = 0; i < 90 && player.controller.transform.position.x < x; i++)
		{
			Frames(1);
		}
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(player.IsCoolingDown());
		Assert.True(player.controller.transform.position.x >= x);
		Assert.Equal(3, player.health);
		for (int i = 0; i < 90 && player.IsCoolingDown(); i++)
		{
			Frames(1);
		}
		// One more frame after the cooldown ends gives the seaweed time to turn its collider back
		// on.
		Frames(1);
		Assert.True(weed.collider.enabled);

		// A 100-point axe hit from the player leaves the seaweed at full health, and no kill is
		// counted.
		PlayerManager.GetInstance().targetManager.HitElement(weed.gameObject, Vector3.right, weed.transform.position, 100, Weapons.AXE, WeaponHitOrigin.PLAYER);
		Assert.Equal(weed.maxHealth, weed.health);
		Assert.Equal(0, SceneInfo.GetInstance().killCount);
	}
}
