using UnityEngine;
using Xunit;

// The traps of the trap walk above the test level (player/Scenes.Traps.cs).
public class TrapTest : GameTest
{
	// Under the crusher the player lives through the rest of its stroke and dies in its crushing
	// part.
	[Fact]
	public void CrusherKillsInTheCrushingPartOfItsStroke()
	{
		PlayerManager player = PlayAt(51f, Scenes.UpperWalk);
		AnimationState stroke = Find<Crusher>().targetAnimation["Crush"];
		int health = player.health;
		Assert.True(RunUntil(() => stroke.time % 2f > 1.5f, 130));
		player.controller.transform.position = new Vector3(54f, Scenes.UpperWalk, 0f);
		Seconds(1.2f);
		Assert.Equal(health, player.health);
		Seconds(0.4f);
		Assert.True(player.IsPlayerDead());
	}

	// The flame tube rests a second, then fires a second: standing in it hurts only once it fires.
	[Fact]
	public void FlameTubeHurtsOnlyWhileItFires()
	{
		PlayerManager player = PlayAt(56f, Scenes.UpperWalk);
		FlameTube tube = Find<FlameTube>();
		int health = player.health;
		Assert.True(RunUntil(() => tube.particles.emit, 130));
		Assert.True(RunUntil(() => !tube.particles.emit, 70));
		player.controller.transform.position = new Vector3(59f, Scenes.UpperWalk, 0f);
		Seconds(0.9f);
		Assert.Equal(health, player.health);
		Assert.False(tube.dz.active);
		Seconds(0.35f);
		Assert.True(tube.particles.emit);
		Assert.Equal(health - 1, player.health);
	}

	// The giant axe turns round its pivot in the level's plane, across the walk, in view all the
	// way round: when it comes round it kills the player.
	[Fact]
	public void GiantAxeComingRoundKillsThePlayer()
	{
		PlayerManager player = PlayAt(60.5f, Scenes.UpperWalk);
		Transform axe = Find<GiantAxe>().transform;
		Transform pivot = GameObject.Find("AxePivot").transform;
		Assert.True(RunUntil(() => axe.position.x < pivot.position.x - 1.9f, 190));
		Assert.True(RunUntil(() => axe.position.x > pivot.position.x + 1.9f, 190));
		Assert.Equal(0f, axe.position.z, 2);
		player.controller.transform.position = new Vector3(64f, Scenes.UpperWalk, 0f);
		Assert.True(RunUntil(() => player.IsPlayerDead(), 190));
		Assert.Equal(2f, Vector3.Distance(axe.position, pivot.position), 2);
	}

	// The launcher over the walk drops a shuriken on the player under it.
	[Fact]
	public void ShurikenLauncherDropsShurikensOnTheWalk()
	{
		PlayerManager player = PlayAt(79f, Scenes.UpperWalk);
		int health = player.health;
		Assert.True(RunUntil(() => player.health < health, 200));
		Assert.Equal(health - 1, player.health);
	}

	// The spiked bar turns a quarter turn at a time and rests in between; touching it hurts.
	[Fact]
	public void TurningBarTurnsByQuartersAndHurts()
	{
		PlayerManager player = PlayAt(73f, Scenes.UpperWalk);
		Transform bar = GameObject.Find("TurningBar").transform;
		// Waits for a turn to start from rest.
		float rest = bar.eulerAngles.z;
		int still = 0;
		for (int i = 0; i < 110 && !(still >= 2 && bar.eulerAngles.z != rest); i++)
		{
			still = bar.eulerAngles.z == rest ? still + 1 : 0;
			rest = bar.eulerAngles.z;
			Frames(1);
		}
		Assert.True(still >= 2 && bar.eulerAngles.z != rest);
		Seconds(0.75f);
		float turned = bar.eulerAngles.z;
		Assert.Equal(0f, ((turned - rest - 90f) % 360f + 540f) % 360f - 180f, 1);
		Seconds(0.5f);
		Assert.Equal(turned, bar.eulerAngles.z);

		int health = player.health;
		player.controller.transform.position = new Vector3(70f, Scenes.UpperWalk, 0f);
		Press(KeyCode.Space);
		Seconds(0.4f);
		Assert.Equal(health - 1, player.health);
	}

	// The hanging platform keeps still while it is out of view and swings on its rope once seen.
	[Fact]
	public void HangingPlatformSwingsOnceSeen()
	{
		PlayerManager player = PlayAt(20f, Scenes.UpperWalk);
		Transform hanging = GameObject.Find("HangingPlatform").transform;
		Vector3 rest = hanging.position;
		Seconds(0.3f);
		Assert.Equal(rest, hanging.position);

		player.controller.transform.position = new Vector3(73f, Scenes.UpperWalk, 0f);
		CameraTraveling.GetInstance().Teleport();
		Seconds(0.5f);
		Assert.NotEqual(rest, hanging.position);
		Assert.Equal(6f, Vector3.Distance(hanging.position, rest + new Vector3(0f, 6f, 0f)), 2);
	}

	// Stepping onto the bridge brings the rock down on it: half a second later the bridge breaks and
	// the player falls through.
	[Fact]
	public void FallingTrapBreaksTheBridgeUnderThePlayer()
	{
		PlayerManager player = PlayAt(42f, Scenes.UpperWalk);
		GameObject bridge = GameObject.Find("TrapBridge");
		Seconds(0.4f);
		Assert.True(bridge != null);
		Assert.True(Find<FallingTraps>()._animation["TrapFall"].enabled);
		Seconds(0.3f);
		Assert.True(bridge == null);
		Seconds(0.3f);
		Assert.True(player.controller.transform.position.y < Scenes.UpperWalk - 0.5f);
	}

	// The spawner drops its balls a second apart; one falling on the player hurts him, one reaching
	// the walk breaks into pieces and is gone.
	[Fact]
	public void FallingBallsHurtAndBreakOnTheWalk()
	{
		PlayerManager player = PlayAt(86f, Scenes.UpperWalk);
		Transform body = player.controller.transform;
		int health = player.health;
		FallingBall first = null;
		Assert.True(RunUntil(() => (first = Find<FallingBall>()) != null, 120));
		body.position = new Vector3(82f, Scenes.UpperWalk, 0f);
		Assert.True(RunUntil(() => player.health < health, 70));
		Assert.Equal(health - 1, player.health);

		body.position = new Vector3(86f, Scenes.UpperWalk, 0f);
		Assert.True(RunUntil(() => first.transform.Find("Shards") == null, 60));
		Assert.Equal(2, Object.FindObjectsOfType(typeof(FallingBall)).Length);
		Seconds(1.1f);
		Assert.True(first == null);

		// The balls go with their level: none breaks on in the next one as it loads.
		FallingBall falling = null;
		Assert.True(RunUntil(() => (falling = Find<FallingBall>()) != null, 300));
		StaticLoader.GetInstance().LoadLevel(LevelNames.WLD1_LVL2);
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().GetCurrentLevel() != null && LevelLoader.GetInstance().GetCurrentLevel().level == LevelNames.WLD1_LVL2, 30f));
		Assert.True(falling == null);
	}

	// Stepping onto the platform over the pit starts it down: the wall behind the player shuts and
	// the platform goes down with him, the way below staying shut.
	[Fact]
	public void StagedElevatorStartsDownWithThePlayer()
	{
		PlayerManager player = PlayAt(95.5f, Scenes.UpperWalk);
		Transform platform = GameObject.Find("StagedPlatform").transform;
		Assert.Null(GameObject.Find("StagedBeginWall"));
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => GameObject.Find("StagedBeginWall") != null, 60));
		Seconds(0.3f);
		Input.SetKeyHeld(KeyCode.D, false);
		Seconds(2f);
		Assert.InRange(platform.position.y, Scenes.UpperWalk - 1.25f, Scenes.UpperWalk - 0.5f);
		Assert.Equal(platform.position.y + 0.25f, player.controller.transform.position.y, 1);
		Assert.NotNull(GameObject.Find("StagedEndWall"));
	}
}
