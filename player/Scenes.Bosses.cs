// The start: the bosses. The boat boss holds WLD1_LVL8; the last playable level, WLD1_LVL9, holds
// the final boss's run and the end battle (the mechanical boss, then the final boss and its head),
// whose end leads to the endings. Each stands in an arena of its own on the right of the test
// level, past its right wall, where these two levels start; the boss's end hands over to the test
// level's LevelEnd (found by the end cutscene's END_LEVEL event).
using System;
using UnityEngine;

public static partial class Scenes
{
	// Where the player starts in a boss level: the arena's entry.
	static readonly Vector3 BossArenaEntry = new Vector3(62f, 1f, 0f);

	// Boss sound names (the scripts play them by name; the head also plays its second one by index).
	static readonly string[] MechanicalBossSounds = { "fightzone" };
	static readonly string[] FinalBossSounds = { "begin", "atk", "hit", "die", "fightzone", "laugh" };
	static readonly string[] FinalBossHeadSounds = { "idle", "hit", "pop" };

	static partial void AddBosses(LevelNames level, EditableLevel root)
	{
		if (level == LevelNames.WLD1_LVL8)
		{
			BossArena(root, "BoatArena", 0f);
			BuildBoatBoss(root.transform);
		}
		else if (level == LevelNames.WLD1_LVL9)
		{
			BuildFinalBossRun(root.transform, BossArena(root, "EndArena", 4f));
			BuildEndBattle(root.transform);
			// Inside the battle's left door: a death in the battle comes back into it.
			BossCheckPoint(root, "EndBattleCheckPoint", 102f);
		}
	}

	// The arena floor (with a pit of the given width at x = 83, if any) and walls, its camera zone,
	// the level's spawn point at its entry and a checkpoint past it.
	static CheckPoint BossArena(EditableLevel root, string name, float pit)
	{
		Transform t = Build.Obj(name, root.transform).transform;
		root.spawnPoint = Build.Obj("ArenaSpawn", t, BossArenaEntry).transform;
		Block("ArenaFloor", t, 57f, -1f, 26f, 1f);
		Block("ArenaFloor2", t, 83f + pit, -1f, 87f - pit, 1f);
		if (pit > 0f)
		{
			// Under the arena, out of view: a fall into the pit kills, wherever it drifts.
			Generic dead = Build.Make<Generic>("PitDeadZone", t);
			dead.transform.localPosition = new Vector3(103.5f, -8f, 0f);
			dead.dieOnTouch = true;
			Build.Box(dead.gameObject, new Vector3(93f, 2f, 4f), true);
		}
		Block("ArenaRightWall", t, 150f, 0f, 1f, 14f);
		EditableLevel.CameraBoundaries zone = CameraZone(57f, -2f, 94f, 16f);
		EditableLevel.CameraBoundaries[] zones = new EditableLevel.CameraBoundaries[root.cameraBoundaries.Length + 1];
		root.cameraBoundaries.CopyTo(zones, 0);
		zones[zones.Length - 1] = zone;
		root.cameraBoundaries = zones;
		return BossCheckPoint(root, name + "CheckPoint", BossArenaEntry.x + 2f);
	}

	static CheckPoint BossCheckPoint(EditableLevel root, string name, float x)
	{
		CheckPoint checkpoint = Build.Make<CheckPoint>(name, root.transform);
		checkpoint.transform.localPosition = new Vector3(x, 1.5f, 0f);
		Build.Box(checkpoint.gameObject, new Vector3(1f, 3f, 4f), true);
		CheckPoint[] all = new CheckPoint[root.checkpoints.Length + 1];
		root.checkpoints.CopyTo(all, 0);
		all[all.Length - 1] = checkpoint;
		root.checkpoints = all;
		return checkpoint;
	}

	// A trigger only the player sets off.
	static BoxCollider BossTrigger(GameObject go, Vector3 size)
	{
		go.layer = Layer("PlayerTrigger");
		return Build.Box(go, size, true);
	}

	// A life bar: placed before the camera when the fight starts; its fill grows to the boss's
	// health and is faded out until then.
	static ProgressBar BossLifeBar(string name, Transform parent)
	{
		GameObject go = Build.Obj(name, parent);
		GameObject fill = Build.Obj("Fill", go.transform, new Vector3(0f, 0.35f, 0f));
		fill.transform.localScale = new Vector3(0f, 0.04f, 1f);
		ProgressBar bar = go.AddComponent<ProgressBar>();
		bar.bar = fill.transform;
		bar.barRederer = Build.Quad(fill);
		bar.barRederer.material.color = new Color(1f, 1f, 1f, 0f);
		RendererFader fader = fill.AddComponent<RendererFader>();
		fader.fadeTime = 0.3f;
		bar.faders = new Fader[] { fader };
		bar.pulse = go.AddComponent<Pulse>();
		bar.pulse.time = 0.1f;
		bar.pulse.pulseFactor = 1.1f;
		bar.distanceToCamera = 2f;
		bar.maximumScale = 1.2f;
		return bar;
	}

	static SoundBankPlayer BossSounds(GameObject go, string bankName, string[] sounds)
	{
		StandaloneSoundBank bank = go.AddComponent<StandaloneSoundBank>();
		bank.bank = SoundCollection(bankName, sounds);
		SoundBankPlayer player = go.AddComponent<SoundBankPlayer>();
		player.standaloneSoundBank = bank;
		return player;
	}

	// A placeholder effect: an object holding an emitter that is off.
	static GameObject BossEffect(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		emitter.emit = false;
		return go;
	}

	// A cutscene that ends the level: its clip's last event is END_LEVEL (the level's LevelEnd
	// takes over). With a trigger it starts when the player walks in, else a script starts it.
	static Cutscene BossCutscene(string name, Transform parent, Vector3 localPosition, float length, bool onTrigger)
	{
		Cutscene cutscene = Build.Make<Cutscene>(name, parent);
		cutscene.transform.localPosition = localPosition;
		cutscene.startOnTrigger = onTrigger;
		if (onTrigger)
		{
			Build.Box(cutscene.gameObject, new Vector3(2f, 3f, 4f), true).center = new Vector3(0f, 1.5f, 0f);
		}
		GameObject animated = Build.Obj(name + "Animation", cutscene.transform);
		cutscene.animationClip = Build.Clip(name, length);
		CustomAnimationEvent end = new CustomAnimationEvent();
		end.type = CustomAnimationEvent.Type.END_LEVEL;
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "OnCustomAnimationEvent";
		evt.stringParameter = end.Serialize();
		evt.time = length - 0.1f;
		cutscene.animationClip.AddEvent(evt);
		cutscene.anim = Build.Anim(animated, cutscene.animationClip);
		cutscene.playerAnimationProxy = animated.AddComponent<PlayerAnimationProxy>();
		cutscene.genericAnimationProxy = animated.AddComponent<GenericAnimationProxy>();
		cutscene.genericAnimationProxy.childAnimations = new Animation[0];
		cutscene.cameraTransform = Build.Obj("CameraPosition", animated.transform, new Vector3(0f, 2f, -10f)).transform;
		return cutscene;
	}

	// A projectile that scripts clone.
	static Projectile BossProjectile(string name, Transform parent, Vector3 localPosition, float speed, float travelLength)
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		go.transform.localScale = Vector3.one * 0.5f;
		Build.Quad(go);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		Projectile projectile = go.AddComponent<Projectile>();
		projectile.speed = speed;
		projectile.travelLength = travelLength;
		projectile.weaponType = Weapons.HACK_NMY;
		projectile.faders = new Fader[0];
		return projectile;
	}

	// ---- the boat boss (WLD1_LVL8) ----

	// The boat comes from the right in the background and shoots over the arena; three cannons on
	// the ground, slammed with the hammer, throw a bomb that falls on it; it leaves, passes in the
	// foreground shooting up, and comes back. Two bombs sink it; its end cutscene ends the level.
	static BigFatBoat BuildBoatBoss(Transform parent)
	{
		const float boatZ = 16f;
		GameObject go = Build.Obj("BigFatBoat", parent, new Vector3(68f, 1.5f, 0f));
		BossTrigger(go, new Vector3(1f, 3f, 4f));
		ProgressBar lifeBar = BossLifeBar("BoatLifeBar", go.transform);
		BigFatBoat boat = go.AddComponent<BigFatBoat>();
		boat.lifeBar = lifeBar;
		boat.maxHealth = 2;

		boat.appearOrigin = Build.Obj("AppearOrigin", parent, new Vector3(175f, 1f, boatZ)).transform;
		boat.appearTarget = Build.Obj("AppearTarget", parent, new Vector3(85f, 1f, boatZ)).transform;
		boat.outOfViewTarget = Build.Obj("OutOfView", parent, new Vector3(0f, 1f, boatZ)).transform;
		boat.fgTarget1 = Build.Obj("ForegroundStart", parent, new Vector3(20f, -3f, -5f)).transform;
		boat.fgTarget2 = Build.Obj("ForegroundEnd", parent, new Vector3(180f, -3f, -5f)).transform;
		GameObject travel = Build.Obj("BackgroundTravel", parent, boat.appearTarget.localPosition);
		boat.bgTarget = travel.transform;
		AnimationClip travelClip = Build.Clip("BoatTravel", 4f);
		boat.bgAnimation = Build.Anim(travel, travelClip);
		boat.bgAnimation.clip = travelClip;

		// The boat, long along its forward axis, waiting out of view on the right.
		GameObject hull = Build.Obj("Boat", parent, boat.appearOrigin.localPosition);
		hull.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		Build.Quad(hull);
		Build.Box(hull, new Vector3(4f, 3f, 12f), false);
		boat.boatTransform = hull.transform;
		boat.canonOrigins = new Transform[]
		{
			Build.Obj("CanonOrigin0", hull.transform, new Vector3(0f, 1.5f, -3f)).transform,
			Build.Obj("CanonOrigin1", hull.transform, new Vector3(0f, 1.5f, 3f)).transform
		};
		foreach (Transform origin in boat.canonOrigins)
		{
			origin.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		}
		boat.upLaunchOrigin = Build.Obj("UpLaunchOrigin", hull.transform, new Vector3(0f, 3f, 0f)).transform;
		boat.upLaunchOrigin.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		boat.smokeParticles = Emitter("Smoke", hull.transform);
		boat.deathParticles = BossEffect("DeathParticles", hull.transform, Vector3.zero);

		// The far shot: out of view from the boat's cannons, then falling over the arena.
		GameObject farShot = Build.Obj("FarShot", go.transform);
		BigFatBoatProjectile far = farShot.AddComponent<BigFatBoatProjectile>();
		far.disappearHeight = Build.Obj("FarShotHeight", parent, new Vector3(85f, 14f, 0f)).transform;
		far.farProjectile = Build.Obj("Far", farShot.transform);
		Build.Quad(far.farProjectile);
		far.projectile = BossProjectile("Shot", farShot.transform, Vector3.zero, 10f, 20f);
		far.appearPositions = new Transform[3];
		for (int i = 0; i < far.appearPositions.Length; i++)
		{
			far.appearPositions[i] = Build.Obj("ShotAppear" + i, parent, new Vector3(78f + 7f * i, 12f, 0f)).transform;
			far.appearPositions[i].localRotation = Quaternion.Euler(90f, 0f, 0f);
		}
		farShot.SetActiveRecursively(false);
		boat.farProjectile = far;
		boat.farProjectileLaunchFX = BossEffect("LaunchFX", go.transform, Vector3.zero);

		// The foreground shot: thrown up, then falling back on the arena.
		boat.upProjectile = BossProjectile("UpShot", go.transform, Vector3.zero, 14f, 30f);
		boat.upProjectile.applyGravity = true;
		boat.upProjectile.applyGravityDelay = 0.5f;
		boat.upProjectile.gameObject.SetActiveRecursively(false);

		boat.cannons = new BigFatBoatCannon[3];
		for (int i = 0; i < boat.cannons.Length; i++)
		{
			boat.cannons[i] = BuildBoatCannon(parent, "Cannon" + i, 80f + 5f * i, boat);
		}

		boat.endCutscene = BossCutscene("BoatEndCutscene", parent, new Vector3(85f, 0f, 0f), 3f, false);
		return boat;
	}

	// A box on the ground; a hammer slam fires the bomb inside toward the background, where it
	// falls from above on whatever stands in the boat's plane.
	static BigFatBoatCannon BuildBoatCannon(Transform parent, string name, float x, BigFatBoat boat)
	{
		GameObject go = Build.Obj(name, parent, new Vector3(x, 0f, 0f));
		Build.Box(go, new Vector3(1.6f, 1.2f, 2f), false).center = new Vector3(0f, 0.6f, 0f);
		BigFatBoatCannon cannon = go.AddComponent<BigFatBoatCannon>();
		cannon.boat = boat;
		cannon.boatTransform = boat.boatTransform;
		cannon.material = ElementMaterial.Wood;
		cannon.dangerZones = new GameObject[0];

		GameObject box = Build.Obj("Box", go.transform, new Vector3(0f, 0.6f, 0f));
		Build.Quad(box);
		cannon.boxAnimation = Build.Anim(box, Build.Clip("pop", 0.3f), Build.Clip("push", 0.3f), Build.Clip("idle", 1f));
		GameObject barrel = Build.Obj("Barrel", go.transform, new Vector3(0f, 1f, 0f));
		AnimationClip fire = Build.Clip("fire", 0.4f);
		cannon.cannonAnimation = Build.Anim(barrel, fire);
		cannon.cannonAnimation.clip = fire;
		cannon.inAnimation = cannon.boxAnimation;

		cannon.fireDirection = Build.Obj("FireDirection", go.transform, new Vector3(0f, 1.2f, 0f)).transform;
		cannon.fireDirection.localRotation = Quaternion.Euler(-45f, 0f, 0f);
		GameObject shot = Build.Obj("Shot", go.transform, new Vector3(0f, 1.2f, 0f));
		Build.Quad(shot);
		shot.SetActiveRecursively(false);
		cannon.noiraudeTransform = shot.transform;
		cannon.fireDisappearHeight = Build.Obj("FireHeight", go.transform, new Vector3(0f, 12f, 0f)).transform;
		cannon.fallingNoiraudeAppearHeight = Build.Obj("BombHeight", go.transform, new Vector3(0f, 14f, 0f)).transform;
		cannon.fallingNoiraudeDisappearHeight = Build.Obj("BombFloor", go.transform, new Vector3(0f, -5f, 0f)).transform;
		cannon.fireParticles = Emitter("FireParticles", go.transform);
		GameObject flash = Build.Obj("Flash", go.transform, new Vector3(0f, 1.4f, 0f));
		Build.Quad(flash);
		flash.AddComponent<RendererFader>().fadeTime = 0.1f;
		cannon.fireBlink = flash.AddComponent<Blink>();
		cannon.fireBlink.autoStart = false;

		// The falling bomb's template, cloned for each shot.
		GameObject bomb = Build.Obj("FallingBomb", go.transform);
		bomb.transform.localScale = Vector3.one * 0.8f;
		Build.Quad(bomb);
		Build.Kinematic(bomb);
		bomb.AddComponent<SphereCollider>().radius = 0.5f;
		BigFatBoatFallingNoiraude falling = bomb.AddComponent<BigFatBoatFallingNoiraude>();
		falling.boat = boat;
		falling.fallingNoiraudeDisappearHeight = cannon.fallingNoiraudeDisappearHeight;
		falling.explosionParticle = Emitter("Explosion", bomb.transform);
		bomb.SetActiveRecursively(false);
		cannon.fallingNoiraude = bomb;
		return cannon;
	}

	// ---- the final boss's run (WLD1_LVL9) ----

	// Past the arena's checkpoint the final boss flies after the player along its waypoints, upside
	// down from the middle one to the next, burning the ground under it (the player jumps the pit);
	// it hurts on touch and stops high up before the end battle.
	static FinalBossFollow BuildFinalBossRun(Transform t, CheckPoint checkpoint)
	{
		GameObject go = Build.Obj("FinalBossRun", t, new Vector3(59.5f, 1f, 0f));
		Build.Box(go, new Vector3(2f, 1.6f, 2f), false);
		Rigidbody body = Build.Kinematic(go);
		FinalBossFollow run = go.AddComponent<FinalBossFollow>();
		run.isKinematic = true;
		run.hurtPlayerOnTouch = true;
		run.material = ElementMaterial.FinalBoss;
		run.dangerZones = new GameObject[0];
		run.speed = 5f;
		run.boostSpeed = 2f;
		run.runCheckpoint = checkpoint;
		run.cutsceneParent = Build.Obj("RunStart", t, go.transform.localPosition).transform;
		run.rotationParent = Build.Obj("Graphics", go.transform).transform;
		Build.Quad(Build.Obj("Body", run.rotationParent, new Vector3(0f, 0.4f, 0f)));
		run.wayPoints = new FinalBossFollow.WayPoint[]
		{
			RunWayPoint(t, 0, new Vector3(59.5f, 1f, 0f), false),
			RunWayPoint(t, 1, new Vector3(70f, 1f, 0f), false),
			RunWayPoint(t, 2, new Vector3(80f, 2.5f, 0f), true),
			RunWayPoint(t, 3, new Vector3(90f, 1f, 0f), false),
			RunWayPoint(t, 4, new Vector3(98f, 7f, 0f), false)
		};

		// The burn it leaves on the ground: kept under the boss along x, on the ground where it finds
		// some.
		GameObject burn = Build.Obj("BurnFX", t, new Vector3(59.5f, 0.5f, 0f));
		Follow follow = burn.AddComponent<Follow>();
		follow.target = go.transform;
		follow.followY = false;
		FinalBossBurnFX fx = burn.AddComponent<FinalBossBurnFX>();
		fx.origin = burn.transform;
		fx.parent = go.transform;
		fx.ignoreRigidbody = body;
		fx.physicsLayer = Mask("Default", "SolidPlatform");
		fx.emitters = new ParticleEmitter[] { Emitter("Flames", burn.transform), Emitter("Smoke", burn.transform) };
		Build.Source(burn).clip = Build.Sound("Burn");

		return run;
	}

	static FinalBossFollow.WayPoint RunWayPoint(Transform parent, int index, Vector3 position, bool up)
	{
		FinalBossFollow.WayPoint p = new FinalBossFollow.WayPoint();
		p.tr = Build.Obj("RunWayPoint" + index, parent, position).transform;
		p.up = up;
		return p;
	}

	// ---- the end battle (WLD1_LVL9) ----

	// Between two doors: the mechanical boss, flying from side to side with its flames; then the
	// final boss, whose fall leaves its head to beat; then the right door opens on the ending the
	// player's SeY earned, whose cutscene ends the level (the game goes on to WLD9_END_*).
	static EpicEndBattle BuildEndBattle(Transform parent)
	{
		GameObject go = Build.Obj("EndBattle", parent, new Vector3(104f, 1.5f, 0f));
		BossTrigger(go, new Vector3(1f, 3f, 4f));
		EpicEndBattle battle = go.AddComponent<EpicEndBattle>();
		battle.leftDoor = BuildBattleDoor(parent, "LeftDoor", 100f);
		battle.rightDoor = BuildBattleDoor(parent, "RightDoor", 130f);
		Song song = Build.Make<Song>("FightSong", go.transform);
		song.music = AudioClip.CreatePlaceholder("BossMusic", 120f);
		battle.fightSong = song;
		battle.finalBossFX = BossEffect("FinalBossFX", parent, new Vector3(115f, 0f, 0f));
		battle.endTransform = Build.Obj("BattleEnd", parent, new Vector3(140f, 0f, 0f)).transform;
		battle.winEnd = Build.Obj("WinEnd", parent);
		BossCutscene("WinCutscene", battle.winEnd.transform, new Vector3(136f, 0f, 0f), 3f, true);
		battle.looseEnd = Build.Obj("LooseEnd", parent);
		BossCutscene("LooseCutscene", battle.looseEnd.transform, new Vector3(136f, 0f, 0f), 3f, true);

		// The saw of the arena's machinery, sparking for part of each turn.
		GameObject saw = Build.Obj("Saw", parent, new Vector3(127f, 5f, 2f));
		Build.Quad(saw);
		AnimationClip turn = Build.Clip("SawTurn", 5f);
		turn.wrapMode = WrapMode.Loop;
		// Its blade rings out as it comes round, heard near it.
		AnimationEvent ring = new AnimationEvent();
		ring.functionName = "Shling";
		ring.time = 4.5f;
		turn.AddEvent(ring);
		saw.AddComponent<Lvl7Shling>().shlingSound = Build.Sound("Shling");
		Animation sawAnimation = Build.Anim(saw, turn);
		sawAnimation.clip = turn;
		sawAnimation.playAutomatically = true;
		ScieEtincelles sparks = saw.AddComponent<ScieEtincelles>();
		sparks.targetAnimation = sawAnimation;
		sparks.particles = Emitter("Sparks", saw.transform);
		sparks.playSound = true;
		sparks.sound = Build.Sound("Saw");
		Build.Source(saw);

		battle.mechanicalBoss = BuildMechanicalBoss(parent, battle);
		battle.finalBoss = BuildFinalBoss(parent, battle);
		return battle;
	}

	// A door of bars: open lets everyone through, open for enemies only holds the player in,
	// closed holds everyone.
	static EpicEndBattleDoors BuildBattleDoor(Transform parent, string name, float x)
	{
		GameObject go = Build.Obj(name, parent, new Vector3(x, 0f, 0f));
		EpicEndBattleDoors door = go.AddComponent<EpicEndBattleDoors>();
		door.openAnimation = Build.Clip("open", 0.5f);
		door.closeAnimation = Build.Clip("close", 0.5f);
		door.idleAnimation = Build.Clip("idle", 1f);
		door.targetAnimation = Build.Anim(go, door.openAnimation, door.closeAnimation, door.idleAnimation);
		GameObject bars = Build.Obj("Bars", go.transform, new Vector3(0f, 4f, 0f));
		bars.transform.localScale = new Vector3(1f, 8f, 4f);
		Build.Quad(bars);
		door.colliders = new Collider[] { Build.Box(bars, Vector3.one, false) };
		door.enemiesOnlyLayer = Layer("PlayerTrigger");
		door.passTroughLayer = Layer("FallingEnnemy");
		door.closedLayer = Layer("Default");
		return door;
	}

	// The robot comes down from above to the left of the arena, then crosses it again and again,
	// flames under it, too low to walk under: the player jumps on its base. Any hit on its body
	// hurts it.
	static EpicMechanicalBoss BuildMechanicalBoss(Transform parent, EpicEndBattle battle)
	{
		GameObject go = Build.Obj("MechanicalBoss", parent, new Vector3(115f, 0f, 0f));
		ProgressBar lifeBar = BossLifeBar("MechanicalLifeBar", go.transform);
		EpicMechanicalBoss boss = go.AddComponent<EpicMechanicalBoss>();
		boss.lifeBar = lifeBar;
		boss.manager = battle;
		boss.maxHealth = 30;
		boss.soundBank = BossSounds(go, "MechanicalBoss", MechanicalBossSounds);
		boss.leftPosition = Build.Obj("LeftPosition", parent, new Vector3(106f, 2f, 0f)).transform;
		boss.rightPosition = Build.Obj("RightPosition", parent, new Vector3(124f, 2f, 0f)).transform;
		boss.goingDownCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		boss.deathParticles = BossEffect("DeathParticles", go.transform, Vector3.zero);

		// The robot is the boss object's child: the boss destroys its own object at its end.
		GameObject robot = Build.Obj("Robot", go.transform, new Vector3(0f, 14f, 0f));
		boss.bossTransform = robot.transform;
		GameObject hull = Build.Obj("RobotBody", robot.transform);
		hull.transform.localScale = new Vector3(4f, 1.2f, 3f);
		Build.Quad(hull);
		Build.Box(hull, Vector3.one, false);
		Build.Kinematic(hull);
		PlatformDamageProxy proxy = hull.AddComponent<PlatformDamageProxy>();
		proxy.target = boss;
		proxy.isKinematic = true;
		proxy.hurtPlayerOnTouch = true;
		proxy.material = ElementMaterial.Mechanical;
		proxy.dangerZones = new GameObject[0];
		boss.bossProxy = proxy;

		GameObject top = Build.Obj("robot_final_base4", robot.transform, new Vector3(0f, 0.7f, 0f));
		top.transform.localScale = new Vector3(3f, 0.2f, 3f);
		Build.Quad(top);
		Build.Box(top, Vector3.one, false);
		Build.Kinematic(top);
		Platform standing = top.AddComponent<Platform>();
		standing.isKinematic = true;
		standing.material = ElementMaterial.Mechanical;
		standing.dangerZones = new GameObject[0];

		boss.leftFlame = RobotFlame(robot.transform, "LeftFlame", -1.4f);
		boss.rightFlame = RobotFlame(robot.transform, "RightFlame", 1.4f);
		boss.leftAnimation = FlameAnimation(robot.transform, "LeftJet", -1.4f);
		boss.rightAnimation = FlameAnimation(robot.transform, "RightJet", 1.4f);
		return boss;
	}

	// A jet of flame under the robot, down to the ground, that burns the player.
	static Transform RobotFlame(Transform robot, string name, float x)
	{
		GameObject go = Build.Obj(name, robot, new Vector3(x, -1.4f, 0f));
		Build.Quad(go);
		BossTrigger(go, new Vector3(0.8f, 1.6f, 2f));
		go.AddComponent<DangerZone>().dangerZones = new GameObject[0];
		return go.transform;
	}

	static Animation FlameAnimation(Transform robot, string name, float x)
	{
		GameObject go = Build.Obj(name, robot, new Vector3(x, -0.7f, 0f));
		Build.Quad(go);
		return Build.Anim(go, Build.Clip("begin", 0.2f), Build.Clip("end", 0.2f), Build.Clip("Take 001", 0.5f));
	}

	// The final boss, off until the mechanical boss is beaten: it spits volleys, strikes at close
	// range, and hides behind its shield while enemies come in through the doors.
	static FinalBoss BuildFinalBoss(Transform parent, EpicEndBattle battle)
	{
		// The bar first: the boss sets it in its Awake.
		ProgressBar lifeBar = BossLifeBar("FinalBossLifeBar", parent);
		GameObject go = Build.Obj("FinalBoss", parent, new Vector3(115f, 0f, 0f));
		go.layer = Layer("Ennemy");
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		go.AddComponent<CustomCharacterController>();
		Build.Box(go, new Vector3(1.6f, 2.4f, 1f), false).center = new Vector3(0f, 1.2f, 0f);
		Animation anim = Build.Anim(go, Build.Clip("idle", 1f), Build.Clip("walk", 0.8f), Build.Clip("fire", 1.9f),
			Build.Clip("atk1", 0.46f), Build.Clip("atk2", 0.96f), Build.Clip("shield", 1f), Build.Clip("die", 1f),
			Build.Clip("moveLeft", 1f), Build.Clip("moveRight", 1f));
		FinalBoss boss = go.AddComponent<FinalBoss>();
		boss._animation = anim;
		boss.soundBank = BossSounds(go, "FinalBoss", FinalBossSounds);
		boss.lifeBar = lifeBar;
		boss.manager = battle;
		boss.leftDoor = battle.leftDoor;
		boss.rightDoor = battle.rightDoor;
		boss.moveLeftClip = anim["moveLeft"].clip;
		boss.moveRightClip = anim["moveRight"].clip;
		string[] clips = { "idle", "idle", "idle", "walk", "fire", "fire", "fire", "walk", "atk1", "atk2", "atk2", "atk2", "atk2", "atk2", "shield", "walk", "die", "die" };
		string[] names = Enum.GetNames(typeof(FinalBoss.STATUS));
		boss.statuses = new Enemy.StatusConfig[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			boss.statuses[i] = EnemyStatus(names[i], anim, clips[i]);
		}

		boss.rotationParent = Build.Obj("Graphics", go.transform).transform;
		boss.nonShield = Build.Obj("Body", boss.rotationParent, new Vector3(0f, 1.2f, 0f));
		Build.Quad(boss.nonShield);
		boss.shield = Build.Obj("Shield", boss.rotationParent, new Vector3(0f, 1.2f, -0.6f));
		Build.Quad(boss.shield);
		boss.atk1dz = Build.Obj("Strike1", boss.rotationParent, new Vector3(1.3f, 1f, 0f));
		Build.Box(boss.atk1dz, new Vector3(1.2f, 1.6f, 2f), true);
		boss.atk2dz = Build.Obj("Strike2", boss.rotationParent, new Vector3(1.5f, 0.8f, 0f));
		Build.Box(boss.atk2dz, new Vector3(1.8f, 1.6f, 2f), true);
		boss.dangerZones = new GameObject[] { boss.atk1dz, boss.atk2dz };
		boss.headReference = Build.Obj("HeadReference", go.transform, new Vector3(0f, 2.6f, 0f)).transform;
		boss.deathParticles = BossEffect("DeathParticles", go.transform, Vector3.zero);
		boss.appearParticles = Emitter("AppearParticles", go.transform);
		boss.endParticles = BossEffect("EndParticles", go.transform, Vector3.zero);

		boss.centerTarget = Build.Obj("Center", parent, new Vector3(115f, 0f, 0f)).transform;
		boss.targetPosition = boss.centerTarget;
		boss.attackHeightTransform = Build.Obj("AttackHeight", parent, new Vector3(115f, 0f, 0f)).transform;
		boss.introCameraTarget = Build.Obj("IntroCamera", parent, new Vector3(115f, 3f, 0f)).transform;
		boss.leftWall = Block("BattleLeftWall", parent, 99f, 0f, 1f, 14f);
		boss.leftWall.SetActiveRecursively(false);
		boss.spitDirections = SpitDirections(go.transform, "Spit", 30f, 90f, 150f);
		boss.leftSpitDirections = SpitDirections(go.transform, "SpitLeft", 165f, 180f, 195f);
		boss.rightSpitDirections = SpitDirections(go.transform, "SpitRight", -15f, 0f, 15f);
		boss.projectile = Engine.BuildAsset(() => BossProjectile("Spit", null, Vector3.zero, 8f, 15f)).gameObject;

		boss.bossFightZone = BuildBossWaves(parent);
		boss.head = BuildFinalBossHead(parent, battle);

		boss.material = ElementMaterial.FinalBoss;
		boss.enabledWeapons = EnabledWeapons(Weapons.AXE, Weapons.SHURIKEN, Weapons.HAMMER, Weapons.HAMMER_ZONE, Weapons.CONTACT_BOMB);
		boss.maxHealth = 30;
		boss.speed = 4f;
		boss.useGravity = false;
		boss.sight = 60f;
		boss.followSight = 60f;
		boss.computeSight = true;
		boss.spotPlayer = false;
		boss.turnTime = 0.3f;
		boss.allowedRect = new Rect(101f, -1f, 28f, 12f);
		boss.enemyCheckMask = 0;
		boss.drops = new Enemy.DropInfo[0];
		boss.shields = new GameObject[0];
		boss.shieldsDangerZones = new GameObject[0];
		return boss;
	}

	// The directions of a volley: each one's right vector, turned by the given angles in the
	// level plane.
	static Transform[] SpitDirections(Transform boss, string name, params float[] angles)
	{
		Transform[] directions = new Transform[angles.Length];
		for (int i = 0; i < angles.Length; i++)
		{
			directions[i] = Build.Obj(name + i, boss, new Vector3(0f, 1.2f, 0f)).transform;
			directions[i].localRotation = Quaternion.Euler(0f, 0f, angles[i]);
		}
		return directions;
	}

	// The enemies of the shielded phase: one from behind each door.
	static FightZone BuildBossWaves(Transform parent)
	{
		FightZone zone = Build.Make<FightZone>("BossFightZone", parent);
		zone.transform.localPosition = new Vector3(115f, 0f, 0f);
		zone.collisionZone = Build.Obj("Walls", zone.transform);
		zone.beginningFX = BossEffect("BeginFX", zone.transform, Vector3.zero);
		zone.endFX = BossEffect("EndFX", zone.transform, Vector3.zero);
		zone.useCustomBoundaries = false;
		FightZone.Wave wave = new FightZone.Wave();
		wave.enemies = new FightZone.WaveEnemies[]
		{
			WaveEnemy(zone.transform, "LeftGate", 97f),
			WaveEnemy(zone.transform, "RightGate", 133f)
		};
		zone.waves = new FightZone.Wave[] { wave };
		return zone;
	}

	static FightZone.WaveEnemies WaveEnemy(Transform zone, string name, float x)
	{
		FightZone.WaveEnemies enemies = new FightZone.WaveEnemies();
		enemies.template = BuildPicanno(zone, new Vector3(x - 115f, 0f, 0f), new Rect(96f, -1f, 38f, 8f));
		enemies.spawnPoint = Build.Obj(name, zone, new Vector3(x - 115f, 0f, 0f)).transform;
		enemies.count = 1;
		return enemies;
	}

	// The head left by the final boss: it drops to the ground and takes ten hits.
	static FinalBossHead BuildFinalBossHead(Transform parent, EpicEndBattle battle)
	{
		GameObject go = Build.Obj("FinalBossHead", parent, new Vector3(115f, 2.6f, 0f));
		go.transform.localScale = Vector3.one * 1.2f;
		Build.Quad(Build.Obj("Face", go.transform));
		go.AddComponent<Rigidbody>().mass = 1f;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		FinalBossHead head = go.AddComponent<FinalBossHead>();
		head.hitCount = 10;
		head.manager = battle;
		head.material = ElementMaterial.FinalBoss;
		head.soundBank = BossSounds(go, "FinalBossHead", FinalBossHeadSounds);
		head.particles = BossEffect("Pop", go.transform, Vector3.zero);
		return head;
	}
}
