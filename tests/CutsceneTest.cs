using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class CutsceneTest : GameTest
{
	static DialogBubble Bubble()
	{
		return DialogManager.GetInstance().bubble;
	}

	// The one-shot source playing the clip, if one does.
	static AudioSource Playing(string clip)
	{
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.isPlaying && source.clip != null && source.clip.name == clip)
			{
				return source;
			}
		}
		return null;
	}

	// Walking into the shrine starts its cutscene: the player is taken over, walks up and is posed
	// by the animation, the camera goes to the cutscene's view; its events ring the bell by the
	// statue, open the shrine's words (the player bows as they show), give the axes back, fade to
	// black and back. At its end the controls and the camera come back, the camera keeping a
	// closer view by the shrine, and the shrine does not start again.
	[Fact]
	public void TheShrineTakesThePlayerAndTheCameraOver()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		player.SetWeaponsEnabled(false);
		Cutscene shrine = GameObject.Find("Shrine").GetComponent<Cutscene>();
		CameraTraveling camera = CameraTraveling.GetInstance();
		player.controller.transform.position = new Vector3(-7.6f, Scenes.StoryLedge + 0.1f, 0f);
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => shrine.IsStarted(), 30));
		Input.SetKeyHeld(KeyCode.A, false);
		Assert.False(player.AreControlsEnabled());
		Frames(10);
		Assert.Equal(shrine.cameraTransform, camera.targetTransform);
		AudioSource bell = Playing("ShrineBell");
		Assert.NotNull(bell);
		Assert.Equal(GameObject.Find("Statue").transform.position, bell.transform.position);

		Assert.True(RunUntil(() => Bubble().nextIndicator.active, 240));
		Assert.Equal(Localization.GetString(4004), Bubble().textMesh.text);
		Assert.Equal(shrine.playerTransform.position.x, player.playerRoot.transform.position.x, 1);
		Assert.True(player.controller._animation["idle1"].enabled);
		Assert.False(player.axeManager.axes[0].axeParent.gameObject.active);
		Press(KeyCode.Space);

		Assert.True(RunUntil(() => camera.fullScreenFader.IsFadedIn(), 60));
		Assert.True(player.axeManager.axes[0].axeParent.gameObject.active);
		Assert.True(player.canAttack);
		Assert.True(RunUntil(() => !shrine.IsStarted(), 90));
		Assert.True(player.AreControlsEnabled());
		Assert.Null(camera.targetTransform);
		Assert.False(camera.fullScreenFader.IsFadedIn());
		Assert.Null(shrine.collider);
		Seconds(0.5f);
		Assert.True(camera.transform.position.z > -9f);
	}

	// A cutscene answers only while the player's SeY count is within its range: without enough SeY
	// the elder's talk ignores the player coming near (the action key jumps); with them, coming
	// near readies the talk and walking off again gives the action key back to the jump.
	[Fact]
	public void TheSeyRangeGatesTheElderBothWays()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Cutscene talk = GameObject.Find("Elder").GetComponent<Cutscene>();
		talk.seyRange = new Vector2(2f, float.PositiveInfinity);
		Vector3 beside = new Vector3(-4.6f, Scenes.StoryLedge + 0.1f, 0f);
		player.controller.transform.position = beside;
		Frames(3);
		Assert.False(player.canActivateSomething);
		Press(KeyCode.Space);
		Assert.False(talk.IsStarted());

		player.controller.transform.position = new Vector3(0f, 0.1f, 0f);
		Input.SetKeyHeld(KeyCode.D, true);
		Seconds(1.5f);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.Equal(2, SceneInfo.GetInstance().seyCount);
		player.controller.transform.position = beside;
		Frames(3);
		Assert.True(player.canActivateSomething);

		player.controller.transform.position = new Vector3(-1f, 0.1f, 0f);
		Frames(3);
		Assert.False(player.canActivateSomething);
		Press(KeyCode.Space);
		Frames(8);
		Assert.True(player.controller.transform.position.y > 1f);
	}

	// A level-load event gives way to the level's own end when the level has one (every playable
	// level here does): the end of the level starts and the level named is not loaded.
	[Fact]
	public void ALoadLevelEventGivesWayToTheLevelEnd()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		GameObject animated = GameObject.Find("Shrine").GetComponent<Cutscene>().anim.gameObject;
		CustomAnimationEvent load = new CustomAnimationEvent();
		load.type = CustomAnimationEvent.Type.LOAD_LEVEL;
		load.iParam1 = (int)LevelNames.WLD1_LVL5;
		animated.SendMessage("OnCustomAnimationEvent", load.Serialize());
		Frames(2);
		Assert.False(SceneInfo.updateLevelTime);
		Assert.False(player.AreControlsEnabled());
		Assert.Equal(LevelNames.WLD1_LVL1, StaticLoader.GetInstance().currentLevel);
	}

	// A cutscene whose animated object has no player proxy (the elder's talk, its proxy taken off)
	// still plays: the talk opens, and the cutscene ends after it.
	[Fact]
	public void ACutsceneWithoutAPlayerProxyStillPlays()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Cutscene talk = GameObject.Find("Elder").GetComponent<Cutscene>();
		UnityEngine.Object.Destroy(talk.playerAnimationProxy);
		talk.playerAnimationProxy = null;
		player.controller.transform.position = new Vector3(-4.6f, Scenes.StoryLedge + 0.1f, 0f);
		Frames(3);
		Press(KeyCode.Space);
		Assert.True(RunUntil(() => DialogManager.GetInstance().IsDialogInProgress(), 30));
		while (DialogManager.GetInstance().IsDialogInProgress())
		{
			Assert.True(RunUntil(() => Bubble().nextIndicator.active, 150));
			Press(KeyCode.Space);
		}
		Assert.True(RunUntil(() => !talk.IsStarted(), 60));
	}

	// A player animation played at twice its speed holds the player's own animations off for half
	// its length; without a player (as in the editor) it still plays.
	[Fact]
	public void APlayerAnimationHoldsThePlayerForItsPlayingTime()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		CustomAnimationEvent bow = new CustomAnimationEvent();
		bow.type = CustomAnimationEvent.Type.PLAYER_PLAY_ONCE;
		bow.sParam1 = "idle1";
		bow.fParam1 = 2f;
		GameObject.Find("Shrine").GetComponent<Cutscene>().playerAnimationProxy.OnCustomAnimationEvent(bow.Serialize());
		Assert.False(player.CanAnimate());
		Seconds(player.controller._animation["idle1"].length / 2f + 0.1f);
		Assert.True(player.CanAnimate());

		Load(Scenes.Splash);
		GameObject preview = new GameObject("Preview");
		PlayerAnimationProxy proxy = preview.AddComponent<PlayerAnimationProxy>();
		proxy._playerAnimation = preview.AddComponent<Animation>();
		proxy._playerAnimation.AddClip(Build.Clip("bow", 1f), "bow");
		proxy.PlayPlayerAnimationOnce("bow");
		Assert.True(proxy._playerAnimation["bow"].enabled);
	}

	static float Angle(Transform t)
	{
		float z = t.rotation.eulerAngles.z;
		return z > 180f ? z - 360f : z;
	}

	// Holds the move key the way the cage swings (right while it swings right), or against it.
	void Swing(BeginningCage cage, int frames, bool with)
	{
		float last = Angle(cage.chainOrigin);
		KeyCode held = KeyCode.None;
		for (int i = 0; i < frames && cage.enabled; i++)
		{
			float angle = Angle(cage.chainOrigin);
			KeyCode key = held;
			if (angle != last)
			{
				key = (angle > last) == with ? KeyCode.D : KeyCode.A;
			}
			last = angle;
			if (key != held)
			{
				if (held != KeyCode.None)
				{
					Input.SetKeyHeld(held, false);
				}
				Input.SetKeyHeld(key, true);
				held = key;
			}
			Frames(1);
		}
		if (held != KeyCode.None)
		{
			Input.SetKeyHeld(held, false);
		}
	}

	// The prologue starts with the player in the hanging cage, held there. Swung to its full
	// amplitude the chains break, the cage falls on the guard and kills him; the player is let go,
	// and the achievement for it is won.
	[Fact]
	public void TheCageBreaksAtFullSwingAndFallsOnTheGuard()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD0_STY1);
		BeginningCage cage = Find<BeginningCage>();
		Frames(1);
		Assert.False(player.AreControlsEnabled());
		Assert.True(Vector3.Distance(cage.playerTransform.position, player.playerRoot.transform.position) < 0.01f);

		cage.currentAmplitude = 0.95f;
		Swing(cage, 180, true);
		Assert.False(cage.enabled);
		Assert.Equal(0, cage.enemy.health);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
		Assert.True(player.AreControlsEnabled());
		Assert.Equal(SceneInfo.GetInstance().GetTempTransform(), cage.chainOrigin.parent);
		Frames(30);
		Assert.True(player.IsGrounded());
		IAchievementDescription description;
		IAchievement achievement;
		SocialManager.Instance.FetchAchievementData(Achievements.ANOTHER_WORLD, out description, out achievement);
		Assert.True(achievement.completed);
	}

	// Pushing the way the cage swings builds the swing up; pushing against it lets it die down,
	// and the cage stays on its chain.
	[Fact]
	public void PushingAgainstTheSwingLosesIt()
	{
		PlayLevel(LevelNames.WLD0_STY1);
		BeginningCage cage = Find<BeginningCage>();
		Swing(cage, 60, true);
		float built = cage.currentAmplitude;
		Assert.True(built > 0.15f);
		Swing(cage, 30, false);
		Assert.True(cage.currentAmplitude < built - 0.04f);
		Assert.True(cage.enabled);
		Assert.True(Vector3.Distance(cage.playerTransform.position, PlayerManager.GetInstance().playerRoot.transform.position) < 0.01f);
	}
}
