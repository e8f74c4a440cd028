using UnityEngine;
using Xunit;

public class MovementTest : GameTest
{
	// The player walks right with the move key, the camera follows; jump goes up and lands back.
	[Fact]
	public void PlayerWalksAndJumpsAndTheCameraFollows()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		float cameraX = CameraTraveling.GetInstance().transform.position.x;
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(1f);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.InRange(body.position.x, 3f, 5f);
		Assert.True(CameraTraveling.GetInstance().transform.position.x > cameraX + 2f);

		Press(KeyCode.Space);
		Frames(12);
		Assert.True(body.position.y > 1.5f);
		Seconds(1f);
		Assert.True(player.IsGrounded());
		Assert.Equal(0f, body.position.y, 1);
	}

	// With the run button held the player goes faster than walking.
	[Fact]
	public void RunIsFasterThanWalk()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(0.5f);
		float walked = body.position.x;
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(walked > 1f);
		body.position = new Vector3(13f, 0.1f, 0f);
		Seconds(0.5f);
		float start = body.position.x;
		Input.SetKeyHeld(KeyCode.LeftShift, true);
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(0.5f);
		Input.SetKeyHeld(KeyCode.D, false);
		Input.SetKeyHeld(KeyCode.LeftShift, false);
		Assert.True(body.position.x - start > walked + 0.5f);
	}

	// Jump pressed a moment before landing is kept, and the player jumps as he lands.
	[Fact]
	public void JumpPressedJustBeforeLandingIsKept()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		body.position = new Vector3(2f, 4f, 0f);
		Assert.True(RunUntil(() => body.position.y < 1.2f, 60));
		Press(KeyCode.Space);
		float lowest = body.position.y;
		float highest = 0f;
		for (int i = 0; i < 20; i++)
		{
			Frames(1);
			lowest = Mathf.Min(lowest, body.position.y);
			highest = Mathf.Max(highest, body.position.y);
		}
		Assert.True(lowest < 0.1f);
		Assert.True(highest > 1.5f);
	}

	// Jump pressed a moment after walking off a ledge (the moving platform's end) still jumps.
	[Fact]
	public void JumpPressedJustAfterLeavingALedgeStillJumps()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		Transform platform = Find<MovingPlatform>().transform;
		body.position = platform.position + new Vector3(0f, 0.3f, 0f);
		Seconds(0.2f);
		Assert.True(player.IsGrounded());
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => !player.IsGrounded(), 90));
		Frames(4);
		Press(KeyCode.Space);
		Frames(8);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(body.position.y > platform.position.y + 0.8f);
	}

	// Crouched under a low ceiling the player stays down when the key is let go, and a jump there
	// does nothing; out from under it he stands up.
	[Fact]
	public void CrouchStaysDownUnderACeiling()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		CharacterController shape = body.GetComponent<CharacterController>();
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => body.position.x > 7.4f, 150));
		Frames(5);
		Assert.True(body.position.x < 8f);
		Input.SetKeyHeld(KeyCode.S, true);
		Assert.True(RunUntil(() => body.position.x > 10f, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Input.SetKeyHeld(KeyCode.S, false);
		Frames(10);
		Press(KeyCode.Space);
		Frames(10);
		Assert.True(player.controller.crouch);
		Assert.Equal(0.8f, shape.height, 2);
		Assert.True(body.position.y < 0.1f);

		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => body.position.x > 13.5f, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Frames(5);
		Assert.False(player.controller.crouch);
		Assert.Equal(1.6f, shape.height, 2);
	}

	// Standing on the moving platform, the player goes along with it.
	[Fact]
	public void MovingPlatformCarriesThePlayer()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		Transform platform = Find<MovingPlatform>().transform;
		body.position = platform.position + new Vector3(0f, 0.3f, 0f);
		Seconds(0.2f);
		float platformX = platform.position.x;
		float playerX = body.position.x;
		Seconds(2f);
		Assert.True(Mathf.Abs(platform.position.x - platformX) > 1f);
		Assert.InRange(body.position.x - playerX - (platform.position.x - platformX), -0.15f, 0.15f);
		Assert.True(player.IsGrounded());
	}

	// At the spawn, near the level's left end, the camera does not centre on the player: it
	// stops with the edge of the view on its zone's left edge, and the view stays above the
	// zone's bottom.
	[Fact]
	public void CameraStaysInsideItsZone()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Rect zone = LevelLoader.GetInstance().GetCurrentLevel().cameraBoundaries[0].bounds;
		Seconds(0.5f);
		Camera view = Camera.main;
		float depth = -view.transform.position.z;
		Assert.Equal(zone.xMin, view.ViewportToWorldPoint(new Vector3(0f, 0.5f, depth)).x, 1);
		Assert.True(view.ViewportToWorldPoint(new Vector3(0.5f, 0f, depth)).y >= zone.yMin - 0.01f);
		Assert.True(view.transform.position.x > player.controller.transform.position.x);
	}

	// A camera teleported with a turned view keeps the turn: it does not swing back to turn again.
	[Fact]
	public void TeleportedCameraKeepsItsTurn()
	{
		PlayLevel(LevelNames.WLD1_LVL1);
		CameraTraveling camera = CameraTraveling.GetInstance();
		camera.moreRotationOffset = new Vector3(0f, 20f, 0f);
		camera.Teleport();
		Frames(2);
		Assert.Equal(20f, camera.transform.rotation.eulerAngles.y, 1);
	}

	// An enemy pushing against a wall stops there: it does not climb it.
	[Fact]
	public void EnemyStopsAtAWall()
	{
		PlayLevel(LevelNames.WLD1_LVL1);
		Picanno enemy = Find<Picanno>();
		enemy.useGravity = false;
		enemy.allowedRect = new Rect(40f, -1f, 40f, 6f);
		enemy.movementDirection = new Vector2(1f, 0f);
		enemy.transform.position = new Vector3(54f, 0.2f, 0f);
		Seconds(2.5f);
		Assert.True(enemy.transform.position.x > 55f);
		Assert.True(enemy.transform.position.y < 0.5f);
	}
}
