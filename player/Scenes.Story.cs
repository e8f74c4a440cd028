// The start: the story pieces of the playable levels. On a ledge above the left end of the test
// level: an elder to talk to and a shrine whose cutscene takes the player and the camera over. In
// the prologue the player starts in a cage hanging over the spawn. In the underwater level: a
// shallow pond before the level end, and the submarine parked in it.
using System;
using UnityEngine;

public static partial class Scenes
{
	// Caption ids in Data/<lang>.xml: the elder's three lines and the shrine's words.
	const int IdElderLine1 = 4001;
	const int IdElderLine2 = 4002;
	const int IdElderLine3 = 4003;
	const int IdShrineLine = 4004;

	// Top of the ledge the elder and the shrine stand on.
	public const float StoryLedge = 3f;

	static bool StoryLevel(LevelNames level)
	{
		return level < LevelNames.WLD9_0_GAME_OVER;
	}

	// The ledge (jumped onto from the floor), and the elder on it: coming near shows the talk prompt,
	// the action key starts a short cutscene whose event opens the dialog bubble.
	static partial void AddDialogs(LevelNames level, EditableLevel root)
	{
		if (!StoryLevel(level))
		{
			return;
		}
		Block("Ledge", root.transform, -10f, StoryLedge - 0.5f, 6f, 0.5f);

		GameObject go = StoryTrigger("Elder", root.transform, new Vector3(-5.5f, StoryLedge, 0f), 3f);
		Build.Quad(Build.Obj("Body", go.transform, new Vector3(0f, 0.8f, 0f)));
		NPC npc = go.AddComponent<NPC>();
		npc.dialog = new Dialog();
		npc.dialog.lines = new Dialog.DialogLine[] { StoryLine(IdElderLine1, 0), StoryLine(IdElderLine2, 1), StoryLine(IdElderLine3, 0) };
		npc.dialog.positionOffset = new Vector3(0f, 2.5f, 0f);
		npc.dialog.cameraOffset = new Vector3(0f, 0f, 3f);

		AnimationClip clip = Build.Clip("ElderTalk", 0.3f);
		AddStoryEvent(clip, 0f, StoryEvent(CustomAnimationEvent.Type.PLAY_DIALOG, 0, false));
		Cutscene talk = StoryCutscene(go, clip);
		talk.startOnTrigger = false;
		talk.startOnPlayerAction = true;
		talk.playOnce = false;
		talk.genericAnimationProxy.dialogs = new Dialog[] { npc.dialog };
		talk.genericAnimationProxy.dialogOrigin = go.transform;
	}

	// A trigger only the player sets off, its box standing on the object's feet.
	static GameObject StoryTrigger(string name, Transform parent, Vector3 position, float width)
	{
		GameObject go = Build.Obj(name, parent, position);
		go.layer = Layer("PlayerTrigger");
		Build.Box(go, new Vector3(width, 3f, 4f), true).center = new Vector3(0f, 1.5f, 0f);
		return go;
	}

	// A cutscene on go: the animated object carries the clip and both event proxies.
	static Cutscene StoryCutscene(GameObject go, AnimationClip clip)
	{
		Cutscene cutscene = go.AddComponent<Cutscene>();
		GameObject animated = Build.Obj(clip.name, go.transform);
		cutscene.animationClip = clip;
		cutscene.anim = Build.Anim(animated, clip);
		cutscene.anim.clip = clip;
		cutscene.playerAnimationProxy = animated.AddComponent<PlayerAnimationProxy>();
		GenericAnimationProxy proxy = animated.AddComponent<GenericAnimationProxy>();
		proxy.particles = new ParticleEmitter[0];
		proxy.physicParticles = new PhysicParticles[0];
		proxy.childAnimations = new Animation[0];
		proxy.enemies = new Enemy[0];
		proxy.gameObjects = new GameObject[0];
		proxy.transforms = new Transform[0];
		proxy.audioClips = new AudioClip[0];
		proxy.dialogs = new Dialog[0];
		proxy.songs = new Song[0];
		cutscene.genericAnimationProxy = proxy;
		return cutscene;
	}

	static Dialog.DialogLine StoryLine(int id, int color)
	{
		Dialog.DialogLine line = new Dialog.DialogLine();
		line.textId = id;
		line.colorIndex = color;
		return line;
	}

	// An event of a cutscene clip as the cutscene editor stores it: the serialized event, sent to the
	// proxies of the animated object.
	static void AddStoryEvent(AnimationClip clip, float time, CustomAnimationEvent e)
	{
		AnimationEvent evt = new AnimationEvent();
		evt.time = time;
		evt.functionName = "OnCustomAnimationEvent";
		evt.stringParameter = e.Serialize();
		clip.AddEvent(evt);
	}

	static CustomAnimationEvent StoryEvent(CustomAnimationEvent.Type type, int i1, bool b1)
	{
		CustomAnimationEvent e = new CustomAnimationEvent();
		e.type = type;
		e.iParam1 = i1;
		e.bParam1 = b1;
		return e;
	}

	// Every level scene holds the camera it was edited with, which removes itself. The shrine at the
	// left end of the ledge: walking in starts its cutscene, once. The player walks up, faces the
	// statue and is posed by the animation; the camera goes to a fixed view; a bell, a rumble, the
	// shrine's words, the axes given back (the prologue's cage takes them), a fade to black and back;
	// the camera comes back to a close view kept while the player stays by the shrine.
	static partial void AddCutscenes(LevelNames level, EditableLevel root)
	{
		GameObject editorCamera = Build.Obj("LevelCamera", root.transform, new Vector3(0f, 2f, -10f));
		editorCamera.tag = "MainCamera";
		editorCamera.AddComponent<Camera>();
		editorCamera.AddComponent<SuicidalCamera>();
		if (!StoryLevel(level))
		{
			return;
		}
		if (level == LevelNames.WLD0_STY1)
		{
			BuildCage(root);
		}

		Transform t = root.transform;
		GameObject go = StoryTrigger("Shrine", t, new Vector3(-9f, StoryLedge, 0f), 1.2f);
		GameObject statue = Build.Obj("Statue", t, new Vector3(-9.7f, StoryLedge + 1f, 0f));
		Build.Quad(statue);

		// The close view; the level's zone over the shrine gives way to it while the camera comes back.
		Vector2 shrineView = new Vector2(-9f, StoryLedge + 1f);
		int levelZone = -1;
		for (int i = 0; i < root.cameraBoundaries.Length && levelZone < 0; i++)
		{
			if (root.cameraBoundaries[i].enabled && root.cameraBoundaries[i].bounds.Contains(shrineView))
			{
				levelZone = i;
			}
		}
		EditableLevel.CameraBoundaries view = CameraZone(-10f, StoryLedge - 2f, 6f, 10f);
		view.enabled = false;
		view.openLeft = true;
		view.openRight = true;
		view.openTop = true;
		view.openBottom = true;
		view.enableOffset = true;
		view.positionOffset = new Vector3(0f, -0.5f, 3f);
		int viewZone = root.cameraBoundaries.Length;
		Array.Resize(ref root.cameraBoundaries, viewZone + 1);
		root.cameraBoundaries[viewZone] = view;

		AnimationClip clip = Build.Clip("ShrineCutscene", 1.6f);
		AddStoryEvent(clip, 0f, StoryEvent(CustomAnimationEvent.Type.CONTROL_CAMERA, 0, true));
		AddStoryEvent(clip, 0.05f, StoryEvent(CustomAnimationEvent.Type.PLAYER_LOOK_AT, 0, true));
		CustomAnimationEvent bell = StoryEvent(CustomAnimationEvent.Type.PLAY_SOUND, 0, false);
		bell.iParam2 = 0;
		AddStoryEvent(clip, 0.1f, bell);
		AddStoryEvent(clip, 0.15f, StoryEvent(CustomAnimationEvent.Type.RUMBLE_CAMERA, 0, false));
		AddStoryEvent(clip, 0.2f, StoryEvent(CustomAnimationEvent.Type.PLAYER_FULL_CONTROL, 0, true));
		AddStoryEvent(clip, 0.3f, StoryEvent(CustomAnimationEvent.Type.PLAY_DIALOG, 0, false));
		AddStoryEvent(clip, 0.4f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_WEAPONS, 0, true));
		AddStoryEvent(clip, 0.5f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE, levelZone, false));
		AddStoryEvent(clip, 0.5f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE, viewZone, true));
		CustomAnimationEvent fadeIn = StoryEvent(CustomAnimationEvent.Type.FADE_CAMERA, 0, true);
		fadeIn.colorParam = Color.black;
		AddStoryEvent(clip, 0.6f, fadeIn);
		CustomAnimationEvent fadeOut = StoryEvent(CustomAnimationEvent.Type.FADE_CAMERA, 0, false);
		fadeOut.colorParam = Color.black;
		AddStoryEvent(clip, 1.1f, fadeOut);
		AddStoryEvent(clip, 1.2f, StoryEvent(CustomAnimationEvent.Type.PLAYER_LOOK_AT, 0, false));
		AddStoryEvent(clip, 1.3f, StoryEvent(CustomAnimationEvent.Type.PLAYER_FULL_CONTROL, 0, false));
		CustomAnimationEvent back = StoryEvent(CustomAnimationEvent.Type.CONTROL_CAMERA, 0, false);
		back.bParam2 = true;
		AddStoryEvent(clip, 1.4f, back);
		AddStoryEvent(clip, 1.5f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE, levelZone, true));

		Cutscene shrine = StoryCutscene(go, clip);
		shrine.playerControl = true;
		shrine.fullPlayerControlFade = true;
		shrine.fullPlayerControlFadeTime = 0.2f;
		shrine.playerTransform = Build.Obj("PlayerMark", go.transform).transform;
		shrine.cameraTransform = Build.Obj("CameraMark", go.transform, new Vector3(2f, 1.5f, -6f)).transform;
		GenericAnimationProxy proxy = shrine.genericAnimationProxy;
		proxy.gameObjects = new GameObject[] { statue };
		proxy.transforms = new Transform[] { statue.transform };
		proxy.audioClips = new AudioClip[] { Build.Sound("ShrineBell") };
		Dialog words = new Dialog();
		words.lines = new Dialog.DialogLine[] { StoryLine(IdShrineLine, 1) };
		CustomAnimationEvent bow = StoryEvent(CustomAnimationEvent.Type.PLAYER_PLAY_ONCE, 0, false);
		bow.sParam1 = "idle1";
		bow.sParam2 = "idle0";
		words.lines[0].events = new CustomAnimationEvent[] { bow };
		words.positionOffset = new Vector3(0f, 2f, 0f);
		words.controlPlayer = false;
		proxy.dialogs = new Dialog[] { words };
		proxy.dialogOrigin = statue.transform;
	}

	// The prologue's opening: the cage hangs by its chain over the spawn with the player inside; a
	// guard patrols beside it.
	static void BuildCage(EditableLevel root)
	{
		Transform t = root.transform;
		BeginningCage cage = Build.Make<BeginningCage>("BeginningCage", t);
		cage.chainOrigin = Build.Obj("ChainOrigin", t, new Vector3(0f, 7f, 0f)).transform;
		GameObject chain = Build.Obj("Chain", cage.chainOrigin, new Vector3(0f, -2f, 0f));
		chain.transform.localScale = new Vector3(0.1f, 4f, 0.1f);
		Build.Quad(chain);
		cage.cageParent = Build.Obj("Cage", t, new Vector3(0f, 3f, 0f)).transform;
		GameObject bars = Build.Obj("Bars", cage.cageParent, new Vector3(0f, -0.2f, 0f));
		bars.transform.localScale = new Vector3(1.4f, 2f, 1f);
		Build.Quad(bars);
		cage.playerTransform = Build.Obj("Prisoner", cage.cageParent, new Vector3(0f, -1.1f, 0f)).transform;
		cage.movingPlatforms = new Platform[0];
		cage.breakParticles = Emitter("ChainBreak", cage.chainOrigin);
		cage.explosionParticles = Emitter("CageExplosion", cage.cageParent);
		cage.breakSound = Build.Sound("ChainBreak");
		cage.explosionClip = Build.Sound("CageExplosion");
		cage.pushSound = Build.Sound("CagePush");
		cage.pushSound2 = Build.Sound("CagePush2");
		cage.enemy = BuildPicanno(t, new Vector3(3f, 0f, 0f), new Rect(1.5f, -1f, 5f, 6f));
	}

	// The underwater level (LevelEnd gives its achievement for finishing it alive): a shallow pond
	// before the level end (its object stands at the water line), and the submarine parked in it,
	// whose controller takes the player's place for a submarine section when he jumps into its hatch.
	static partial void AddWater(LevelNames level, EditableLevel root)
	{
		if (level != LevelNames.WLD1_LVL3)
		{
			return;
		}
		GameObject pond = Build.Obj("Pond", root.transform, new Vector3(45f, 0.3f, 0f));
		pond.layer = Layer("Water");
		Build.Box(pond, new Vector3(1.2f, 0.8f, 4f), true).center = new Vector3(0f, -0.4f, 0f);
		pond.AddComponent<Water>();
		pond.AddComponent<WaterElement>().material = ElementMaterial.Water;
		PlatformerControllerSubmarine sub = BuildSubmarine(root.transform, new Vector3(45f, 0f, 0f));
		// The smoke of a broken submarine, shown by a cutscene's message; kept out of the submarine,
		// whose objects are all switched on as it takes the player's place.
		sub.brokenParticles = Build.Obj("Leak", root.transform, new Vector3(45f, 1f, 0f));
		Emitter("Smoke", sub.brokenParticles.transform).emit = true;
		sub.brokenParticles.SetActiveRecursively(false);
		// Its hatch, over the hull: jumping into it hands the player's place to the submarine.
		GameObject hatch = Build.Obj("Hatch", root.transform, new Vector3(45f, 2f, 0f));
		hatch.layer = Layer("PlayerTrigger");
		Build.Box(hatch, new Vector3(0.8f, 0.6f, 4f), true);
		hatch.AddComponent<ControllerSwitch>().controller = sub;
	}

	static PlatformerControllerSubmarine BuildSubmarine(Transform parent, Vector3 position)
	{
		GameObject go = Build.Obj("Submarine", parent, position);
		go.tag = "Player";
		go.layer = Layer("Player");
		CharacterController cc = go.AddComponent<CharacterController>();
		cc.height = 1f;
		cc.radius = 0.5f;
		cc.center = new Vector3(0f, 0.5f, 0f);
		PlatformerControllerSubmarine sub = go.AddComponent<PlatformerControllerSubmarine>();
		sub.crouchMask = Mask("Default", "SolidPlatform");
		sub.movingPlatformMask = Mask("SolidPlatform", "ActivePlatform");
		sub.hasAxes = false;
		sub.mainAttackIsSecondaryAttack = true;
		sub.infiniteJump = true;
		sub.movement.walkSpeed = 3f;
		sub.movement.runSpeed = 4f;
		sub.movement.gravity = 6f;
		sub.movement.maxFallSpeed = 2f;
		sub.jump.height = 1f;
		sub.jump.extraHeight = 0f;

		GameObject body = Build.Obj("SubmarineRoot", go.transform);
		sub.playerRoot = body.transform;
		sub._animation = Build.Anim(body, Build.Clip("idle0", 2f), Build.Clip("jump", 0.5f));
		sub._animation.clip = sub._animation["idle0"].clip;
		Build.Quad(Build.Obj("Hull", body.transform, new Vector3(0f, 0.5f, 0f)));
		Build.Obj("CameraTarget", body.transform, new Vector3(0f, 1f, 0f));
		sub.bonusOrigin = Build.Obj("Torpedo", body.transform, new Vector3(0.8f, 0.5f, 0f)).transform;
		sub.jumpParticles = Emitter("Bubbles", body.transform);
		sub.thrustParticles = new ParticleEmitter[] { Emitter("Propeller", body.transform) };
		// The effects it copies where it is when hit and when killed.
		sub.hitParticles = Emitter("HitSparks", body.transform).gameObject;
		sub.deathParticles = Emitter("Wreck", body.transform).gameObject;
		go.SetActiveRecursively(false);
		return sub;
	}
}
