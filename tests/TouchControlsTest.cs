using UnityEngine;
using Xunit;

public class TouchControlsTest : GameTest
{
	// One finger on the screen until the touches are set again.
	static void Finger(float x, float y, float up, TouchPhase phase)
	{
		Input.SetTouches(new Touch[] { new Touch(0, new Vector2(x, y), new Vector2(0f, up), phase) });
	}

	// A finger put down and lifted at a point.
	void Tap(float x, float y)
	{
		Finger(x, y, 0f, TouchPhase.Began);
		Frames(1);
		Finger(x, y, 0f, TouchPhase.Ended);
		Frames(1);
		Input.SetTouches(new Touch[0]);
	}

	// On a phone: a finger right of the middle walks right; a swipe up of less than 20 pixels in a
	// tenth of a second does nothing, a longer one jumps (and jump is not held after it); a tap at
	// the top of the screen throws the grappling axe and holds it, tilt swings the hanging player,
	// and a second tap at the top lets go; a tap on an enemy strikes.
	[Fact]
	public void TouchesStrikeSteerJumpAndGrapple()
	{
		Scenes.SetPlatform(RuntimePlatform.IPhonePlayer);
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Assert.IsType<CharacterControlsiPhone>(player.controls);
		Transform body = player.controller.transform;
		Finger(1100f, 300f, 0f, TouchPhase.Stationary);
		Assert.True(RunUntil(() => body.position.x > 3.5f, 180));
		Finger(1100f, 300f, 0f, TouchPhase.Ended);
		Frames(1);
		Input.SetTouches(new Touch[0]);
		Frames(30);
		Assert.True(RunUntil(() => player.IsGrounded(), 60));

		float ground = body.position.y;
		Finger(640f, 300f, 2f, TouchPhase.Moved);
		Frames(10);
		Input.SetTouches(new Touch[0]);
		Frames(10);
		Assert.Equal(ground, body.position.y, 2);
		Finger(640f, 300f, 10f, TouchPhase.Moved);
		Frames(8);
		Input.SetTouches(new Touch[0]);
		Assert.True(RunUntil(() => body.position.y > ground + 0.5f, 20));
		Assert.True(RunUntil(() => player.IsGrounded(), 120));
		Assert.False(player.controls.jumpInput);
		Frames(10);

		Tap(640f, Screen.height - 50f);
		Assert.True(RunUntil(() => player.physic, 30));
		float hanging = player.playerRoot.transform.position.x;
		Input.SetAcceleration(new Vector3(0f, -1f, 0f));
		Frames(40);
		Assert.True(player.playerRoot.transform.position.x > hanging + 0.1f);
		Input.SetAcceleration(Vector3.zero);
		Tap(640f, Screen.height - 50f);
		Assert.True(RunUntil(() => !player.physic, 10));
		Assert.True(RunUntil(() => player.IsGrounded(), 120));

		// The level's enemy, tapped on.
		Picanno enemy = Find<Picanno>();
		body.position = enemy.transform.position + new Vector3(-1.5f, 0.1f, 0f);
		Frames(2);
		Vector3 onEnemy = Camera.main.WorldToScreenPoint(enemy.collider.bounds.center);
		Tap(onEnemy.x, onEnemy.y);
		Assert.True(RunUntil(() => player.fightManager.IsAttacking(), 3));
	}

	// On a phone, whose controls have no crouch, a finger right of the middle walks the player under
	// the low ceiling; further on, taps go through the villager's lines, and at the level end a tap
	// rolls the tally up and the next level comes.
	[Fact]
	public void APhonePlayerWalksUnderTheCeilingAndTapsThroughTalksAndTheTally()
	{
		Scenes.SetPlatform(RuntimePlatform.IPhonePlayer);
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Transform body = player.controller.transform;
		Finger(1100f, 300f, 0f, TouchPhase.Stationary);
		Assert.True(RunUntil(() => body.position.x > 13f, 300));

		body.position = new Vector3(39f, 0.1f, 0f);
		Assert.True(RunUntil(() => DialogManager.GetInstance().IsDialogInProgress(), 120));
		Input.SetTouches(new Touch[0]);
		for (int line = 0; line < 2; line++)
		{
			Assert.True(RunUntil(() => DialogManager.GetInstance().bubble.nextIndicator.active, 150));
			Tap(640f, 300f);
		}
		Assert.False(DialogManager.GetInstance().IsDialogInProgress());
		Seconds(0.5f);
		Finger(1100f, 300f, 0f, TouchPhase.Stationary);
		Assert.True(RunUntil(() => !player.AreControlsEnabled(), 300));
		Input.SetTouches(new Touch[0]);
		LevelEnd end = Find<LevelEnd>();
		Assert.True(RunUntil(() => end.anyKeyFader.IsFadedIn(), 900));
		Seconds(1f);
		Assert.Equal(LevelNames.WLD1_LVL1, StaticLoader.GetInstance().currentLevel);
		Tap(640f, 300f);
		Assert.True(RunUntil(() => StaticLoader.GetInstance().currentLevel == LevelNames.WLD1_LVL2, 600));
	}

	// Sent to the background, the game stops its playing sounds; back, they play on from where
	// they were, silent for a fifth of a second.
	[Fact]
	public void SoundsStopInTheBackgroundAndPlayOnWhenBack()
	{
		PlayUntilControls(LevelNames.WLD1_LVL1);
		SoundManager.GetInstance().PlaySFX(Build.Sound("Wind"), true);
		AudioSource sound = SoundManager.GetInstance().sfxSources[0];
		Seconds(0.5f);
		float time = sound.time;
		Engine.ApplicationPause(true);
		Frames(1);
		Assert.False(sound.isPlaying);
		Engine.ApplicationPause(false);
		Frames(1);
		Assert.True(sound.isPlaying);
		Assert.True(sound.time >= time);
		Assert.True(sound.mute);
		Seconds(0.3f);
		Assert.False(sound.mute);
	}
}
