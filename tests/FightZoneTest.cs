using System;
using UnityEngine;
using Xunit;

public class FightZoneTest : GameTest
{
	// Walking into the arena closes its wall behind the player and holds the camera on it. Its
	// waves come from hidden templates, the next enemy of a group once the one before is killed;
	// when the last is killed the wall opens and the camera follows the player again.
	[Fact]
	public void ArenaClosesSpawnsItsWavesAndOpensWhenAllAreKilled()
	{
		PlayUntilControls(Scenes.CombatLevel);
		FightZone arena = GameObject.Find("Arena").GetComponent<FightZone>();
		Transform camera = CameraTraveling.GetInstance().transform;
		Assert.False(arena.collisionZone.active);

		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => arena.collisionZone.active, 60));
		Input.SetKeyHeld(KeyCode.A, false);
		Assert.Empty(Enemies(arena));
		Assert.True(RunUntil(() => Enemies(arena).Length == 1, 60));
		Assert.False(arena.waves[0].enemies[0].template.gameObject.active);
		Assert.InRange(camera.position.x, -7f, -5.5f);

		KillTheEnemy();
		Assert.Single(Enemies(arena));
		KillTheEnemy();
		Assert.Single(Enemies(arena));
		Assert.False(arena.HasEnded());
		KillTheEnemy();
		Assert.Equal(3, SceneInfo.GetInstance().killCount);
		Assert.True(arena.HasEnded());
		Assert.True(arena.collisionZone.active);
		Assert.True(RunUntil(() => !arena.collisionZone.active, 90));
		Assert.Empty(Enemies(arena));
		Assert.True(RunUntil(() => camera.position.x > -2f, 120));
	}

	// Jumping up out of the arena's entrance as the fight starts (its enemy comes in under the
	// player) and landing back in it changes nothing: the wave does not start over.
	[Fact]
	public void ArenaEntranceCrossedAgainDoesNotStartTheFightOver()
	{
		PlayerManager player = PlayUntilControls(Scenes.CombatLevel);
		FightZone arena = GameObject.Find("Arena").GetComponent<FightZone>();
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => arena.collisionZone.active, 60));
		Input.SetKeyHeld(KeyCode.A, false);

		float highest = 0f;
		Press(KeyCode.Space);
		Assert.True(RunUntil(() => (highest = Mathf.Max(highest, player.controller.transform.position.y)) > 8f && player.IsGrounded(), 90));
		Assert.True(highest > 10f);
		Assert.Single(Enemies(arena));
		Seconds(1f);
		Assert.Single(Enemies(arena));
		Assert.Equal(1, arena.waves[0].enemies[0].spawnedCount);
		Assert.True(arena.collisionZone.active);
	}

	// Stepping onto the elevator closes the way back; the platform takes the player down to the
	// floor and stops there for its fight. Only once that is won, and a moment has passed, does the
	// wall on its right open.
	[Fact]
	public void ElevatorGoesDownAndOpensOnlyAfterItsFight()
	{
		PlayerManager player = PlayUntilControls(Scenes.CombatLevel);
		BigAssElevator elevator = GameObject.Find("BigAssElevator").GetComponent<BigAssElevator>();
		FightZone fight = elevator.stages[0].fightZone;
		Transform deck = elevator.platform.transform;
		Assert.False(elevator.beginWall.active);
		Assert.True(elevator.endWall.active);

		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => elevator.beginWall.active, 60));
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(RunUntil(() => deck.position.y < 0f, 300));
		Assert.True(RunUntil(() => Enemies(fight).Length == 1, 60));
		Assert.InRange(player.controller.transform.position.y, -0.1f, 0.2f);

		KillTheEnemy();
		Assert.True(fight.HasEnded());
		Seconds(2f);
		Assert.True(elevator.endWall.active);
		Assert.True(RunUntil(() => !elevator.endWall.active, 60));
		Assert.True(elevator.beginWall.active);
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => player.controller.transform.position.x > 4f, 60));
		Input.SetKeyHeld(KeyCode.D, false);
	}

	// Strikes until the enemy the player faces is killed.
	void KillTheEnemy()
	{
		int kills = SceneInfo.GetInstance().killCount;
		for (int i = 0; i < 8 && SceneInfo.GetInstance().killCount == kills; i++)
		{
			Press(KeyCode.Mouse0);
			RunUntil(() => SceneInfo.GetInstance().killCount > kills, 30);
		}
		Assert.Equal(kills + 1, SceneInfo.GetInstance().killCount);
		Frames(1);
	}

	static Picanno[] Enemies(FightZone zone)
	{
		return Array.FindAll(zone.GetComponentsInChildren<Picanno>(), p => p.gameObject.active);
	}
}
