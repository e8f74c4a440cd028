using UnityEngine;
using Xunit;

// The switches, doors and secrets of the lower walk above the test level (player/Scenes.Traps.cs).
public class SwitchTest : GameTest
{
	// The player walks into the first switch: he waits while the first door opens. A blow on the
	// second switch opens the second door.
	[Fact]
	public void SwitchesOpenTheDoorsInTurn()
	{
		PlayerManager player = PlayAt(72f, Scenes.LowerWalk);
		Transform door1 = GameObject.Find("Door1").transform;
		Transform door2 = GameObject.Find("Door2").transform;
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => !player.AreControlsEnabled(), 40));
		Input.SetKeyHeld(KeyCode.A, false);
		Seconds(2f);
		Assert.Equal(-3f, door1.position.z, 2);
		Assert.Equal(0f, door2.position.z, 2);
		Assert.True(player.AreControlsEnabled());

		player.controller.transform.position = new Vector3(60.3f, Scenes.LowerWalk, 0f);
		Strike(GameObject.Find("HitSwitch"), Weapons.AXE);
		Frames(1);
		Assert.False(player.AreControlsEnabled());
		Seconds(2f);
		Assert.Equal(-3f, door2.position.z, 2);
		Assert.Equal(-3f, door1.position.z, 2);
		Assert.True(player.AreControlsEnabled());
	}

	// Once a door is open the beam between the doors sweeps. It does not see the player while it is
	// dim; bright, it sees him: every open door shuts again, the beam goes out, the switches reset.
	[Fact]
	public void LightBeamSeeingThePlayerShutsTheDoors()
	{
		PlayerManager player = PlayAt(60.3f, Scenes.LowerWalk);
		Transform door1 = GameObject.Find("Door1").transform;
		Switch hit = GameObject.Find("HitSwitch").GetComponent<Switch>();
		Strike(hit.gameObject, Weapons.AXE);
		Seconds(2f);
		Assert.Equal(-3f, door1.position.z, 2);

		player.controller.transform.position = new Vector3(63.5f, Scenes.LowerWalk, 0f);
		Frames(5);
		Assert.True(player.AreControlsEnabled());
		Assert.True(RunUntil(() => !player.AreControlsEnabled(), 50));
		Seconds(2.3f);
		Assert.Equal(0f, door1.position.z, 2);
		Assert.True(player.AreControlsEnabled());
		Assert.Equal(0f, Find<LightBeam>().alphaRenderer.material.GetColor("_TintColor").a);

		Strike(hit.gameObject, Weapons.AXE);
		Frames(1);
		Assert.False(player.AreControlsEnabled());
	}

	// Each blow on the crank raises the gate a step, and only the third clears the way; a shuriken
	// does nothing (its sparks go on before the last step), nor does a blow while the gate moves.
	[Fact]
	public void CrankRaisesTheGateAStepABlow()
	{
		PlayAt(84f, Scenes.LowerWalk);
		GameObject crank = GameObject.Find("Crank");
		Transform gate = GameObject.Find("ProgressiveGate").transform;
		Strike(crank, Weapons.SHURIKEN);
		Seconds(0.5f);
		Assert.Equal(0f, gate.position.z, 2);

		Strike(crank, Weapons.AXE);
		Frames(1);
		Strike(crank, Weapons.AXE);
		Seconds(0.5f);
		Assert.Equal(-1f, gate.position.z, 2);
		Strike(crank, Weapons.AXE);
		Seconds(0.5f);
		Assert.Equal(-2f, gate.position.z, 2);
		ParticleEmitter sparks = crank.GetComponent<ProgressiveSwitch>().activeParticles;
		Strike(crank, Weapons.SHURIKEN);
		Seconds(0.5f);
		Assert.True(sparks.emit);
		Strike(crank, Weapons.AXE);
		Seconds(0.5f);
		Assert.Equal(-3f, gate.position.z, 2);
		Assert.False(sparks.emit);
	}

	// A blow on the gate switch opens the gate; it holds a moment, then closes slowly, and blows in
	// the meantime do not open it again.
	[Fact]
	public void GateSwitchOpensTheGateForAMoment()
	{
		PlayAt(78f, Scenes.LowerWalk);
		GameObject lever = GameObject.Find("GateSwitch");
		Transform gate = GameObject.Find("TimedGate").transform;
		Strike(lever, Weapons.AXE);
		Seconds(0.6f);
		Assert.Equal(-3f, gate.position.z, 2);
		Seconds(0.9f);
		float closing = gate.position.z;
		Assert.InRange(closing, -2.5f, -1.5f);
		Strike(lever, Weapons.AXE);
		Seconds(0.3f);
		Assert.True(gate.position.z > closing);
	}

	// A blow does nothing to the switch in the floor; stepping onto it shows the ledge above.
	[Fact]
	public void FloorSwitchShowsTheLedge()
	{
		PlayAt(56.5f, Scenes.LowerWalk);
		Strike(GameObject.Find("FloorSwitch"), Weapons.AXE);
		Frames(2);
		Assert.Null(GameObject.Find("PoppedLedge"));
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => GameObject.Find("PoppedLedge") != null, 40));
		Input.SetKeyHeld(KeyCode.A, false);
	}

	// The front of the hidden corner fades away while the player is in it and comes back after.
	[Fact]
	public void HiddenCornerFadesWhileThePlayerIsIn()
	{
		PlayerManager player = PlayAt(49f, Scenes.LowerWalk);
		Renderer cover = GameObject.Find("SecretCover").renderer;
		Seconds(0.8f);
		Assert.Equal(0f, cover.material.color.a, 2);
		player.controller.transform.position = new Vector3(52f, Scenes.LowerWalk, 0f);
		Seconds(0.8f);
		Assert.Equal(1f, cover.material.color.a, 2);
	}

	// A fade asked to wait while the cover already shows as asked has nothing to wait for: the
	// opposite fade asked next is the one that stays, both ways.
	[Fact]
	public void HiddenCornerFadeWaitingForNothingEndsAtOnce()
	{
		PlayAt(52f, Scenes.LowerWalk);
		Renderer cover = GameObject.Find("SecretCover").renderer;
		Fader fader = cover.GetComponent<Fader>();
		fader.StartCoroutine(fader.WaitAndFadeIn());
		fader.StartCoroutine(fader.WaitAndFadeOut());
		Seconds(1.5f);
		Assert.Equal(0f, cover.material.color.a, 2);
		fader.StartCoroutine(fader.WaitAndFadeOut());
		fader.StartCoroutine(fader.WaitAndFadeIn());
		Seconds(1.5f);
		Assert.Equal(1f, cover.material.color.a, 2);
	}
}
