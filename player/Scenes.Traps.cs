// The start: what the shared test level holds for platforms and traps and for switches, doors,
// breakables and secrets, above what Scenes.Level.cs builds. Over the level floor, reached with a
// jump from the moving platform, an elevator rises to an upper walk of platforms and traps, going
// right; where a falling trap breaks the walk the player drops back onto the level floor. The upper
// walk ends at a staged elevator going down to a lower walk of switches, doors and breakables, going
// left; its left end drops onto the level floor.
using UnityEngine;

public static partial class Scenes
{
	// Tops of the upper walk (platforms and traps) and of the lower walk (switches, doors...).
	public const float UpperWalk = 24f;
	public const float LowerWalk = 15.7f;

	static partial void AddTraps(LevelNames level, EditableLevel root)
	{
		if (level >= LevelNames.WLD9_0_GAME_OVER)
		{
			return;
		}
		Transform t = Build.Obj("Traps", root.transform).transform;

		// One camera zone over both walks.
		EditableLevel.CameraBoundaries zone = CameraZone(-10f, 12f, 111f, 28f);
		zone.openBottom = true;
		System.Array.Resize(ref root.cameraBoundaries, root.cameraBoundaries.Length + 1);
		root.cameraBoundaries[root.cameraBoundaries.Length - 1] = zone;

		// The walk from the elevator (x 15) to the pit of the staged elevator (97), in pieces between
		// the bounce pad, the falling trap's bridge and the belt, which are part of it.
		Block("UpperWalkA", t, 15f, UpperWalk - 1f, 1.5f, 1f);
		Block("UpperWalkB", t, 18.5f, UpperWalk - 1f, 21.5f, 1f);
		GameObject bridge = Block("TrapBridge", t, 40f, UpperWalk - 1f, 4f, 1f);
		Block("UpperWalkC", t, 44f, UpperWalk - 1f, 2f, 1f);
		GameObject walkD = Block("UpperWalkD", t, 50f, UpperWalk - 1f, 47f, 1f);
		Block("PitWall", t, 100f, 15f, 0.5f, 15f);

		AccessElevator(t);

		// A bounce pad in the walk.
		Tranpoline pad = TrapPlatform<Tranpoline>("Tranpoline", t, new Vector3(17.5f, UpperWalk - 0.5f, 0f), new Vector3(2f, 1f, 2f), false);
		pad.idleClip = Build.Clip("TranpolineIdle", 1f);
		pad.throwingClip = Build.Clip("TranpolineThrow", 0.3f);
		pad.tranpolineAnimation = Build.Anim(pad.gameObject, pad.idleClip, pad.throwingClip);
		pad.tranpolineThrowDirection = new Vector2(0f, 6f);

		Crumbly(t, new Vector3(22f, UpperWalk + 2.5f, 0f));

		// Out of the way until the player comes near, then in its place.
		GameObject popping = Build.Obj("PoppingPlatform", t, new Vector3(26f, UpperWalk + 3f, 0f));
		popping.transform.localScale = new Vector3(2f, 0.5f, 2f);
		Build.Quad(popping);
		Build.Box(popping, Vector3.one, false);
		popping.AddComponent<PoppingPlatform>();

		Foldout(t, new Vector3(29f, UpperWalk, 0f));

		// Something to push: it slides on towards the falling trap.
		GameObject crate = Build.Obj("Crate", t, new Vector3(38f, UpperWalk + 0.5f, 0f));
		Build.Quad(crate);
		Build.Box(crate, Vector3.one, false);
		crate.AddComponent<Rigidbody>().mass = 0.2f;

		FallingTrap(t, bridge);

		// A belt in the walk, carrying to the right.
		Platform belt = TrapPlatform<Platform>("ConveyorBelt", t, new Vector3(48f, UpperWalk - 0.5f, 0f), new Vector3(4f, 1f, 2f), true);
		belt.conveyor = true;
		belt.conveyorSpeed = 3f;
		ConveyorBelt rolls = belt.gameObject.AddComponent<ConveyorBelt>();
		rolls.conveyorAnimation = LoopAnim(belt.gameObject, "ConveyorRoll", 1f);
		rolls.wheelsAnimation = LoopAnim(Build.Obj("Wheels", belt.transform), "WheelsRoll", 1f);

		Crusher(t, new Vector3(54f, UpperWalk, 0f));
		Flames(t, new Vector3(59f, UpperWalk, 0f));
		Axe(t, new Vector3(64f, UpperWalk, 0f));

		// A spiked bar turning a quarter at a time: upright it closes the walk, lying it lets the
		// player by; touching it hurts.
		Platform bar = TrapPlatform<Platform>("TurningBar", t, new Vector3(70f, UpperWalk + 2.5f, 0f), new Vector3(0.5f, 4f, 2f), false);
		bar.hurtPlayerOnTouch = true;
		bar.material = ElementMaterial.Steel;
		Build.Source(bar.gameObject);
		StepRotateAround turn = bar.gameObject.AddComponent<StepRotateAround>();
		turn.axis = Vector3.forward;
		turn.pauseTime = 1f;
		turn.turnSound = Build.Sound("BarTurn");
		turn.stopSound = Build.Sound("BarStop");

		// A platform hanging from a rope, swinging while it is seen.
		Platform hanging = TrapPlatform<Platform>("HangingPlatform", t, new Vector3(76f, UpperWalk + 2f, 0f), new Vector3(2.5f, 0.5f, 2f), true);
		SuspendedObject swing = hanging.gameObject.AddComponent<SuspendedObject>();
		swing.height = 6f;
		swing.range = 12f;
		swing.speed = 3f;

		// A launcher high over the walk dropping a shuriken every second and a half.
		ShurikenLauncher launcher = TrapPlatform<ShurikenLauncher>("ShurikenLauncher", t, new Vector3(79f, UpperWalk + 8f, 0f), Vector3.one, false);
		launcher.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		launcher.material = ElementMaterial.Steel;
		launcher.frequency = 1.5f;
		launcher.shuriken = EnemyProjectile<Projectile>("LauncherShuriken", Weapons.SHURIKEN).gameObject;

		Balls(t, new Vector3(82f, UpperWalk + 7f, 0f), walkD);

		// A platform the player jumps up through from below and then stands on.
		TrapPlatform<Platform>("OneWayPlatform", t, new Vector3(90f, UpperWalk + 2.5f, 0f), new Vector3(3f, 0.5f, 2f), false).passThrough = true;

		StagedElevator(t);
	}

	// A platform of the given kind: a visible box around its centre; kinematic ones carry the player.
	static T TrapPlatform<T>(string name, Transform parent, Vector3 centre, Vector3 size, bool kinematic) where T : Platform
	{
		T p = Build.Make<T>(name, parent);
		p.transform.localPosition = centre;
		p.transform.localScale = size;
		Build.Quad(p.gameObject);
		Build.Box(p.gameObject, Vector3.one, false);
		p.dangerZones = new GameObject[0];
		p.material = ElementMaterial.Wood;
		if (kinematic)
		{
			Build.Kinematic(p.gameObject);
			p.isKinematic = true;
		}
		return p;
	}

	// A trigger box only the player sets off (its lower middle at the object's origin).
	static BoxCollider PlayerZone(GameObject go, Vector3 size)
	{
		go.layer = Layer("PlayerTrigger");
		BoxCollider box = Build.Box(go, size, true);
		box.center = new Vector3(0f, size.y / 2f, 0f);
		return box;
	}

	static Animation LoopAnim(GameObject go, string clipName, float length)
	{
		AnimationClip clip = Build.Clip(clipName, length);
		clip.wrapMode = WrapMode.Loop;
		Animation a = Build.Anim(go, clip);
		a.clip = clip;
		a.playAutomatically = true;
		return a;
	}

	static bool[] EnabledWeapons(params Weapons[] weapons)
	{
		bool[] enabled = new bool[System.Enum.GetValues(typeof(Weapons)).Length];
		foreach (Weapons w in weapons)
		{
			enabled[(int)w] = true;
		}
		return enabled;
	}

	// Over the level's floor, right of the low ceiling, out of reach of a jump from the floor (from
	// the ceiling or the moving platform it is in reach): a platform rising to the upper walk while
	// the player rides it.
	static void AccessElevator(Transform t)
	{
		SimpleElevator elevator = Build.Make<SimpleElevator>("TrapsElevator", t);
		elevator.transform.localPosition = new Vector3(13.5f, 4.8f, 0f);
		PlayerZone(elevator.gameObject, new Vector3(3f, UpperWalk + 0.6f - 4.8f, 4f));
		elevator.target1 = Build.Obj("Bottom", elevator.transform, new Vector3(0f, -0.55f, 0f)).transform;
		elevator.target2 = Build.Obj("Top", elevator.transform, new Vector3(0f, UpperWalk - 5.05f, 0f)).transform;
		elevator.platform = TrapPlatform<Platform>("ElevatorPlatform", t, new Vector3(13.5f, 4.25f, 0f), new Vector3(3f, 0.5f, 2f), true).transform;
		elevator.startOnTrigger = true;
		elevator.speed = 0.25f;
	}

	// Crumbles shortly after the player lands on it; its respawner puts a new one back.
	static void Crumbly(Transform t, Vector3 centre)
	{
		Respawner respawner = Build.Make<Respawner>("CrumblyRespawner", t);
		CrumblyPlatform crumbly = Build.Make<CrumblyPlatform>("CrumblyPlatform", respawner.transform);
		crumbly.transform.localPosition = centre;
		crumbly.transform.localScale = new Vector3(2f, 0.5f, 2f);
		Build.Box(crumbly.gameObject, Vector3.one, false);
		crumbly.dangerZones = new GameObject[0];
		for (int i = 0; i < 2; i++)
		{
			GameObject part = Build.Obj("Part" + i, crumbly.transform, new Vector3(-0.25f + 0.5f * i, 0f, 0f));
			part.transform.localScale = new Vector3(0.5f, 1f, 1f);
			Build.Quad(part);
		}
		crumbly.material = ElementMaterial.Stone;
		crumbly.enabledWeapons = EnabledWeapons(Weapons.AXE, Weapons.HAMMER);
		respawner.template = crumbly;
	}

	// Three steps folded into the walk, unfolding into a stair while the player stands before them.
	static void Foldout(Transform t, Vector3 position)
	{
		FoldoutPlatform foldout = Build.Make<FoldoutPlatform>("FoldoutPlatform", t);
		foldout.transform.localPosition = position;
		PlayerZone(foldout.gameObject, new Vector3(2f, 2f, 4f));
		foldout.platforms = new Platform[3];
		for (int i = 0; i < 3; i++)
		{
			foldout.platforms[i] = TrapPlatform<Platform>("FoldoutStep" + i, t, position + new Vector3(2.5f, -0.25f, 0f), new Vector3(1.5f, 0.5f, 2f), true);
		}
		foldout.delta = new Vector3(1.5f, 1.2f, 0f);
		foldout.useTriggers = true;
	}

	// Stepping on the bridge brings a rock down on it; the bridge breaks under the player.
	static void FallingTrap(Transform t, GameObject bridge)
	{
		FallingTraps trap = Build.Make<FallingTraps>("FallingTrap", t);
		trap.transform.localPosition = new Vector3(42f, UpperWalk + 5f, 0f);
		Build.Quad(Build.Obj("Rock", trap.transform));
		trap._animation = Build.Anim(trap.gameObject, Build.Clip("TrapFall", 0.5f));
		trap._animation.clip = trap._animation["TrapFall"].clip;
		GameObject zone = Build.Obj("FallingTrapZone", t, new Vector3(42f, UpperWalk, 0f));
		trap.triggers = new Collider[] { PlayerZone(zone, new Vector3(2f, 2f, 4f)) };
		trap.objectsToDestroy = new GameObject[] { bridge, zone };
		trap.particles = new ParticleEmitter[] { Emitter("TrapDust", trap.transform) };
		trap.fallingSound = Build.Sound("TrapFalling");
		trap.crushSound = Build.Sound("TrapCrush");
	}

	// Kills the player under it in the crushing part of each two-second stroke.
	static void Crusher(Transform t, Vector3 position)
	{
		Crusher crusher = Build.Make<Crusher>("Crusher", t);
		crusher.transform.localPosition = position;
		PlayerZone(crusher.gameObject, new Vector3(2f, 2f, 4f));
		GameObject head = Build.Obj("CrusherHead", crusher.transform, new Vector3(0f, 4f, 0f));
		head.transform.localScale = new Vector3(2f, 1f, 2f);
		Build.Quad(head);
		crusher.targetAnimation = LoopAnim(head, "Crush", 2f);
		crusher.crunchClip = Build.Sound("Crunch");
		crusher.particles = Emitter("CrushDust", crusher.transform);
	}

	// A tube set in the walk: a second of rest, a second of fire that hurts.
	static void Flames(Transform t, Vector3 position)
	{
		FlameTube tube = TrapPlatform<FlameTube>("FlameTube", t, position + new Vector3(0f, -0.25f, 0f), new Vector3(1f, 0.5f, 2f), false);
		tube.particles = Emitter("Fire", t);
		tube.particles.transform.localPosition = position;
		tube.dz = Build.Obj("FlameZone", t, position);
		PlayerZone(tube.dz, new Vector3(1f, 2.5f, 4f));
		tube.dangerZones = new GameObject[] { tube.dz };
		tube.material = ElementMaterial.Steel;
	}

	// A blade turning round a pivot above the walk, in the level's plane: touching it kills.
	static void Axe(Transform t, Vector3 position)
	{
		// Low enough to stay in view at the top of its turn.
		Transform pivot = Build.Obj("AxePivot", t, position + new Vector3(0f, 3f, 0f)).transform;
		GiantAxe axe = Build.Make<GiantAxe>("GiantAxe", t);
		axe.transform.localPosition = position + new Vector3(0f, 1f, 0f);
		Build.Quad(axe.gameObject);
		Build.Box(axe.gameObject, Vector3.one, false);
		Rigidbody body = axe.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezeAll;
		axe.material = ElementMaterial.Steel;
		RotateAround rotate = axe.gameObject.AddComponent<RotateAround>();
		rotate.point = pivot;
		rotate.axis = Vector3.forward;
		rotate.speed = 120f;
	}

	// Balls dropped two at a time onto the walk, where they break; one falling on the player hurts.
	static void Balls(Transform t, Vector3 position, GameObject floor)
	{
		FallingBallSpawner spawner = Build.Make<FallingBallSpawner>("BallSpawner", t);
		spawner.transform.localPosition = position;
		spawner.ballOrigin = spawner.transform;
		spawner.spawnCount = 2;
		spawner.spawnFrequency = 1f;
		spawner.spawnPause = 3f;

		// The ball, a prefab.
		spawner.ballTemplate = Engine.BuildAsset(() =>
		{
			GameObject go = Build.Obj("FallingBall", null);
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
			AudioSource roll = Build.Source(go);
			roll.clip = Build.Sound("BallRoll");
			roll.loop = true;
			FallingBall ball = go.AddComponent<FallingBall>();
			GameObject whole = Build.Obj("Whole", go.transform);
			ball.targetRenderer = Build.Quad(whole);
			ball.complete = new GameObject[] { whole };
			ball.parts = new GameObject[] { Shards(go.transform) };
			ball.endState = new GameObject[0];
			ball.states = new DestructibleParts.State[] { new DestructibleParts.State(), new DestructibleParts.State() };
			ball.states[0].particles = new ParticleEmitter[0];
			ball.states[1].particles = new ParticleEmitter[0];
			ball.debrisFadeTime = 1f;
			ball.material = ElementMaterial.Stone;
			ball.enabledWeapons = EnabledWeapons(Weapons.AXE, Weapons.HAMMER, Weapons.CONTACT_BOMB);
			ball.explodeOnHit = true;
			ball.explodeOnTouchGameObjects = new GameObject[] { floor };
			ball.fallSound = Build.Sound("BallFall");
			// A prefab, as in the engine, that no level unload takes.
			ball.fallParticles = (GameObject)Resources.Load("BallDust");
			ball.rollParticles = Emitter("BallRollDust", go.transform);
			return go;
		});
	}

	// Two pieces a breakable shows when it breaks.
	static GameObject Shards(Transform parent)
	{
		GameObject shards = Build.Obj("Shards", parent);
		for (int i = 0; i < 2; i++)
		{
			GameObject piece = Build.Obj("Shard" + i, shards.transform, new Vector3(-0.2f + 0.4f * i, 0f, 0f));
			piece.transform.localScale = Vector3.one * 0.4f;
			Build.Quad(piece);
		}
		return shards;
	}

	// The end of the upper walk: stepping on the platform over the pit takes it down in two stages,
	// pushing the platforms under it down, each stage waiting for its fight; then the lower walk opens.
	static void StagedElevator(Transform t)
	{
		BigAssElevator elevator = Build.Make<BigAssElevator>("StagedElevator", t);
		elevator.transform.localPosition = new Vector3(98.5f, UpperWalk + 0.1f, 0f);
		// In the middle of the platform: the player is all on it when the wall behind him shuts.
		PlayerZone(elevator.gameObject, new Vector3(1f, 2f, 4f));
		elevator.platform = TrapPlatform<Platform>("StagedPlatform", t, new Vector3(98.5f, UpperWalk - 0.25f, 0f), new Vector3(3f, 0.5f, 2f), true);
		elevator.stages = new BigAssElevator.Stage[2];
		// The platforms under it; each stage stops 2.1 above the next one, then pushes it down 2.1.
		float[] under = { UpperWalk - 3.35f, LowerWalk - 0.25f };
		for (int i = 0; i < elevator.stages.Length; i++)
		{
			BigAssElevator.Stage stage = new BigAssElevator.Stage();
			GameObject step = Build.Obj("StagedUnder" + i, t, new Vector3(98.5f, under[i], 0f));
			step.transform.localScale = new Vector3(3f, 0.5f, 2f);
			Build.Quad(step);
			Build.Box(step, Vector3.one, false);
			stage.underneathPlatform = step.transform;
			stage.fightZone = Build.Make<FightZone>("StageFight" + i, t);
			stage.fightZone.transform.localPosition = new Vector3(98.5f, under[i], 0f);
			stage.fightZone.waves = new FightZone.Wave[0];
			stage.fightZone.collisionZone = Build.Obj("Walls", stage.fightZone.transform);
			stage.fightZone.beginningFX = Build.Obj("BeginFX", stage.fightZone.transform);
			stage.fightZone.endFX = Build.Obj("EndFX", stage.fightZone.transform);
			stage.fightZone.showFX = false;
			stage.fightZone.useCustomBoundaries = false;
			elevator.stages[i] = stage;
		}
		elevator.beginWall = Block("StagedBeginWall", t, 96.5f, UpperWalk, 0.5f, 3f);
		elevator.endWall = Block("StagedEndWall", t, 96.5f, LowerWalk, 0.5f, UpperWalk - 1f - LowerWalk);
	}

	// The lower walk, from the staged elevator going left: a breakable wall, a breakable jar, a gate
	// raised by three hits, a gate held open for a moment by a hit, two doors opened in turn by their
	// switches and watched by a light beam, a floor switch showing a ledge, a hidden corner.
	static partial void AddSwitches(LevelNames level, EditableLevel root)
	{
		if (level >= LevelNames.WLD9_0_GAME_OVER)
		{
			return;
		}
		Transform t = Build.Obj("Switches", root.transform).transform;
		// The walk from the staged elevator (x 97) to its left end (47), in two pieces around the
		// floor switch.
		Block("LowerWalkA", t, 47f, LowerWalk - 1f, 6f, 1f);
		Block("LowerWalkB", t, 55f, LowerWalk - 1f, 42f, 1f);

		BreakableWall(t, 92f);
		Jar("Jar", t, 87f);
		Jar("Jar2", t, 85f);

		GameObject raised = WalkGate("ProgressiveGate", t, 80.5f);
		ProgressiveSwitch crank = HitSwitch<ProgressiveSwitch>("Crank", t, 82.5f);
		crank.targetAnimation = Build.Anim(raised, SlideClip("ProgressiveGateOpen", 0f, -3f, 1f));
		crank.targetAnimation.clip = crank.targetAnimation["ProgressiveGateOpen"].clip;
		crank.emitters = new ParticleEmitter[0];
		crank.physicEmitters = new PhysicParticles[0];
		crank.sound = Build.Sound("Crank");
		crank.activeParticles = Emitter("CrankSparks", crank.transform);
		crank.activeParticles.emit = true;
		Build.Source(crank.gameObject);

		GameObject timed = WalkGate("TimedGate", t, 74f);
		GateSwitch gateSwitch = HitSwitch<GateSwitch>("GateSwitch", t, 76.5f);
		gateSwitch.openAnimation = SlideClip("TimedGateOpen", 0f, -3f, 0.5f);
		gateSwitch.closeAnimation = SlideClip("TimedGateClose", -3f, 0f, 2.5f);
		gateSwitch.targetAnimation = Build.Anim(timed, gateSwitch.openAnimation, gateSwitch.closeAnimation);
		gateSwitch.emitters = new ParticleEmitter[0];
		gateSwitch.physicEmitters = new PhysicParticles[0];
		gateSwitch.closeEmitters = new ParticleEmitter[] { Emitter("GateDust", timed.transform) };
		gateSwitch.activeParticles = Emitter("GateSparks", gateSwitch.transform);
		gateSwitch.activeParticles.emit = true;
		gateSwitch.openingSound = Build.Sound("GateOpening");
		gateSwitch.closingSound = Build.Sound("GateClosing");

		Doors(t);

		// A switch in the floor: stepping on it shows a ledge.
		GameObject ledge = Block("PoppedLedge", t, 52f, LowerWalk + 2f, 2f, 0.5f);
		Switch button = WalkSwitch(Build.Make<Switch>("FloorSwitch", t));
		button.transform.localPosition = new Vector3(54f, LowerWalk - 0.5f, 0f);
		button.transform.localScale = new Vector3(2f, 1f, 2f);
		Build.Quad(button.gameObject);
		Build.Box(button.gameObject, Vector3.one, false);
		button.activateOnPlayerTouch = true;
		button.objectsToPop = new GameObject[] { ledge };

		// A corner whose front fades away while the player is in it.
		HiddenZone hidden = Build.Make<HiddenZone>("HiddenZone", t);
		hidden.transform.localPosition = new Vector3(49f, LowerWalk, 0f);
		GameObject zone = Build.Obj("HiddenZoneTrigger", hidden.transform);
		BoxCollider box = Build.Box(zone, new Vector3(4f, 3f, 4f), true);
		box.center = new Vector3(0f, 1.5f, 0f);
		hidden.triggers = new Collider[] { box };
		GameObject cover = Build.Obj("SecretCover", hidden.transform, new Vector3(0f, 1.5f, -1f));
		cover.transform.localScale = new Vector3(4f, 3f, 1f);
		hidden.renderers = new Renderer[] { Build.Quad(cover) };
		Build.Quad(Build.Obj("SecretCorner", hidden.transform, new Vector3(0f, 1.5f, 1f))).transform.localScale = new Vector3(4f, 3f, 1f);
	}

	// A clip sliding its object along z from one value to another (doors and gates leave the walk
	// towards the camera), holding the last pose.
	static AnimationClip SlideClip(string name, float from, float to, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.wrapMode = WrapMode.ClampForever;
		float slope = (to - from) / length;
		clip.SetCurve("", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0f, from, slope, slope), new Keyframe(length, to, slope, slope)));
		return clip;
	}

	// A door or gate closing the lower walk, as high as it is.
	static GameObject WalkGate(string name, Transform t, float x)
	{
		float height = UpperWalk - 1f - LowerWalk;
		GameObject go = Build.Obj(name, t, new Vector3(x, LowerWalk + height / 2f, 0f));
		go.transform.localScale = new Vector3(0.5f, height, 4f);
		Build.Quad(go);
		Build.Box(go, Vector3.one, false);
		return go;
	}

	// A post on the walk that the player hits with a weapon.
	static T HitSwitch<T>(string name, Transform t, float x) where T : Element
	{
		T s = Build.Make<T>(name, t);
		s.transform.localPosition = new Vector3(x, LowerWalk + 0.6f, 0f);
		s.transform.localScale = new Vector3(0.5f, 1.2f, 2f);
		Build.Quad(s.gameObject);
		Build.Box(s.gameObject, Vector3.one, false);
		s.material = ElementMaterial.Wood;
		s.enabledWeapons = EnabledWeapons(Weapons.AXE);
		return s;
	}

	// What every switch here has: push and release animations and a push sound.
	static Switch WalkSwitch(Switch s)
	{
		s.listeners = new Element[0];
		s.objectsToPop = new GameObject[0];
		s.pushAnimation = Build.Clip(s.name + "Push", 0.3f);
		s.popAnimation = Build.Clip(s.name + "Pop", 0.3f);
		Build.Anim(s.gameObject, s.pushAnimation, s.popAnimation);
		Build.Source(s.gameObject);
		s.pushClip = Build.Sound("SwitchPush");
		s.material = ElementMaterial.Wood;
		return s;
	}

	// Two doors opened in turn: the first by walking into its switch, the second by hitting its
	// switch. Between them a light beam: seen by it, the player gets every door shut again.
	static void Doors(Transform t)
	{
		GateSwitchManager manager = Build.Make<GateSwitchManager>("GateSwitchManager", t);
		manager.transform.localPosition = new Vector3(63.5f, LowerWalk, 0f);
		manager.alarmSound = Build.Sound("Alarm");
		manager.doorCameraTarget = Build.Obj("DoorCamera", manager.transform, new Vector3(0f, 3f, -12f)).transform;
		manager.doors = new Door[] { WalkDoor("Door1", t, 68f), WalkDoor("Door2", t, 58f) };

		Switch touch = WalkSwitch(Build.Make<Switch>("TouchSwitch", t));
		touch.transform.localPosition = new Vector3(70.5f, LowerWalk, 0f);
		PlayerZone(touch.gameObject, new Vector3(1f, 2f, 4f));
		Build.Quad(Build.Obj("Look", touch.transform, new Vector3(0f, 1f, 0f)));
		touch.activateOnPlayerTouch = true;
		Switch hit = WalkSwitch(HitSwitch<Switch>("HitSwitch", t, 59.5f));
		manager.switches = new Switch[] { touch, hit };
		touch.listeners = new Element[] { manager };
		hit.listeners = new Element[] { manager };

		LightBeam beam = Build.Make<LightBeam>("LightBeam", t);
		beam.transform.localPosition = new Vector3(63.5f, LowerWalk, 0f);
		PlayerZone(beam.gameObject, new Vector3(5f, UpperWalk - 1f - LowerWalk, 4f));
		GameObject light = Build.Obj("Beam", beam.transform, new Vector3(0f, (UpperWalk - 1f - LowerWalk) / 2f, 0f));
		light.transform.localScale = new Vector3(5f, UpperWalk - 1f - LowerWalk, 1f);
		beam.alphaRenderer = Build.Quad(light);
		beam.alphaCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		beam.detectableRange = new Vector2(0.5f, 0.8f);
		beam.initialProgress = 0.3f;
		manager.lightBeams = new LightBeam[] { beam };
	}

	static Door WalkDoor(string name, Transform t, float x)
	{
		Door door = WalkGate(name, t, x).AddComponent<Door>();
		door.openAnimation = SlideClip(name + "Open", 0f, -3f, 1f);
		door.closeAnimation = SlideClip(name + "Close", -3f, 0f, 1f);
		Build.Anim(door.gameObject, door.openAnimation, door.closeAnimation);
		Build.Source(door.gameObject);
		door.openClip = Build.Sound("DoorOpen");
		door.closeClip = Build.Sound("DoorClose");
		door.material = ElementMaterial.Wood;
		return door;
	}

	// A wall across the walk broken in two hits of anything; its top stays and passes its hits on.
	static void BreakableWall(Transform t, float x)
	{
		Destructible wall = Build.Make<Destructible>("BreakableWall", t);
		wall.transform.localPosition = new Vector3(x, LowerWalk, 0f);
		Build.Box(wall.gameObject, new Vector3(1f, 2.8f, 2f), false).center = new Vector3(0f, 1.4f, 0f);
		GameObject look = Build.Obj("WallLook", wall.transform, new Vector3(0f, 1.4f, 0f));
		look.transform.localScale = new Vector3(1f, 2.8f, 1f);
		MeshRenderer wallRenderer = Build.Quad(look);
		Animation anim = Build.Anim(wall.gameObject);
		ParticleEmitter dust = Emitter("WallDust", wall.transform);
		GameObject debris = Shards(wall.transform);
		debris.transform.localPosition = new Vector3(0f, 1.4f, 0f);
		SetLayer(debris.transform, Layer("FallingEnnemy"));
		wall.explosionCenter = Build.Obj("ExplosionCenter", wall.transform, new Vector3(0.5f, 1.4f, 0f)).transform;
		wall.states = new Destructible.DestructibleState[]
		{
			WallState(anim, wallRenderer, dust, "WallCrack", null), WallState(anim, wallRenderer, dust, "WallBreak", debris)
		};
		wall.material = ElementMaterial.Stone;

		float topHeight = UpperWalk - 1f - LowerWalk - 2.8f;
		PlatformDamageProxy top = TrapPlatform<PlatformDamageProxy>("WallTop", t, new Vector3(x, LowerWalk + 2.8f + topHeight / 2f, 0f), new Vector3(1f, topHeight, 2f), false);
		top.target = wall;
		top.material = ElementMaterial.Stone;
	}

	static Destructible.DestructibleState WallState(Animation anim, MeshRenderer look, ParticleEmitter dust, string name, GameObject blow)
	{
		Destructible.DestructibleState state = new Destructible.DestructibleState();
		state.animations = new Animation[] { anim };
		state.animationClips = new AnimationClip[] { Build.Clip(name, 0.5f) };
		state.idleAnimationClips = new AnimationClip[] { Build.Clip(name + "Idle", 1f) };
		state.meshFilters = new MeshFilter[0];
		state.meshes = new Mesh[] { null };
		state.renderers = new MeshRenderer[] { look };
		state.skinnedRenderers = new SkinnedMeshRenderer[] { null };
		state.materielIndexes = new int[] { 0 };
		state.textures = new Texture2D[] { Build.Tex(name) };
		state.emitters = new ParticleEmitter[] { dust };
		state.gosToBlow = blow == null ? new GameObject[0] : new GameObject[] { blow };
		return state;
	}

	// A jar on the walk: cracked by a first hit, broken into pieces by a second (at once by a bomb).
	static void Jar(string name, Transform t, float x)
	{
		DestructibleParts jar = Build.Make<DestructibleParts>(name, t);
		jar.transform.localPosition = new Vector3(x, LowerWalk + 0.5f, 0f);
		Build.Box(jar.gameObject, Vector3.one, false);
		GameObject whole = Build.Obj("Whole", jar.transform);
		jar.targetRenderer = Build.Quad(whole);
		jar.complete = new GameObject[] { whole };
		jar.parts = new GameObject[] { Shards(jar.transform) };
		GameObject remains = Build.Obj(name + "Remains", t, new Vector3(x, LowerWalk + 0.1f, 0f));
		remains.transform.localScale = new Vector3(1f, 0.2f, 1f);
		Build.Quad(remains);
		jar.endState = new GameObject[] { remains };
		jar.states = new DestructibleParts.State[3];
		for (int i = 0; i < jar.states.Length; i++)
		{
			jar.states[i] = new DestructibleParts.State();
			jar.states[i].particles = new ParticleEmitter[0];
		}
		jar.states[1].texture = Build.Tex("JarCracked");
		jar.states[1].sound = Build.Sound("JarCrack");
		jar.states[1].particles = new ParticleEmitter[] { Emitter("JarDust", jar.transform) };
		jar.states[2].sound = Build.Sound("JarBreak");
		jar.debrisFadeTime = 2f;
		jar.material = ElementMaterial.Stone;
		jar.enabledWeapons = EnabledWeapons(Weapons.AXE, Weapons.SHURIKEN, Weapons.HAMMER, Weapons.CONTACT_BOMB);
	}
}
