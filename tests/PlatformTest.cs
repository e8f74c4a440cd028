using UnityEngine;
using Xunit;

// The platforms of the trap walk above the test level (player/Scenes.Traps.cs).
public class PlatformTest : GameTest
{
	// On the platform right of the low ceiling the player rides up towards the trap walk. Once he
	// has left it, the platform stops, waits, and goes back down for the next ride.
	[Fact]
	public void ElevatorTakesThePlayerUpThenGoesBackDown()
	{
		PlayerManager player = PlayAt(13.5f, 4.6f);
		Transform body = player.controller.transform;
		Transform platform = GameObject.Find("ElevatorPlatform").transform;
		Seconds(1f);
		Assert.True(platform.position.y > 5.5f);
		Assert.InRange(body.position.y - platform.position.y, 0.2f, 0.4f);
		Assert.True(player.IsGrounded());

		body.position = new Vector3(26f, 0.1f, 0f);
		Seconds(2.4f);
		float stopped = platform.position.y;
		Seconds(0.9f);
		Assert.True(platform.position.y < stopped - 0.5f);
	}

	// The level's moving platform goes from one end to the other and waits a second at each.
	[Fact]
	public void MovingPlatformWaitsAtEachEnd()
	{
		PlayAt(26f, Scenes.UpperWalk);
		Transform platform = Find<MovingPlatform>().transform;
		float min = platform.position.x;
		float max = min;
		int still = 0;
		int longest = 0;
		for (int i = 0; i < 190; i++)
		{
			float last = platform.position.x;
			Frames(1);
			float x = platform.position.x;
			min = Mathf.Min(min, x);
			max = Mathf.Max(max, x);
			still = x == last && (x == 16f || x == 20f) ? still + 1 : 0;
			longest = Mathf.Max(longest, still);
		}
		Assert.True(max - min > 3.5f);
		Assert.InRange(longest, 55, 62);
	}

	// The crumbly platform gives way shortly after the player lands on it, or after an axe blow (a
	// shuriken does nothing to it); its respawner puts another one in its place two seconds later.
	[Fact]
	public void CrumblyPlatformGivesWayAndComesBack()
	{
		PlayerManager player = PlayAt(22f, Scenes.UpperWalk);
		Transform body = player.controller.transform;
		CrumblyPlatform crumbly = Find<CrumblyPlatform>();
		Strike(crumbly.gameObject, Weapons.SHURIKEN);
		Seconds(0.4f);
		Assert.True(crumbly != null);

		Strike(crumbly.gameObject, Weapons.AXE);
		Seconds(0.4f);
		Assert.True(crumbly == null);
		Seconds(2f);
		crumbly = Find<CrumblyPlatform>();
		Assert.NotNull(crumbly);

		body.position = crumbly.transform.position + new Vector3(0f, 0.3f, 0f);
		Seconds(0.15f);
		Assert.True(crumbly != null);
		Seconds(0.35f);
		Assert.True(crumbly == null);
		Assert.True(body.position.y < Scenes.UpperWalk + 2.5f);
	}

	// Standing on the belt the player goes along at its speed, its rolls turning with it; landing on
	// the bounce pad throws him high up.
	[Fact]
	public void BeltCarriesThePlayerAndThePadThrowsHimUp()
	{
		PlayerManager player = PlayAt(47f, Scenes.UpperWalk);
		Transform body = player.controller.transform;
		Seconds(0.5f);
		Assert.InRange(body.position.x, 48.1f, 48.7f);
		ConveyorBelt belt = Find<ConveyorBelt>();
		Assert.Equal(1.5f, belt.conveyorAnimation["ConveyorRoll"].speed, 3);
		Assert.Equal(0.6f, belt.wheelsAnimation["WheelsRoll"].speed, 3);

		body.position = new Vector3(17.5f, Scenes.UpperWalk, 0f);
		Seconds(0.5f);
		Assert.True(body.position.y > Scenes.UpperWalk + 4f);
	}

	// Near the player the popping platform slides into its place and the folded steps unfold into a
	// stair. Once he has gone, the steps fold back at once, the platform only after a while.
	[Fact]
	public void PlatformsComeOutWhileThePlayerIsNear()
	{
		PlayerManager player = PlayAt(29f, Scenes.UpperWalk);
		Transform popping = GameObject.Find("PoppingPlatform").transform;
		Transform step = GameObject.Find("FoldoutStep2").transform;
		Assert.InRange(popping.position.x, 29.5f, 30f);
		Seconds(1.1f);
		Assert.Equal(26f, popping.position.x, 2);
		Assert.Equal(36f, step.position.x, 2);
		Assert.Equal(Scenes.UpperWalk + 3.35f, step.position.y, 2);

		player.controller.transform.position = new Vector3(45f, Scenes.UpperWalk, 0f);
		Seconds(1.1f);
		Assert.Equal(31.5f, step.position.x, 2);
		Assert.Equal(Scenes.UpperWalk - 0.25f, step.position.y, 2);
		Assert.Equal(26f, popping.position.x, 2);
		Seconds(0.9f);
		Assert.True(popping.position.x > 26.5f);
	}

	// The player jumps up through the one-way platform from below and lands on it.
	[Fact]
	public void PlayerJumpsUpThroughTheOneWayPlatform()
	{
		PlayerManager player = PlayAt(90f, Scenes.UpperWalk);
		Press(KeyCode.Space);
		Seconds(0.8f);
		Assert.True(player.IsGrounded());
		Assert.Equal(Scenes.UpperWalk + 2.75f, player.controller.transform.position.y, 1);
	}

	// Walking into the loose crate pushes it along.
	[Fact]
	public void PlayerPushesTheCrate()
	{
		PlayAt(36.5f, Scenes.UpperWalk);
		Transform crate = GameObject.Find("Crate").transform;
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(0.6f);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(crate.position.x > 38.3f);
	}
}
