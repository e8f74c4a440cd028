// The start: the combat pieces of the level scenes, on top of what Scenes.Level.cs builds. In every
// playable level a wooden beam hangs over the floor right of the spawn for the grappling axe. In
// WLD1_LVL2 the player starts on a ledge above the floor: bombs to pick up and the hammer sign by
// the spawn, to the left an arena whose wall closes behind the player and whose waves come from
// hidden templates, to the right an elevator that takes the player down to the floor, where a fight
// waits before its wall opens.
using UnityEngine;

public static partial class Scenes
{
	// The level whose copy of the test level holds the ledge, the arena and the elevator.
	public const LevelNames CombatLevel = LevelNames.WLD1_LVL2;

	static partial void AddCombat(LevelNames level, EditableLevel root)
	{
		if (level >= LevelNames.WLD9_0_GAME_OVER)
		{
			return;
		}
		Transform t = root.transform;
		Beam("GrappleBeam", t, 4.5f, 6f, 2f, 0.5f);
		if (level != CombatLevel)
		{
			return;
		}

		// The ledge, over the left part of the floor: the player starts on it.
		Block("Ledge", t, -10f, 7f, 10f, 0.5f);
		root.spawnPoint.localPosition = new Vector3(-0.8f, 8.5f, 0f);
		Collectible bombs = Pickup("Bombs", t, new Vector3(-1.8f, 8.3f, 0f), Collectible.CollectibleType.SecondaryWeapon);
		bombs.ammunitionType = Weapons.CONTACT_BOMB;
		bombs.count = 2;
		HammerSign(t, new Vector3(-1f, 10.3f, 1f));

		// The arena: left of the ledge, between the level's left wall and its own wall.
		FightZone arena = Arena("Arena", t, new Bounds(new Vector3(-4.25f, 9f, 0f), new Vector3(1.5f, 2f, 4f)), new Vector2(-6.25f, 9.5f));
		Block("ArenaWall", arena.collisionZone.transform, -2.5f, 7.5f, 0.5f, 4f);
		Rect arenaRect = new Rect(-10f, 7f, 7.5f, 5f);
		arena.waves = new FightZone.Wave[]
		{
			Wave(Group(arena, new Vector3(-5f, 7.6f, 0f), arenaRect, 2)),
			Wave(Group(arena, new Vector3(-5.5f, 7.6f, 0f), arenaRect, 1))
		};

		Elevator(t);
	}

	// A wooden beam the grappling axe sticks into (a static platform).
	static Platform Beam(string name, Transform parent, float x, float y, float width, float height)
	{
		GameObject go = Block(name, parent, x, y, width, height);
		Build.Kinematic(go);
		Platform beam = go.AddComponent<Platform>();
		beam.material = ElementMaterial.Wood;
		beam.dangerZones = new GameObject[0];
		return beam;
	}

	// The sign that shows, in turn, a jump and then down with attack in the air.
	static TutoHammer HammerSign(Transform parent, Vector3 position)
	{
		GameObject go = Build.Obj("HammerSign", parent, position);
		go.transform.localScale = new Vector3(2f, 1.2f, 1f);
		TutoHammer sign = go.AddComponent<TutoHammer>();
		sign.targetRenderer = Build.Quad(go);
		sign.textures = new Texture2D[] { Build.Tex("TutoHammerJump"), Build.Tex("TutoHammerSlam") };
		sign.waitTimes = new float[] { 1.5f, 1.5f };
		GameObject jumpKey = Build.Obj("JumpKey", go.transform, new Vector3(0f, -0.7f, -0.1f));
		jumpKey.transform.localScale = new Vector3(0.2f, 0.3f, 1f);
		Build.Quad(jumpKey);
		GameObject slamKeys = Build.Obj("DownAttackKeys", go.transform, new Vector3(0f, -0.7f, -0.1f));
		slamKeys.transform.localScale = new Vector3(0.4f, 0.3f, 1f);
		Build.Quad(slamKeys);
		sign.controls = new GameObject[] { jumpKey, slamKeys };
		return sign;
	}

	// A fight zone (its pieces placed in level coordinates) that the player begins by entering the
	// trigger box, or with no box one that only its owner begins. The camera is held on the given
	// centre: the zone's bounds are one view wide and high around it.
	static FightZone Arena(string name, Transform parent, Bounds trigger, Vector2 view)
	{
		GameObject go = Build.Obj(name, parent);
		go.layer = Layer("PlayerTrigger");
		if (trigger.size != Vector3.zero)
		{
			Build.Box(go, trigger.size, true).center = trigger.center;
		}
		FightZone zone = go.AddComponent<FightZone>();
		zone.collisionZone = Build.Obj("CollisionZone", go.transform);
		zone.beginningFX = Build.Obj("BeginningFX", go.transform);
		zone.endFX = Build.Obj("EndFX", go.transform);
		zone.cameraBoundaries = CameraZone(view.x - 10.5f, view.y - 6f, 21f, 12f);
		return zone;
	}

	static FightZone.Wave Wave(params FightZone.WaveEnemies[] groups)
	{
		FightZone.Wave wave = new FightZone.Wave();
		wave.type = FightZone.WaveType.ONCE;
		wave.enemies = groups;
		return wave;
	}

	// Enemies of one kind that come one after the other: a hidden template where they appear.
	static FightZone.WaveEnemies Group(FightZone zone, Vector3 position, Rect allowed, int count)
	{
		FightZone.WaveEnemies group = new FightZone.WaveEnemies();
		Picanno template = BuildPicanno(zone.transform, position, allowed);
		template.gameObject.SetActiveRecursively(false);
		group.template = template;
		group.count = count;
		return group;
	}

	// The elevator: its platform, level with the ledge, goes down to the floor (one stage) and stops
	// for the stage's fight; after it the wall on its right opens.
	static BigAssElevator Elevator(Transform parent)
	{
		GameObject go = Build.Obj("BigAssElevator", parent);
		go.layer = Layer("PlayerTrigger");
		Build.Box(go, new Vector3(1.5f, 2f, 4f), true).center = new Vector3(1.75f, 8.6f, 0f);
		BigAssElevator elevator = go.AddComponent<BigAssElevator>();

		GameObject deck = Build.Obj("Platform", go.transform, new Vector3(1.5f, 7.25f, 0f));
		deck.transform.localScale = new Vector3(3f, 0.5f, 2f);
		Build.Quad(deck);
		Build.Box(deck, Vector3.one, false);
		Build.Kinematic(deck);
		elevator.platform = deck.AddComponent<Platform>();
		elevator.platform.isKinematic = true;
		elevator.platform.material = ElementMaterial.Wood;
		elevator.platform.dangerZones = new GameObject[0];

		elevator.beginWall = Block("BeginWall", go.transform, -0.5f, 0f, 0.5f, 11f);
		elevator.endWall = Block("EndWall", go.transform, 3f, 0f, 0.5f, 11f);
		elevator.stages = new BigAssElevator.Stage[] { Stage(go.transform, 1, -0.25f) };
		return elevator;
	}

	// A stage: the mark the platform comes down to, and the fight it waits for there.
	static BigAssElevator.Stage Stage(Transform elevator, int number, float height)
	{
		BigAssElevator.Stage stage = new BigAssElevator.Stage();
		stage.underneathPlatform = Build.Obj("Underneath" + number, elevator, new Vector3(1.5f, height, 0f)).transform;
		stage.fightZone = Arena("Stage" + number + "Fight", elevator, new Bounds(), new Vector2(1.5f, height + 2f));
		Rect shaft = new Rect(0f, height - 0.5f, 3f, 4f);
		stage.fightZone.waves = new FightZone.Wave[] { Wave(Group(stage.fightZone, new Vector3(2.3f, height + 0.3f, 0f), shaft, 1)) };
		return stage;
	}
}
