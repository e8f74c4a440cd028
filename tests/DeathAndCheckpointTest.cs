using UnityEngine;
using Xunit;

public class DeathAndCheckpointTest : GameTest
{
	// Walking left from the spawn: the spikes cost a health point and throw the player back; over
	// them, the health pickup heals, then the lava kills: a life is gone and the player is back at
	// the spawn with full health.
	[Fact]
	public void SpikesHurtLavaCostsALifeAndThePlayerRespawns()
	{
		PlayerManager player = PlayTestLevel();
		Transform body = player.controller.transform;
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => player.health < 4, 120));
		Assert.Equal(3, player.health);
		Frames(6);
		Assert.True(body.position.x > -1f);

		Assert.True(RunUntil(() => body.position.x < -0.9f && player.IsGrounded(), 120));
		Press(KeyCode.Space, 10);
		Assert.True(RunUntil(() => player.health == 4, 90));
		Assert.True(RunUntil(() => player.IsPlayerDead(), 90));
		Input.SetKeyHeld(KeyCode.A, false);
		Assert.Equal(3, SceneInfo.GetInstance().lives);
		Assert.Contains("Player is dead.", log);

		Assert.True(RunUntil(() => !player.IsPlayerDead(), 240));
		Assert.Equal(4, player.health);
		Assert.Equal(0f, body.position.x, 1);
		Assert.Contains("3", ScreenText());
	}

	// Passed, the checkpoint is where the player comes back: what was taken since (a SeY, the
	// shurikens) is taken back, what was taken before it stays. The player walks back through the
	// checkpoint on the way: passing it again changes nothing.
	[Fact]
	public void DeathAfterTheCheckpointRespawnsThereAndTakesBackWhatWasTakenSince()
	{
		PlayerManager player = PlayAt(4f);
		Frames(2);
		Assert.Equal(1, SceneInfo.GetInstance().seyCount);
		Transform body = player.controller.transform;
		body.position = new Vector3(23f, 0.1f, 0f);
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => body.position.x > 25.3f, 120));
		Press(KeyCode.Space, 10);
		Assert.True(RunUntil(() => body.position.x > 28.6f && player.IsGrounded(), 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.Equal(2, SceneInfo.GetInstance().seyCount);
		Assert.Equal(5, player.fightManager.GetCurrentSecondaryAmmunition());

		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => body.position.x < 22f, 180));
		Input.SetKeyHeld(KeyCode.A, false);
		body.position = new Vector3(-6.5f, 0.1f, 0f);
		Assert.True(RunUntil(() => player.IsPlayerDead(), 10));
		Assert.True(RunUntil(() => !player.IsPlayerDead(), 240));

		Assert.Equal(24f, body.position.x, 1);
		Assert.Equal(1, SceneInfo.GetInstance().seyCount);
		Assert.Equal(0, player.fightManager.GetCurrentSecondaryAmmunition());
		Assert.Equal(3, SceneInfo.GetInstance().lives);
	}

	// A hit during the cool-down after a hit costs nothing; a deadly one still kills. Pause is
	// not taken while the player is dying.
	[Fact]
	public void HitsDuringTheCoolDownCostNothingButAKillStillLands()
	{
		PlayerManager player = PlayAt(3f);
		GameObject body = player.controller.gameObject;
		player.targetManager.HitElement(body, Vector3.right, body.transform.position, 1, Weapons.AXE, WeaponHitOrigin.ENEMY);
		Assert.Equal(3, player.health);
		Frames(10);
		player.targetManager.HitElement(body, Vector3.right, body.transform.position, 1, Weapons.AXE, WeaponHitOrigin.ENEMY);
		Assert.Equal(3, player.health);
		Assert.True(player.IsCoolingDown());

		player.Kill();
		Assert.True(player.IsPlayerDead());
		Assert.Equal(3, SceneInfo.GetInstance().lives);
		PauseMenu.GetInstance().canPause = true;
		Press(KeyCode.Escape);
		Assert.False(PauseMenu.IsPaused());
	}

	// A hit during the cool-down is not taken at all: the player, back on his feet, is not thrown
	// again.
	[Fact]
	public void AHitDuringTheCoolDownDoesNotThrowThePlayer()
	{
		PlayerManager player = PlayAt(3f);
		GameObject body = player.controller.gameObject;
		player.targetManager.HitElement(body, Vector3.right, body.transform.position, 1, Weapons.AXE, WeaponHitOrigin.ENEMY);
		Frames(45);
		Assert.True(player.IsGrounded());
		float x = body.transform.position.x;
		player.targetManager.HitElement(body, Vector3.right, body.transform.position, 1, Weapons.AXE, WeaponHitOrigin.ENEMY);
		Frames(10);
		Assert.True(player.IsCoolingDown());
		Assert.Equal(x, body.transform.position.x, 1);
	}

	// The health pickup left of the spawn is back a while after it is taken, and heals again.
	[Fact]
	public void TakenPickupOfARespawnerComesBack()
	{
		PlayerManager player = PlayAt(-4f);
		Respawner respawner = GameObject.Find("HealthRespawner").GetComponent<Respawner>();
		player.health = 2;
		player.controller.transform.position = new Vector3(-5f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(3, player.health);
		player.controller.transform.position = new Vector3(-4f, 0.1f, 0f);
		Seconds(1f);
		Assert.Null(respawner.GetComponentInChildren<Collectible>());
		Seconds(2.2f);
		Assert.NotNull(respawner.GetComponentInChildren<Collectible>());
		player.controller.transform.position = new Vector3(-5f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(4, player.health);
	}
}
