// The start: the enemy kinds, built as a level holds them. Every playable level holds the test
// level's Picanno; four of them hold, on a stretch of floor past the test level's NPC, each kind
// of their own. Each is wired as its script expects: body, animation clips for its statuses, sound
// bank, danger zones, drops, projectiles.
using System;
using UnityEngine;

public static partial class Scenes
{
	// The sounds the enemy scripts play from their bank.
	static readonly string[] EnemySounds = { "laugh", "suffer", "die", "surprise", "attack", "attack_hammer", "vomit", "atk_short", "atk_middle", "atk_long" };

	// Enemies that fly: no gravity.
	static readonly Type[] FlyingEnemies = { typeof(Bat), typeof(Mosquito), typeof(Octopus), typeof(HorizontalOctopus), typeof(Noiraude), typeof(NoiraudeCarapace), typeof(NoiraudeMine), typeof(NoiraudeSpitter), typeof(PicAttrap) };

	// Enemies that hurt by touch (OnControllerHit) rather than by a body danger zone.
	static readonly Type[] TouchEnemies = { typeof(Bat), typeof(Octopus), typeof(HorizontalOctopus), typeof(Seaweed), typeof(NoiraudeMine) };

	// The enemy kinds each playable level holds past its NPC, left to right (the others hold none).
	// A kind twice in a row: the second one is set otherwise (a spider that runs at the player).
	static Type[] EnemyKinds(LevelNames level)
	{
		switch (level)
		{
		case LevelNames.WLD1_LVL4:
			return new Type[] { typeof(Ashigaru), typeof(Samourai), typeof(KokeshiShuriken), typeof(Spider), typeof(Spider), typeof(PoisonSpider) };
		case LevelNames.WLD1_LVL5:
			return new Type[] { typeof(BlobBomb), typeof(BlobBouclier), typeof(NoiraudeCarapace), typeof(BlobCostaud), typeof(Chenille), typeof(Reactor) };
		case LevelNames.WLD1_LVL6:
			return new Type[] { typeof(Noiraude), typeof(NoiraudeSpitter), typeof(NoiraudeLauncher), typeof(NoiraudeMine), typeof(NoireaudeSamourai), typeof(PicPic) };
		case LevelNames.WLD1_LVL7:
			return new Type[] { typeof(Mosquito), typeof(Bat), typeof(PicAttrap), typeof(Octopus), typeof(HorizontalOctopus), typeof(Seaweed) };
		}
		return new Type[0];
	}

	// Where the stretch of enemies starts, and the floor each one has (one does not see the player
	// who stands by the next).
	public const float EnemyStretch = 58f;
	public const float EnemySpacing = 20f;

	// The SeY a level's enemies drop: the test level's Picanno's and one for each of its own kinds
	// that dies (seaweed cannot, the launcher is no enemy).
	public static int EnemyDrops(LevelNames level)
	{
		int drops = TestLevelEnemies;
		foreach (Type kind in EnemyKinds(level))
		{
			if (kind.IsSubclassOf(typeof(Enemy)) && kind != typeof(Seaweed))
			{
				drops++;
			}
		}
		return drops;
	}

	// The kills a level holds: the enemies that drop a SeY, the prologue's guard that the cage falls
	// on, the combat level's waves (two and one in the arena, one at the elevator's stage).
	public static int EnemyCount(LevelNames level)
	{
		int count = EnemyDrops(level);
		if (level == LevelNames.WLD0_STY1)
		{
			count++;
		}
		else if (level == CombatLevel)
		{
			count += 4;
		}
		return count;
	}

	// The level's kinds past its NPC, one every EnemySpacing units from EnemyStretch: its floor,
	// right wall, level end and last camera zone go that much further right. Walkers stand on the
	// floor, flyers hover over it.
	static void AddEnemies(LevelNames level, EditableLevel root)
	{
		Type[] kinds = EnemyKinds(level);
		if (kinds.Length == 0)
		{
			return;
		}
		Transform t = root.transform;
		float length = EnemySpacing * kinds.Length;
		Block("EnemyFloor", t, EnemyStretch, -1f, length, 1f);
		foreach (string name in new string[] { "RightWall", "LevelEnd", "EndPosition", "GoingAwayPosition" })
		{
			t.Find(name).localPosition += new Vector3(length, 0f, 0f);
		}
		root.cameraBoundaries[root.cameraBoundaries.Length - 1].bounds.width += length;
		for (int i = 0; i < kinds.Length; i++)
		{
			Vector3 at = new Vector3(EnemyStretch + EnemySpacing * i, 0.5f, 0f);
			if (kinds[i] == typeof(NoiraudeLauncher))
			{
				PlaceNoiraudeLauncher(t, at);
				continue;
			}
			bool second = i > 0 && kinds[i - 1] == kinds[i];
			PlaceEnemy(t, kinds[i], at + Vector3.up * EnemyHover(kinds[i]), delegate(Enemy e)
			{
				if (e is Spider && second)
				{
					((Spider)e).kamikaze = true;
					((Spider)e).followOnSpot = true;
				}
				else if (e is PicAttrap)
				{
					// It flies high over the player, its zone down to the floor; its SeY waits on the
					// floor under its place, where a player reaches it.
					e.allowedRect = new Rect(at.x - 7f, -1f, 14f, 12f);
					e.drops[0].dropInPlace = false;
					e.drops[0].drop.transform.position = at;
				}
				else if (e is Mosquito)
				{
					((Mosquito)e).secondShotDelay = 0.2f;
				}
			});
		}
	}

	// How far over a walker's place a flyer hovers: those that come down on the player or shoot
	// high enough for him to walk under, the noiraudes in his way.
	static float EnemyHover(Type kind)
	{
		if (kind == typeof(PicAttrap))
		{
			return 7.5f;
		}
		if (kind == typeof(Bat) || kind == typeof(Mosquito))
		{
			return 2.5f;
		}
		if (kind == typeof(Noiraude) || kind == typeof(NoiraudeCarapace) || kind == typeof(NoiraudeMine) || kind == typeof(NoiraudeSpitter))
		{
			return 0.5f;
		}
		return 0f;
	}

	// An enemy of the given kind with its body's centre (a unit cube) at a world position, under the
	// level's root. It patrols a zone 12 units wide and 10 high around its place (from 4 below), sees
	// 6 units (9 once it follows) and drops a SeY when it dies; inspector values are set before it
	// wakes (those its Awake reads).
	static Enemy PlaceEnemy(Transform parent, Type kind, Vector3 position, Action<Enemy> inspector)
	{

		// Built asleep, as a scene's objects are wired before they wake.
		GameObject go = Build.Obj(kind.Name, parent);
		go.active = false;
		go.transform.position = position;
		go.layer = Layer("Ennemy");
		Build.Box(go, Vector3.one, false);
		if (kind != typeof(Seaweed))
		{
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<CustomCharacterController>();
		}
		Build.Source(go);
		SoundBankPlayer sounds = go.AddComponent<SoundBankPlayer>();
		sounds.standaloneSoundBank = go.AddComponent<StandaloneSoundBank>();
		sounds.standaloneSoundBank.bank = SoundCollection(kind.Name, EnemySounds);

		Enemy enemy = (Enemy)go.AddComponent(kind);
		enemy.soundBank = sounds;
		enemy.material = ElementMaterial.Wood;
		// Every weapon of the player hurts it, but seaweed, which cannot die.
		enemy.enabledWeapons = new bool[Enum.GetValues(typeof(Weapons)).Length];
		foreach (Weapons w in new Weapons[] { Weapons.AXE, Weapons.SHURIKEN, Weapons.HAMMER, Weapons.CONTACT_BOMB, Weapons.GRAPPIN, Weapons.HAMMER_ZONE })
		{
			enemy.enabledWeapons[(int)w] = kind != typeof(Seaweed);
		}
		enemy.allowedRect = new Rect(position.x - 6f, position.y - 4f, 12f, 10f);
		enemy.enemyCheckMask = Mask("Ennemy");
		enemy.computeSight = true;
		enemy.sight = 6f;
		enemy.followSight = 9f;
		enemy.speed = 2f;
		enemy.movementDirection = new Vector2(1f, 0f);
		enemy.useGravity = Array.IndexOf(FlyingEnemies, kind) < 0;
		enemy.shields = new GameObject[0];
		enemy.shieldsDangerZones = new GameObject[0];

		// The model: it turns to face where the enemy goes, and its renderer has three materials.
		GameObject model = Build.Obj("Model", go.transform);
		Build.Quad(model);
		enemy.rotationParent = model.transform;
		enemy._animation = Build.Anim(model);
		enemy.statuses = EnemyStatuses(kind, enemy._animation);

		enemy.dangerZones = new GameObject[0];
		if (Array.IndexOf(TouchEnemies, kind) < 0)
		{
			AddDangerZone(enemy, "DangerZone", go.transform, Vector3.zero, new Vector3(1.6f, 0.8f, 1f));
		}
		GiveDrop(enemy, parent);

		SetUpKind(enemy, go.transform, model.transform);
		if (inspector != null)
		{
			inspector(enemy);
		}
		go.active = true;
		return enemy;
	}

	// A SeY the enemy leaves where it dies, asleep in the level until then.
	static void GiveDrop(Enemy enemy, Transform level)
	{
		Collectible drop = Pickup(enemy.name + "Drop", level, enemy.transform.position, Collectible.CollectibleType.Sey);
		enemy.drops = new Enemy.DropInfo[] { new Enemy.DropInfo() };
		enemy.drops[0].drop = drop.gameObject;
	}

	// One status for each value of the kind's STATUS, each with its own clip (1 s, shorter for the
	// spotted pause, the hit and dying).
	static Enemy.StatusConfig[] EnemyStatuses(Type kind, Animation anim)
	{
		Type states = null;
		for (Type t = kind; states == null && t != typeof(Enemy); t = t.BaseType)
		{
			states = t.GetNestedType("STATUS");
		}
		if (states == null)
		{
			return new Enemy.StatusConfig[0];
		}
		string[] names = Enum.GetNames(states);
		Enemy.StatusConfig[] statuses = new Enemy.StatusConfig[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			float length = 1f;
			if (names[i] == "PLAYER_SPOTTED")
			{
				length = 0.5f;
			}
			else if (names[i] == "WAS_HIT" || names[i] == "DYING")
			{
				length = 0.4f;
			}
			string clipName = names[i].ToLowerInvariant();
			// The poison spider reads its walk cycle under the name it was imported with.
			if (kind == typeof(PoisonSpider) && names[i] == "IDLE")
			{
				clipName = "Take 001";
			}
			AnimationClip clip = Build.Clip(clipName, length);
			anim.AddClip(clip, clip.name);
			statuses[i] = new Enemy.StatusConfig();
			statuses[i].name = names[i];
			statuses[i].animationClip = clip;
		}
		return statuses;
	}

	// A trigger that hurts the player, routed to the enemy (Enemy.Start adds the proxy).
	static GameObject AddDangerZone(Enemy enemy, string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject zone = Build.Obj(name, parent, position);
		zone.layer = Layer("Ennemy");
		Build.Box(zone, size, true);
		GameObject[] zones = new GameObject[enemy.dangerZones.Length + 1];
		enemy.dangerZones.CopyTo(zones, 0);
		zones[zones.Length - 1] = zone;
		enemy.dangerZones = zones;
		return zone;
	}

	// A piece blown off by a hammer (it needs a mesh to fly away).
	static GameObject Shield(Enemy enemy, Transform model, Vector3 position)
	{
		GameObject shield = Build.Obj("Shield", model, position);
		Build.Quad(shield);
		enemy.isShielded = true;
		enemy.shields = new GameObject[] { shield };
		return shield;
	}

	// A projectile the enemy clones, a prefab on the layer of thrown things (moving enemies and other
	// shots let it through); parts adds what one kind holds besides.
	static T EnemyProjectile<T>(string name, Weapons weapon, Action<T> parts = null) where T : Projectile
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Build.Obj(name, null);
			go.layer = Layer("shuriken");
			go.AddComponent<SphereCollider>().radius = 0.2f;
			go.AddComponent<Rigidbody>().useGravity = false;
			Build.Quad(go);
			T p = go.AddComponent<T>();
			p.weaponType = weapon;
			p.origin = WeaponHitOrigin.ENEMY;
			p.faders = new Fader[0];
			if (parts != null)
			{
				parts(p);
			}
			return p;
		});
	}

	// A direction an enemy throws or spits along (its right and forward axes are read).
	static Transform Direction(string name, Transform parent, Vector3 position, Quaternion rotation)
	{
		Transform t = Build.Obj(name, parent, position).transform;
		t.localRotation = rotation;
		return t;
	}

	// What each kind adds to the common body; what it clones is a prefab.
	static void SetUpKind(Enemy enemy, Transform root, Transform model)
	{
		if (enemy is Ashigaru)
		{
			Ashigaru a = (Ashigaru)enemy;
			a.deathParticles = Emitter("DeathParticles", root);
			a.weaponDZ = AddDangerZone(a, "Weapon", model, new Vector3(1f, 0.3f, 0f), new Vector3(1.2f, 0.6f, 1f));
		}
		else if (enemy is Samourai)
		{
			Samourai s = (Samourai)enemy;
			s.deathParticles = Emitter("DeathParticles", root);
			s.weaponDZ = AddDangerZone(s, "Weapon", model, new Vector3(1f, 0.3f, 0f), new Vector3(1.4f, 0.6f, 1f));
			s.trail = Build.Make<WeaponTrail>("Blade", model);
			s.trail.transform.localPosition = new Vector3(0.6f, 0.3f, 0f);
			s.trail.material = Build.Mat();
			s.trail.trailSize = 0.6f;
			s.trail.duration = 0.2f;
			s.attacks = new AnimationClip[] { Build.Clip("attack1", 0.6f), Build.Clip("attack2", 0.6f), Build.Clip("attack3", 0.8f) };
			foreach (AnimationClip c in s.attacks)
			{
				s._animation.AddClip(c, c.name);
			}
		}
		else if (enemy is KokeshiShuriken)
		{
			KokeshiShuriken k = (KokeshiShuriken)enemy;
			k.deathParticles = Emitter("DeathParticles", root);
			k.shuriken = EnemyProjectile<Projectile>("Shuriken", Weapons.SHURIKEN).gameObject;
		}
		else if (enemy is Bat)
		{
			((Bat)enemy).deathParticles = Emitter("DeathParticles", root);
			// Quick on the wing.
			enemy.speed = 6f;
			enemy.turnTime = 0.2f;
			enemy.velocitySmoothFactor = 6f;
		}
		else if (enemy is BlobBomb)
		{
			BlobBomb b = (BlobBomb)enemy;
			b.deathParticles = Emitter("DeathParticles", root);
			b.bomb = EnemyProjectile<ProjectileBomb>("Bomb", Weapons.CONTACT_BOMB, bomb =>
			{
				bomb.applyGravity = true;
				bomb.applyGravityDelay = 0.2f;
				bomb.bombMesh = Build.Obj("Mesh", bomb.transform);
				bomb.explosion = Emitter("Explosion", bomb.transform);
				bomb.explosion.gameObject.AddComponent<ParticleAnimator>();
				bomb.explosionSound = Build.Sound("BlobBombExplosion");
				Build.Source(bomb.gameObject);
			});
			b.throwDirection = Direction("ThrowDirection", model, new Vector3(0.5f, 0.5f, 0f), Quaternion.Euler(-45f, 90f, 0f));
		}
		else if (enemy is BlobBouclier)
		{
			BlobBouclier b = (BlobBouclier)enemy;
			b.deathParticles = Emitter("DeathParticles", root);
			Shield(b, model, new Vector3(0.4f, 0f, 0f));
			b.hairDZ = AddDangerZone(b, "Hair", model, new Vector3(0f, 0.6f, 0f), new Vector3(1f, 0.4f, 1f));
			b.atkDZ = AddDangerZone(b, "Attack", model, new Vector3(1f, 0f, 0f), new Vector3(1.2f, 0.8f, 1f));
		}
		else if (enemy is BlobCostaud)
		{
			BlobCostaud b = (BlobCostaud)enemy;
			b.deathParticles = Emitter("DeathParticles", root);
			Transform hammer = Build.Obj("Hammer", model, new Vector3(0.8f, 0.7f, 0f)).transform;
			b.hammerCollision = Build.Obj("HammerCollision", hammer);
			b.hammerCollision.layer = Layer("Ennemy");
			Build.Quad(b.hammerCollision);
			Build.Box(b.hammerCollision, new Vector3(0.6f, 0.6f, 1f), false);
			b.hammerDeathZone = AddDangerZone(b, "HammerDeathZone", hammer, Vector3.zero, new Vector3(1.4f, 1.4f, 1f));
			b.hammerTip = Build.Obj("HammerTip", hammer, new Vector3(0.5f, -0.3f, 0f)).transform;
			b.fallingHammerCollision = Build.Obj("FallingHammer", root, new Vector3(0.8f, 0.7f, 0f));
			b.fallingHammerCollision.layer = Layer("FallingEnnemy");
			b.fallingHammerCollision.AddComponent<Rigidbody>();
			Build.Box(b.fallingHammerCollision, new Vector3(0.6f, 0.6f, 1f), false);
			b.hitParticles = Engine.BuildAsset(() => Emitter("HammerHitParticles", null).gameObject);
			b.hitSound = Build.Sound("BlobCostaudHammer");
		}
		else if (enemy is Chenille)
		{
			Chenille c = (Chenille)enemy;
			c.deathParticles = Emitter("DeathParticles", root);
			c.head = Build.Obj("Head", model, new Vector3(0.6f, 0.1f, 0f));
			Build.Quad(c.head);
		}
		else if (enemy is HorizontalOctopus)
		{
			((HorizontalOctopus)enemy).deathParticles = Emitter("DeathParticles", root);
		}
		else if (enemy is Octopus)
		{
			((Octopus)enemy).deathParticles = Emitter("DeathParticles", root);
		}
		else if (enemy is Mosquito)
		{
			Mosquito m = (Mosquito)enemy;
			m.deathParticles = Emitter("DeathParticles", root);
			m.deathSound = Build.Sound("MosquitoDeath");
			m.projectile = EnemyProjectile<Projectile>("MosquitoSpit", Weapons.HACK_NMY).gameObject;
			m.spitDirections = new Transform[]
			{
				Direction("SpitLeft", model, Vector3.zero, Quaternion.Euler(0f, 0f, -120f)),
				Direction("SpitRight", model, Vector3.zero, Quaternion.Euler(0f, 0f, -60f))
			};
			m.fireEmitters = new ParticleEmitter[] { Emitter("Fire", model) };
		}
		else if (enemy is NoiraudeCarapace)
		{
			NoiraudeCarapace n = (NoiraudeCarapace)enemy;
			n.deathParticles = Emitter("DeathParticles", root);
			Shield(n, model, new Vector3(0f, 0.3f, 0f));
			GameObject shell = AddDangerZone(n, "Shell", n.shields[0].transform, Vector3.zero, new Vector3(1.2f, 0.5f, 1f));
			n.shieldsDangerZones = new GameObject[] { shell };
		}
		else if (enemy is NoiraudeMine)
		{
			NoiraudeMine n = (NoiraudeMine)enemy;
			n.deathParticles = new ParticleEmitter[] { Emitter("Explosion", root), Emitter("Smoke", root) };
			n.statuses[(int)NoiraudeMine.STATUS.DYING].animationClip = Build.Clip("fuse", 1.1f);
			n._animation.AddClip(n.statuses[(int)NoiraudeMine.STATUS.DYING].animationClip, "fuse");
		}
		else if (enemy is NoiraudeSpitter)
		{
			NoiraudeSpitter n = (NoiraudeSpitter)enemy;
			n.deathParticles = Emitter("DeathParticles", root);
			n.rotateOnTurnAround = false;
			n.spitTemplate = EnemyProjectile<Projectile>("SpitterSpit", Weapons.HACK_NMY).gameObject;
			n.spitDirections = new Transform[]
			{
				Direction("SpitUp", model, Vector3.zero, Quaternion.Euler(0f, 0f, 90f)),
				Direction("SpitDown", model, Vector3.zero, Quaternion.Euler(0f, 0f, -90f))
			};
		}
		else if (enemy is Noiraude)
		{
			Noiraude n = (Noiraude)enemy;
			n.deathParticles = Emitter("DeathParticles", root);
			n.lethalParticles = Emitter("LethalParticles", model);
			n.lethalRenderer = Build.Make<SkinnedMeshRenderer>("Skin", model);
			n.lethalRenderer.sharedMaterial = Build.Mat();
			n.normalColor = Color.black;
			n.lethalColor = Color.red;
		}
		else if (enemy is NoireaudeSamourai)
		{
			NoireaudeSamourai n = (NoireaudeSamourai)enemy;
			n.deathParticles = Emitter("DeathParticles", root);
			Shield(n, model, new Vector3(0f, 0.5f, 0f)).transform.localScale = new Vector3(1.4f, 0.2f, 1f);
			n.isShielded = false;
			n.rotateAround = Build.Make<RotateAround>("Blade", model);
			Build.Quad(n.rotateAround.gameObject);
			n.rotateAround.transform.localPosition = new Vector3(0.8f, 0f, 0f);
			n.rotateAround.point = model;
			n.rotateAround.axis = Vector3.back;
			n.rotateAround.speed = 180f;
		}
		else if (enemy is PicAttrap)
		{
			PicAttrap p = (PicAttrap)enemy;
			p.deathParticles = Emitter("DeathParticles", root);
			p.deathSound = Build.Sound("PicAttrapDeath");
			p.clampDZ = AddDangerZone(p, "Clamp", model, new Vector3(0f, -0.7f, 0f), new Vector3(1.2f, 0.6f, 1f));
			p.spitDirections = new Transform[0];
			p.fireEmitters = new ParticleEmitter[0];
		}
		else if (enemy is PicPic)
		{
			PicPic p = (PicPic)enemy;
			p.deathParticles = Emitter("DeathParticles", root);
			p.deathSound = Build.Sound("PicPicDeath");
		}
		else if (enemy is Picanno)
		{
			Picanno p = (Picanno)enemy;
			p.deathParticles = Emitter("DeathParticles", root);
			p.deathSound = Build.Sound("PicannoDeath");
		}
		else if (enemy is PoisonSpider)
		{
			PoisonSpider p = (PoisonSpider)enemy;
			p.deathParticles = Emitter("DeathParticles", root);
			p._animation["Take 001"].wrapMode = WrapMode.Loop;
			p.projectile = EnemyProjectile<Projectile>("Poison", Weapons.POISON);
			p.throwDirection = Direction("ThrowDirection", model, new Vector3(0.5f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f));
		}
		else if (enemy is Reactor)
		{
			Reactor r = (Reactor)enemy;
			r.deathParticles = Emitter("DeathParticles", root);
			r.deathSound = Build.Sound("ReactorDeath");
			r.leftDZ = AddDangerZone(r, "LeftFlames", root, new Vector3(-1.2f, 0f, 0f), new Vector3(1.2f, 0.6f, 1f));
			r.leftParticles = new ParticleEmitter[] { Emitter("LeftFlames", r.leftDZ.transform) };
			r.rightDZ = AddDangerZone(r, "RightFlames", root, new Vector3(1.2f, 0f, 0f), new Vector3(1.2f, 0.6f, 1f));
			r.rightParticles = new ParticleEmitter[] { Emitter("RightFlames", r.rightDZ.transform) };
			// Out until it moves, flames and zones together.
			r.leftDZ.active = false;
			r.rightDZ.active = false;
		}
		else if (enemy is Seaweed)
		{
			AnimationClip sway = Build.Clip("sway", 2f);
			enemy._animation.AddClip(sway, sway.name);
			enemy._animation.clip = sway;
			enemy._animation[sway.name].wrapMode = WrapMode.Loop;
		}
		else if (enemy is Spider)
		{
			((Spider)enemy).deathParticles = Emitter("DeathParticles", root);
		}
	}

	// A launcher block that shoots a noiraude along its spawn's up axis each second, while the player
	// is within 30 units of it.
	static NoiraudeLauncher PlaceNoiraudeLauncher(Transform level, Vector3 position)
	{
		GameObject go = Build.Obj("NoiraudeLauncher", level);
		go.active = false;
		go.transform.position = position;
		Build.Quad(go);
		Build.Box(go, Vector3.one, false);
		NoiraudeLauncher launcher = go.AddComponent<NoiraudeLauncher>();
		launcher.dangerZones = new GameObject[0];
		launcher.material = ElementMaterial.Stone;
		launcher.noiraude = EnemyProjectile<Projectile>("Noiraude", Weapons.HACK_NMY).gameObject;
		launcher.projectileSpawn = Build.Obj("ProjectileSpawn", go.transform, new Vector3(0f, 0.8f, 0f)).transform;
		launcher.launchParticles = Emitter("LaunchParticles", launcher.projectileSpawn);
		launcher.launchClip = Build.Sound("NoiraudeLaunch");
		go.active = true;
		return launcher;
	}
}
