using System;
using UnityEngine;
using Xunit;

public class WaterTest : GameTest
{
	// The one-shot source playing the clip, if one does.
	static AudioSource Playing(AudioClip clip)
	{
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.isPlaying && source.clip == clip)
			{
				return source;
			}
		}
		return null;
	}

	// Walking through the pond of the underwater level: going in splashes at the water line and
	// the player is in the water; coming out he is not, and the splash stops.
	[Fact]
	public void WalkingThroughThePondSplashesInAndOut()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL3);
		Transform pond = GameObject.Find("Pond").transform;
		ParticleEmitter splash = player.waterSurfaceSplash.particleEmitter;
		player.controller.transform.position = pond.position + new Vector3(-1.5f, -0.2f, 0f);
		Frames(3);
		Assert.False(player.IsOnWaterSurface());
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => player.IsOnWaterSurface(), 30));
		Assert.True(splash.emit);
		Assert.Equal(pond.position.y + 0.03f, splash.transform.position.y, 3);
		AudioClip splashSound = SceneInfo.GetInstance().hitEffects[(int)ElementMaterial.Water].SFX[0];
		AudioSource sound = Playing(splashSound);
		Assert.NotNull(sound);
		Assert.Equal(pond.position.y, sound.transform.position.y, 3);
		Assert.True(RunUntil(() => !player.IsOnWaterSurface(), 60));
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.False(splash.emit);
		Assert.True(player.controller.transform.position.x > pond.position.x);
	}

	// The submarine section: standing in the pond the player is still himself; jumping into the
	// hatch, the submarine's controller takes his place.
	PlatformerControllerSubmarine Submarine(PlayerManager player)
	{
		PlatformerControllerSubmarine sub = LevelLoader.GetInstance().GetCurrentLevel().transform.Find("Submarine").GetComponent<PlatformerControllerSubmarine>();
		player.controller.transform.position = sub.transform.position + new Vector3(0f, 0.1f, 0f);
		Frames(10);
		Assert.NotEqual(sub, player.controller);
		Press(KeyCode.Space, 10);
		Assert.True(RunUntil(() => player.controller == sub, 60));
		Frames(2);
		return sub;
	}

	// The submarine moves with the move keys, its propeller churning only while it does; the jump
	// key blows bubbles and lifts it; the attack key fires a torpedo from its bow, and it cannot
	// turn for a moment after.
	[Fact]
	public void TheSubmarineMovesAndFiresByItsOwnRules()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL3);
		PlatformerControllerSubmarine sub = Submarine(player);
		Assert.Equal(sub, player.controller);
		Assert.True(sub.gameObject.active);
		Assert.Equal(45f, sub.transform.position.x, 0);
		Assert.Equal(sub.playerRoot.Find("CameraTarget"), CameraTraveling.GetInstance().target);
		Assert.False(sub.thrustParticles[0].emit);

		float x = sub.transform.position.x;
		Input.SetKeyHeld(KeyCode.D, true);
		Frames(20);
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.True(sub.thrustParticles[0].emit);
		Assert.True(sub.transform.position.x > x + 0.3f);
		Frames(3);
		Assert.False(sub.thrustParticles[0].emit);

		float y = sub.transform.position.y;
		Press(KeyCode.Space);
		Frames(10);
		Assert.True(sub.jumpParticles.particleCount > 0);
		Assert.True(sub.transform.position.y > y + 0.3f);

		player.fightManager.AddSecondaryAmmunition(Weapons.SHURIKEN, 5);
		Press(KeyCode.Mouse0);
		Assert.False(player.canTurn);
		Assert.Equal(4, player.fightManager.GetSecondaryAmmo(Weapons.SHURIKEN));
		Seconds(0.3f);
		Assert.True(player.canTurn);
	}

	// Hit, the submarine throws sparks where it is; killed, it leaves a wreck, which is cleared when
	// it comes back at the spawn.
	[Fact]
	public void TheSubmarineSparksWhenHitAndLeavesAWreckUntilItRespawns()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL3);
		PlatformerControllerSubmarine sub = Submarine(player);
		Assert.Null(GameObject.Find("HitSparks(Clone)"));
		Assert.True(player.OnHit(Vector3.left, sub.transform.position, 1, Weapons.NONE, WeaponHitOrigin.ENEMY));
		GameObject sparks = GameObject.Find("HitSparks(Clone)");
		Assert.NotNull(sparks);
		Assert.Equal(sub.hitParticles.transform.position, sparks.transform.position);

		player.Kill();
		GameObject wreck = GameObject.Find("Wreck(Clone)");
		Assert.NotNull(wreck);
		Assert.True(RunUntil(() => wreck == null, 300));
		Assert.True(player.health > 0);
	}

	// A cutscene can tell the submarine it breaks: smoke shows and its animation runs three times
	// as fast; any other word leaves it as it is.
	[Fact]
	public void TheSubmarineBreaksOnItsCutsceneMessage()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL3);
		PlatformerControllerSubmarine sub = Submarine(player);
		sub.SendMessage("OnCustomAnimationMessage", "crack", SendMessageOptions.DontRequireReceiver);
		Assert.False(sub.brokenParticles.active);
		sub.SendMessage("OnCustomAnimationMessage", "break", SendMessageOptions.DontRequireReceiver);
		Assert.True(sub.brokenParticles.active);
		Assert.Equal(3f, sub._animation[sub._animation.clip.name].speed);
	}

	// Fire with no torpedo left: nothing is launched and the submarine can still turn.
	[Fact]
	public void FiringWithoutTorpedoesDoesNothing()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL3);
		Submarine(player);
		Assert.Equal(0, player.fightManager.GetSecondaryAmmo(Weapons.SHURIKEN));
		Press(KeyCode.Mouse0);
		Assert.True(player.canTurn);
		Assert.Equal(0, player.fightManager.GetSecondaryAmmo(Weapons.SHURIKEN));
	}
}
