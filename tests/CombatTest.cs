using System;
using UnityEngine;
using Xunit;

public class CombatTest : GameTest
{
	// The player walks from the ledge into the arena and strikes the enemy that comes: the blow
	// lands from the attack clip's event, the enemy dies and is counted, and the player's quote
	// for a kill is heard.
	[Fact]
	public void AxeBlowFromTheAttackClipKillsAnEnemy()
	{
		PlayerManager player = PlayUntilControls(Scenes.CombatLevel);
		Picanno enemy = WalkIntoTheArena();
		Assert.Equal(2, enemy.health);

		Press(KeyCode.Mouse0);
		Assert.True(player.fightManager.IsAttacking());
		Assert.True(RunUntil(() => enemy == null, 20));
		Assert.True(player.controller._animation["atk"].time > 0.175f);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
		Assert.True(RunUntil(() => Heard("PlayerQuotes"), 12));
	}

	// One press plays the first blow only; a press during a blow goes on to the next one, up to
	// the third.
	[Fact]
	public void ComboGoesOnOnlyWhileAttackIsPressedAgain()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Animation anim = player.controller._animation;
		Press(KeyCode.Mouse0);
		Seconds(0.6f);
		Assert.False(player.fightManager.IsAttacking());
		Assert.False(anim["atk2"].enabled);

		Press(KeyCode.Mouse0);
		Frames(10);
		Press(KeyCode.Mouse0);
		Assert.True(RunUntil(() => anim["atk2"].enabled, 40));
		Press(KeyCode.Mouse0);
		Assert.True(RunUntil(() => anim["atk3"].enabled, 40));
		Assert.True(RunUntil(() => !player.fightManager.IsAttacking(), 60));
	}

	// In the air, down with attack throws both axes down: where they strike, the enemies around
	// are hurt, and the player bounces up; once only until he lands.
	[Fact]
	public void HammerSlamHurtsAroundAndBouncesThePlayer()
	{
		PlayerManager player = PlayUntilControls(Scenes.CombatLevel);
		Picanno enemy = WalkIntoTheArena();
		Transform body = player.controller.transform;

		Press(KeyCode.Space);
		Frames(10);
		Input.SetKeyHeld(KeyCode.S, true);
		Press(KeyCode.Mouse0);
		Input.SetKeyHeld(KeyCode.S, false);
		Assert.Equal(AxeState.Launching, player.axeManager.axes[0].state);
		Assert.Equal(AxeState.Launching, player.axeManager.axes[1].state);
		Assert.True(RunUntil(() => player.axeManager.axes[0].state == AxeState.Returning, 30));
		Assert.Equal(1, enemy.health);
		float struck = body.position.y;
		Frames(10);
		Assert.True(body.position.y > struck + 0.5f);
		Assert.True(Achieved(Achievements.FIRST_HAMMER));

		Assert.True(RunUntil(() => player.axeManager.axes[0].state == AxeState.Idle, 30));
		Assert.False(player.IsGrounded());
		Input.SetKeyHeld(KeyCode.S, true);
		Press(KeyCode.Mouse0);
		Input.SetKeyHeld(KeyCode.S, false);
		Assert.NotEqual(AxeState.Launching, player.axeManager.axes[0].state);
	}

	// A hammer in the air while neither axe is in hand (one thrown up and coming back, the other
	// just thrown) sends none down, and is not kept: the next jump's hammer goes down.
	[Fact]
	public void HammerWithNoAxeInHandIsNotKept()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Axe[] axes = player.axeManager.axes;
		Press(KeyCode.Space, 10);
		Press(KeyCode.Mouse1);
		Press(KeyCode.Mouse1);
		Assert.Equal(AxeState.Returning, axes[1].state);
		Assert.NotEqual(AxeState.Idle, axes[0].state);
		Input.SetKeyHeld(KeyCode.S, true);
		Press(KeyCode.Mouse0);
		Input.SetKeyHeld(KeyCode.S, false);
		Assert.True(RunUntil(() => player.IsGrounded() && axes[0].state == AxeState.Idle && axes[1].state == AxeState.Idle, 120));

		Press(KeyCode.Space, 10);
		Input.SetKeyHeld(KeyCode.S, true);
		Press(KeyCode.Mouse0);
		Input.SetKeyHeld(KeyCode.S, false);
		Assert.Equal(AxeState.Launching, axes[0].state);
		Assert.Equal(AxeState.Launching, axes[1].state);
	}

	// The grappling key throws an axe up. Where there is nothing to bite it comes back and the
	// player stays on his feet; under the wooden beam it sticks, and the player hangs on its rope,
	// strikes with the hanging blows, climbs with up, and drops when the key is let go while the
	// axe comes back.
	[Fact]
	public void GrapplingAxeSticksInWoodAndThePlayerClimbsAndLetsGo()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Axe axe = player.axeManager.axes[1];
		Input.SetKeyHeld(KeyCode.Mouse1, true);
		Frames(2);
		Assert.Equal(AxeState.Launching, axe.state);
		Assert.True(RunUntil(() => axe.state == AxeState.Returning, 40));
		Assert.False(player.physic);
		Assert.True(RunUntil(() => axe.state == AxeState.Idle, 40));
		Input.SetKeyHeld(KeyCode.Mouse1, false);
		Assert.True(player.IsGrounded());

		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => player.controller.transform.position.x > 5f, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Frames(20);
		Input.SetKeyHeld(KeyCode.Mouse1, true);
		Assert.True(RunUntil(() => player.physic, 20));
		Assert.Equal(AxeState.Stuck, axe.state);
		Assert.Equal("GrappleBeam", axe.springAttach.transform.parent.name);
		Assert.True(axe.rope.renderer.enabled);
		Press(KeyCode.Mouse0);
		Assert.True(player.controller._animation["turnatk"].enabled);
		Seconds(0.5f);
		float rope = axe.springJoint.maxDistance;
		float hanging = player.playerRoot.transform.position.y;

		Input.SetKeyHeld(KeyCode.W, true);
		Seconds(0.6f);
		Input.SetKeyHeld(KeyCode.W, false);
		Assert.True(axe.springJoint.maxDistance < rope - 1f);
		Assert.True(player.playerRoot.transform.position.y > hanging + 0.5f);

		Input.SetKeyHeld(KeyCode.Mouse1, false);
		Frames(2);
		Assert.False(player.physic);
		Assert.Equal(AxeState.Returning, axe.state);
		Assert.True(RunUntil(() => axe.state == AxeState.Idle && player.IsGrounded(), 120));
		Assert.False(axe.rope.renderer.enabled);
	}

	// The grappling axe thrown up bites into the bat over the player (two health points left);
	// killed by a blow, the bat goes and the axe comes back to the player's hand. With one point
	// left the bite itself kills the bat, and the axe comes back as well.
	[Theory]
	[InlineData(2)]
	[InlineData(1)]
	public void GrapplingAxeComesBackFromAKilledBat(int health)
	{
		Bat bat = PlayBeside<Bat>(LevelNames.WLD1_LVL7, 0f);
		Axe axe = PlayerManager.GetInstance().axeManager.axes[1];
		bat.health = health;
		Input.SetKeyHeld(KeyCode.Mouse1, true);
		Frames(2);
		if (bat != null)
		{
			Assert.Equal(AxeState.Stuck, axe.state);
			Seconds(0.6f);
			Strike(bat.gameObject, Weapons.AXE);
		}
		Input.SetKeyHeld(KeyCode.Mouse1, false);
		Assert.True(RunUntil(() => bat == null && axe.state == AxeState.Idle, 60));
		Assert.False(axe.axe == null);
	}

	// Bombs picked up are chosen over shuriken and counted down as they are thrown, a second press
	// too soon after a throw throwing nothing; a bomb bursts where it strikes; when they are gone
	// the shuriken is the weapon again.
	[Fact]
	public void PickedUpBombsAreThrownUntilNoneLeft()
	{
		PlayerManager player = PlayUntilControls(Scenes.CombatLevel);
		FightManager fight = player.fightManager;
		Assert.Equal(Weapons.SHURIKEN, fight.GetCurrentSecondaryWeaponType());
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => fight.GetCurrentSecondaryWeaponType() == Weapons.CONTACT_BOMB, 60));
		Input.SetKeyHeld(KeyCode.A, false);
		Frames(20);
		Assert.Equal(2, fight.GetCurrentSecondaryAmmunition());

		Input.SetKeyHeld(KeyCode.Mouse2, true);
		Frames(1);
		Input.SetKeyHeld(KeyCode.Mouse2, false);
		Frames(1);
		Input.SetKeyHeld(KeyCode.Mouse2, true);
		Frames(1);
		Input.SetKeyHeld(KeyCode.Mouse2, false);
		Assert.Equal(1, fight.GetCurrentSecondaryAmmunition());
		LaunchBomb bomb = Thrown();
		Assert.NotNull(bomb);
		Assert.True(bomb.rigidbody.velocity.x < 0f);
		Assert.True(RunUntil(() => !bomb.bombMesh.active, 60));
		Assert.True(bomb.explosion.emit);

		Seconds(0.2f);
		Press(KeyCode.Mouse2);
		Assert.Equal(Weapons.SHURIKEN, fight.GetCurrentSecondaryWeaponType());
		Assert.Equal(0, fight.GetSecondaryAmmo(Weapons.CONTACT_BOMB));
	}

	// A blast hits a body once, however many of its colliders it reaches: a bomb by the final
	// boss's head (a ball and a jaw) takes one of its ten hits.
	[Fact]
	public void ABlastHitsABodyOfSeveralCollidersOnce()
	{
		PlayerManager player = PlayAt(3f);
		FinalBossHead head = Head(new Vector3(8f, 1f, 0f));
		GameObject jaw = new GameObject("Jaw");
		jaw.transform.parent = head.transform;
		jaw.transform.localPosition = new Vector3(0f, -0.6f, 0f);
		jaw.AddComponent<BoxCollider>();
		player.targetManager.AreaOfEffect(new Vector3(6.5f, 1f, 0f), 3f, 15, Weapons.CONTACT_BOMB, WeaponHitOrigin.PLAYER);
		Assert.Equal(9, head.hitCount);
	}

	// A second body set up with the player's own clips after his: a blow of his still strikes once
	// (the final boss's head in front of him takes one of its ten hits).
	[Fact]
	public void ABlowStrikesOnceWhenASecondBodySharesTheClips()
	{
		PlayerManager player = PlayAt(3f);
		Frames(5);
		FinalBossHead head = Head(player.controller.transform.position + new Vector3(1.2f, 1f, 0f));
		Animation body = new GameObject("SecondBody").AddComponent<Animation>();
		foreach (string clip in new string[] { "atk", "atk2", "atk3", "turnatk", "turnatk2" })
		{
			body.AddClip(player.controller._animation[clip].clip, clip);
		}
		body.gameObject.AddComponent<FightAnimationSetup>();
		Frames(2);
		Press(KeyCode.Mouse0);
		Seconds(1f);
		Assert.Equal(9, head.hitCount);
	}

	// Ammunition picked up before a level has chosen a weapon is kept, and its weapon chosen.
	[Fact]
	public void AmmunitionBeforeAnyWeaponIsChosenIsKept()
	{
		Load("Game");
		Frames(1);
		FightManager fight = FightManager.GetInstance();
		int bombs = fight.GetSecondaryAmmo(Weapons.CONTACT_BOMB);
		fight.AddSecondaryAmmunition(Weapons.CONTACT_BOMB, 2);
		Assert.Equal(Weapons.CONTACT_BOMB, fight.GetCurrentSecondaryWeaponType());
		Assert.Equal(bombs + 2, fight.GetCurrentSecondaryAmmunition());
	}

	// The secondary attack pressed with nothing left to throw throws nothing.
	[Fact]
	public void SecondaryAttackWithoutAmmunitionThrowsNothing()
	{
		PlayerManager player = PlayUntilControls(LevelNames.WLD1_LVL1);
		Assert.Equal(0, player.fightManager.GetCurrentSecondaryAmmunition());
		Press(KeyCode.Mouse2);
		Assert.Null(Thrown());
		Assert.False(Heard("PlayerLaunch"));
	}

	// Walks left from the ledge into the arena, and waits there for the first enemy.
	Picanno WalkIntoTheArena()
	{
		Input.SetKeyHeld(KeyCode.A, true);
		RunUntil(() => Enemies().Length > 0 || GameObject.Find("ArenaWall") != null, 120);
		Input.SetKeyHeld(KeyCode.A, false);
		Assert.True(RunUntil(() => Enemies().Length > 0, 60));
		Frames(2);
		return Enemies()[0];
	}

	static Picanno[] Enemies()
	{
		return Array.FindAll((Picanno[])UnityEngine.Object.FindObjectsOfType(typeof(Picanno)), p => p.transform.parent != null && p.transform.parent.GetComponent<FightZone>() != null);
	}

	// The final boss's head (a ball that counts its hits down from ten) put at a place.
	static FinalBossHead Head(Vector3 position)
	{
		GameObject go = new GameObject("Head");
		go.transform.position = position;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		return go.AddComponent<FinalBossHead>();
	}

	static LaunchBomb Thrown()
	{
		return Array.Find((LaunchBomb[])UnityEngine.Object.FindObjectsOfType(typeof(LaunchBomb)), b => b.transform.parent == null);
	}

	// Whether a one-shot sound of that clip is playing.
	static bool Heard(string clip)
	{
		foreach (AudioSource s in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (s.clip != null && s.clip.name == clip && s.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	// Whether the achievement is complete in the save slot.
	static bool Achieved(Achievements id)
	{
		foreach (LocalAchievement a in StaticLoader.GetInstance().GetSaveData().achievements)
		{
			if (a.id == id)
			{
				return a.percentCompleted >= 100.0;
			}
		}
		return false;
	}
}
