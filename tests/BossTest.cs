using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The bosses: the boat boss of WLD1_LVL8, the final boss's run and the end battle of
// WLD1_LVL9 (both levels start at the boss's arena). Past the first test the player is put at a
// boss's trigger; hits come as the player's weapons give them (HitTargetManager.HitElement for a
// blow, AreaOfEffect for a bomb).
public class BossTest : GameTest
{
	readonly float frameLength = Engine.frameLength;
	PlayerManager player;

	// A boss round lasts tens of seconds: frames of a tenth of a second.
	public BossTest()
	{
		Engine.frameLength = 0.1f;
	}

	public override void Dispose()
	{
		Engine.frameLength = frameLength;
		base.Dispose();
	}

	void EnterBossLevel(LevelNames level)
	{
		LoadFromGame(level);
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().GetCurrentLevel() != null, 10f));
		Seconds(0.5f);
		player = PlayerManager.GetInstance();
	}

	// The end battle started straight at its final boss (the battle's own switch), the player at x.
	EpicEndBattle SkipToFinalBoss(float x)
	{
		EnterBossLevel(LevelNames.WLD1_LVL9);
		EpicEndBattle battle = Find<EpicEndBattle>();
		battle.skipToFinalBoss = true;
		PutPlayer(battle.transform.position.x);
		Frames(2);
		PutPlayer(x);
		return battle;
	}

	// Runs frames until the condition holds, for at most the given seconds.
	bool SecondsUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += Engine.frameLength)
		{
			Frames(1);
		}
		return done();
	}

	void PutPlayer(float x)
	{
		player.controller.transform.position = new Vector3(x, 0.1f, 0f);
	}

	void Hit(Component target, Weapons weapon, int damage)
	{
		player.targetManager.HitElement(target.gameObject, Vector3.right, target.transform.position, damage, weapon, WeaponHitOrigin.PLAYER);
	}

	// A contact bomb going off there, as LaunchBomb does.
	void Bomb(Vector3 at)
	{
		player.targetManager.AreaOfEffect(at, 3.3f, 15, Weapons.CONTACT_BOMB, WeaponHitOrigin.PLAYER);
	}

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

	// How full a life bar shows.
	static float Bar(ProgressBar bar)
	{
		return bar.bar.localScale.x / bar.maximumScale;
	}

	static List<Projectile> Shots(string name)
	{
		List<Projectile> shots = new List<Projectile>();
		foreach (Projectile p in UnityEngine.Object.FindObjectsOfType(typeof(Projectile)))
		{
			if (p.name == name)
			{
				shots.Add(p);
			}
		}
		return shots;
	}

	static Transform GameCamera()
	{
		return CameraTraveling.GetInstance().cameraTransform;
	}

	// The level starts at the arena; walking in brings the boat behind it and shows its bar; two
	// cannon bombs sink it, and its end cutscene ends the level: the next one loads.
	[Fact]
	public void BoatSinksUnderTwoCannonBombsAndItsCutsceneEndsTheLevel()
	{
		EnterBossLevel(LevelNames.WLD1_LVL8);
		BigFatBoat boat = Find<BigFatBoat>();
		Assert.True(SecondsUntil(() => player.AreControlsEnabled(), 6f));
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(SecondsUntil(() => !boat.collider.enabled, 3f));
		Input.SetKeyHeld(KeyCode.D, false);
		Seconds(3.5f);
		Assert.True(Vector3.Distance(boat.appearTarget.position, boat.boatTransform.position) < 0.1f);
		Assert.Same(GameCamera(), boat.lifeBar.transform.parent);
		Assert.Equal(1f, Bar(boat.lifeBar), 2);

		Hit(boat.cannons[1], Weapons.HAMMER, 3);
		Seconds(2f);
		Assert.Contains("Boat hit : Boat", log);
		Assert.Equal(0.5f, Bar(boat.lifeBar), 2);

		Hit(boat.cannons[0], Weapons.HAMMER, 3);
		Seconds(2f);
		Assert.True(boat.endCutscene.IsStarted());
		Assert.True(boat.deathParticles.active);
		Assert.True(boat.boatTransform.position.y < boat.appearTarget.position.y - 2f);

		// The load waits for the level's save, which its own thread writes in real time.
		Assert.True(WaitUntil(() => LevelLoader.GetInstance().GetCurrentLevel() != null && LevelLoader.GetInstance().GetCurrentLevel().level == LevelNames.WLD1_LVL9, 60f));
	}

	// A cannon fires only on a hammer slam while the boat shoots from the background: a slam
	// before that, or an axe blow, fires nothing, and a second slam while it loads, or while it
	// cools down after the shot, is no second bomb.
	[Fact]
	public void CannonFiresOnlyOnAHammerSlamWhileTheBoatShoots()
	{
		EnterBossLevel(LevelNames.WLD1_LVL8);
		BigFatBoat boat = Find<BigFatBoat>();
		BigFatBoatCannon cannon = boat.cannons[1];
		Hit(cannon, Weapons.HAMMER, 3);
		Seconds(0.7f);
		Assert.False(cannon.noiraudeTransform.gameObject.active);

		PutPlayer(boat.transform.position.x);
		Seconds(3.5f);
		Hit(cannon, Weapons.AXE, 2);
		Seconds(0.7f);
		Assert.False(cannon.noiraudeTransform.gameObject.active);

		Hit(cannon, Weapons.HAMMER, 3);
		Hit(cannon, Weapons.HAMMER, 3);
		Seconds(0.7f);
		Assert.True(cannon.noiraudeTransform.gameObject.active);
		Assert.True(RunUntil(() => !cannon.noiraudeTransform.gameObject.active, 20));
		Frames(2);
		Hit(cannon, Weapons.HAMMER, 3);
		Seconds(0.7f);
		Assert.False(cannon.noiraudeTransform.gameObject.active);
		Seconds(1f);
		Assert.Single(log.FindAll(l => l == "Boat hit : Boat"));
		Assert.Equal(0.5f, Bar(boat.lifeBar), 2);
	}

	// The boat's round: from the background it rains shots on the arena, then leaves to the left
	// (its cannons shut), passes in the foreground throwing shots up, and comes back.
	[Fact]
	public void BoatRainsShotsFromBehindThenPassesInFront()
	{
		EnterBossLevel(LevelNames.WLD1_LVL8);
		BigFatBoat boat = Find<BigFatBoat>();
		PutPlayer(boat.transform.position.x);
		Seconds(5f);
		Assert.Contains(Shots("Shot"), p => p.rigidbody.velocity.y < 0f && Mathf.Abs(p.transform.position.z) < 0.01f);
		Assert.NotNull(GameObject.Find("LaunchFX(Clone)"));

		Seconds(3f);
		Assert.True(boat.boatTransform.position.x < boat.appearTarget.position.x - 3f);
		Hit(boat.cannons[1], Weapons.HAMMER, 3);
		Seconds(0.7f);
		Assert.False(boat.cannons[1].noiraudeTransform.gameObject.active);

		Seconds(5.5f);
		Assert.Equal(boat.fgTarget1.position.z, boat.boatTransform.position.z, 2);
		Seconds(4f);
		Assert.NotEmpty(Shots("UpShot(Clone)"));
		Assert.True(boat.boatTransform.position.x > boat.fgTarget1.position.x + 10f);
	}

	// The robot comes down, the left door shuts behind the player and its bar shows; the player
	// jumps on its base and stays there while two bombs on its body break it (BOSS_AIR_BENDER, not
	// BOSS_ASSHOLE); the screen flashes white and the final boss comes in.
	[Fact]
	public void MechanicalBossFallsToBombsAndTheFinalBossComesIn()
	{
		EnterBossLevel(LevelNames.WLD1_LVL9);
		EpicEndBattle battle = Find<EpicEndBattle>();
		EpicMechanicalBoss robot = battle.mechanicalBoss;
		PutPlayer(battle.transform.position.x);
		Frames(2);
		PutPlayer(101.5f);
		Assert.True(robot.bossTransform.gameObject.active);
		Assert.Equal(LayerMask.NameToLayer("FallingEnnemy"), battle.leftDoor.colliders[0].gameObject.layer);
		Seconds(4.2f);
		Assert.True(Vector3.Distance(robot.leftPosition.position, robot.bossTransform.position) < 0.1f);
		Assert.Equal(LayerMask.NameToLayer("Default"), battle.leftDoor.colliders[0].gameObject.layer);
		player.controller.transform.position = robot.leftPosition.position + Vector3.up * 1.1f;
		Seconds(2f);
		Assert.Same(GameCamera(), robot.lifeBar.transform.parent);
		Press(KeyCode.Space);
		Seconds(1f);
		Assert.True(player.IsGrounded());
		Assert.Equal("robot_final_base4", player.controller.lastGround.name);

		Bomb(robot.bossProxy.transform.position + Vector3.down * 1.2f);
		Seconds(0.5f);
		Assert.Equal(0.5f, Bar(robot.lifeBar), 2);
		Bomb(robot.bossProxy.transform.position + Vector3.down * 1.2f);
		Frames(1);
		Assert.True(Achieved(Achievements.BOSS_AIR_BENDER));
		Assert.False(Achieved(Achievements.BOSS_ASSHOLE));
		Seconds(3.5f);
		Assert.True(robot == null);
		Assert.Contains("Mechanical boss ended.", log);
		Assert.True(battle.finalBoss.gameObject.active);
		Assert.False(battle.wasHitByOtherThanBomb);

		// The wreck went with the boss: the final boss walks up to the player by the left door.
		Assert.Null(GameObject.Find("RobotBody"));
		Assert.True(SecondsUntil(() => battle.finalBoss.transform.position.x < 104f, 30f));
	}

	// Blows on the robot's base do nothing, only its body takes them; it crosses the arena; beaten
	// with the grappling axe alone it gives BOSS_ASSHOLE, but not BOSS_AIR_BENDER to a player who
	// never jumped.
	[Fact]
	public void MechanicalBossCrossesTheArenaAndTakesHitsOnItsBodyOnly()
	{
		EnterBossLevel(LevelNames.WLD1_LVL9);
		EpicEndBattle battle = Find<EpicEndBattle>();
		EpicMechanicalBoss robot = battle.mechanicalBoss;
		PutPlayer(battle.transform.position.x);
		Frames(2);
		PutPlayer(101.5f);
		Seconds(6.2f);
		Hit(GameObject.Find("robot_final_base4").transform, Weapons.GRAPPIN, 1);
		Seconds(2f);
		Assert.Equal(1f, Bar(robot.lifeBar), 2);

		Seconds(5.6f);
		Assert.True(robot.bossTransform.position.x > robot.rightPosition.position.x - 2f);
		for (int i = 0; i < robot.maxHealth; i++)
		{
			Hit(robot.bossProxy, Weapons.GRAPPIN, 1);
		}
		Frames(1);
		Assert.True(Achieved(Achievements.BOSS_ASSHOLE));
		Assert.False(Achieved(Achievements.BOSS_AIR_BENDER));
	}

	// A death in the end battle brings the player back inside its shut left door, the fight going on.
	[Fact]
	public void ADeathInTheEndBattleComesBackInsideIt()
	{
		EnterBossLevel(LevelNames.WLD1_LVL9);
		EpicEndBattle battle = Find<EpicEndBattle>();
		PutPlayer(battle.transform.position.x);
		Frames(2);
		PutPlayer(101.5f);
		Seconds(6f);
		player.Kill();
		Seconds(8f);
		Assert.InRange(player.controller.transform.position.x, battle.leftDoor.transform.position.x, battle.rightDoor.transform.position.x);
		Assert.True(battle.mechanicalBoss != null);
	}

	// Straight to the final boss (the battle's own switch): bombs bring it down, BOMB_BOSS; its
	// head drops and takes ten blows, END_CRYBABY; the right door opens on the ending a player
	// without SeY earned, whose cutscene ends the game's last level.
	[Fact]
	public void FinalBossFallsItsHeadEndsTheBattleAndTheEndingFollows()
	{
		EpicEndBattle battle = SkipToFinalBoss(101.5f);
		FinalBoss boss = battle.finalBoss;
		Assert.True(boss.gameObject.active);
		Seconds(4.2f);
		Assert.Same(GameCamera(), boss.lifeBar.transform.parent);

		Bomb(boss.transform.position + new Vector3(-1.2f, 1.2f, 0f));
		Seconds(0.6f);
		Assert.Equal(0.5f, Bar(boss.lifeBar), 2);
		Bomb(boss.transform.position + new Vector3(-1.2f, 1.2f, 0f));
		Seconds(2.3f);
		FinalBossHead head = boss.head;
		Assert.True(head.gameObject.active);
		Assert.True(Achieved(Achievements.BOMB_BOSS));
		Seconds(3f);
		Assert.True(boss == null);

		for (int i = 0; i < 10; i++)
		{
			Hit(head, Weapons.AXE, 2);
		}
		Seconds(3f);
		Assert.True(head == null);
		Assert.True(Achieved(Achievements.END_CRYBABY));
		Seconds(3.7f);
		Assert.True(battle.looseEnd.active);
		Assert.False(battle.winEnd.active);
		Assert.Equal(LayerMask.NameToLayer("FallingEnnemy"), battle.rightDoor.colliders[0].gameObject.layer);

		Assert.True(SecondsUntil(() => StaticLoader.GetInstance().currentLevel == LevelNames.WLD9_END_LOOSE, 12f));
	}

	// The final boss's round: a volley to the front, one to a side, four strikes at close range
	// (this player takes the blows), then it hides behind its shield, out of reach of bombs, while
	// enemies come in through the doors; once they are beaten it comes out again. The grappling axe
	// does not hurt it, and a second bomb within its cooldown is lost.
	[Fact]
	public void FinalBossRoundEndsBehindItsShieldWhileEnemiesComeIn()
	{
		EpicEndBattle battle = SkipToFinalBoss(111f);
		FinalBoss boss = battle.finalBoss;
		player.health = 8;
		Seconds(7.5f);
		Hit(boss, Weapons.GRAPPIN, 1);
		Seconds(1.5f);
		Assert.Equal(1f, Bar(boss.lifeBar), 2);
		Assert.Equal(3, Shots("Spit(Clone)").Count);

		Bomb(boss.transform.position + new Vector3(-1.2f, 1.2f, 0f));
		Bomb(boss.transform.position + new Vector3(-1.2f, 1.2f, 0f));
		Seconds(16f);
		Assert.True(player.health < 8);
		Assert.DoesNotContain(log, l => l.Contains("could not find sound bank"));
		Assert.Equal(0.5f, Bar(boss.lifeBar), 2);
		Assert.True(boss.shield.active);
		Assert.False(boss.collider.enabled);
		Assert.Equal(LayerMask.NameToLayer("PlayerTrigger"), battle.leftDoor.colliders[0].gameObject.layer);
		Bomb(boss.transform.position + new Vector3(-1.2f, 1.2f, 0f));
		Seconds(1f);
		Assert.Equal(0.5f, Bar(boss.lifeBar), 2);

		int wave = 0;
		foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType(typeof(Enemy)))
		{
			if (enemy.fightZone == boss.bossFightZone)
			{
				Hit(enemy, Weapons.AXE, 2);
				wave++;
			}
		}
		Assert.Equal(2, wave);
		Seconds(1.5f);
		Assert.False(boss.shield.active);
		Assert.True(boss.collider.enabled);
		Assert.Equal(LayerMask.NameToLayer("Default"), battle.leftDoor.colliders[0].gameObject.layer);
	}

	// Past the arena's checkpoint the final boss flies after the player, faster when left behind,
	// burning the ground under it but not over the pit; it turns upside down over the middle of
	// the run, back the right way up after, and stops high up at the end, too high to burn. The saw by the battle sparks only outside 0.6 s to 4.5 s of each turn.
	[Fact]
	public void FinalBossRunChasesThePlayerPastTheCheckpoint()
	{
		EnterBossLevel(LevelNames.WLD1_LVL9);
		FinalBossFollow run = Find<FinalBossFollow>();
		FinalBossBurnFX burn = Find<FinalBossBurnFX>();
		ScieEtincelles saw = Find<ScieEtincelles>();
		Vector3 start = run.transform.position;
		Seconds(0.5f);
		Assert.Equal(start.x, run.transform.position.x, 2);

		PutPlayer(run.runCheckpoint.transform.position.x);
		Frames(2);
		PutPlayer(96f);
		Seconds(1f);
		Assert.InRange(run.transform.position.x - start.x, 6.5f, 8f);
		Assert.True(burn.emitters[0].emit);
		Assert.True(run.rotationParent.up.y > 0.9f);
		Assert.Equal(SawSparks(saw), saw.particles.emit);
		bool sparked = saw.particles.emit;

		Seconds(2.8f);
		Assert.InRange(run.transform.position.x, 83f, 87f);
		Assert.False(burn.emitters[0].emit);
		Assert.Equal(SawSparks(saw), saw.particles.emit);
		Assert.NotEqual(sparked, saw.particles.emit);
		Seconds(0.4f);
		Assert.True(burn.emitters[0].emit);
		Assert.True(run.rotationParent.up.y < -0.9f);

		Seconds(3f);
		Vector3 end = run.wayPoints[run.wayPoints.Length - 1].tr.position;
		Assert.True(Vector3.Distance(end, run.transform.position) < 0.5f);
		Assert.True(run.rotationParent.up.y > 0.9f);
		Seconds(0.5f);
		Assert.True(Vector3.Distance(end, run.transform.position) < 0.5f);
		Assert.False(burn.emitters[0].emit);

		// Far from the saw its blade is not heard; near it, it rings as it comes round.
		Assert.False(Heard("Shling"));
		PutPlayer(120f);
		Assert.True(SecondsUntil(() => Heard("Shling"), 5.5f));

		// A fall into the pit kills.
		PutPlayer(85f);
		Assert.True(SecondsUntil(() => player.IsPlayerDead(), 3f));
	}

	// Whether a one-shot sound of that name is playing.
	static bool Heard(string clip)
	{
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.isPlaying && source.clip != null && source.clip.name == clip)
			{
				return true;
			}
		}
		return false;
	}

	static bool SawSparks(ScieEtincelles saw)
	{
		float t = saw.targetAnimation[saw.targetAnimation.clip.name].time % 5f;
		return t < 0.6f || t > 4.5f;
	}
}
