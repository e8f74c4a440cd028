// The start: the story pieces of the level scenes. Left of the spawn in every playable level: a
// pond, an elder to talk to, and a shrine whose cutscene takes the player and the camera over; in
// the prologue the player starts in a hanging cage; a submarine is parked by the pond.
using System;
using UnityEngine;

public static partial class Scenes
{
	// Caption ids in Data/<lang>.xml: the elder's three lines and the shrine's words.
	const int IdElderLine1 = 4001;
	const int IdElderLine2 = 4002;
	const int IdElderLine3 = 4003;
	const int IdShrineLine = 4004;

	static bool StoryPlayable(LevelNames level)
	{
		return level < LevelNames.WLD9_0_GAME_OVER;
	}

	// Someone to talk to: coming near shows the prompt, the action key starts a short cutscene whose
	// event opens the dialog bubble.
	static partial void AddDialogs(LevelNames level, EditableLevel root)
	{
		if (!StoryPlayable(level))
		{
			return;
		}
		GameObject go = Build.Obj("Elder", root.transform, new Vector3(-5f, 0f, 0f));
		go.layer = Layer("PlayerTrigger");
		Build.Box(go, new Vector3(3f, 3f, 4f), true).center = new Vector3(0f, 1.5f, 0f);
		Build.Quad(Build.Obj("Body", go.transform, new Vector3(0f, 0.8f, 0f)));
		NPC npc = go.AddComponent<NPC>();
		npc.dialog = new Dialog();
		npc.dialog.lines = new Dialog.DialogLine[] { StoryLine(IdElderLine1, 0), StoryLine(IdElderLine2, 1), StoryLine(IdElderLine3, 0) };
		npc.dialog.positionOffset = new Vector3(0f, 2.5f, 0f);
		npc.dialog.cameraOffset = new Vector3(0f, 0f, 3f);

		AnimationClip clip = Build.Clip("ElderTalk", 0.5f);
		AddStoryEvent(clip, 0f, StoryEvent(CustomAnimationEvent.Type.PLAY_DIALOG, 0, false));
		Cutscene talk = StoryCutscene(go, clip);
		talk.startOnTrigger = false;
		talk.startOnPlayerAction = true;
		talk.playOnce = false;
		talk.genericAnimationProxy.dialogs = new Dialog[] { npc.dialog };
		talk.genericAnimationProxy.dialogOrigin = go.transform;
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

	// An event of a cutscene clip, as the cutscene editor stores it: the serialized event, sent to
	// the proxies of the animated object.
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

	// The shrine at the far left: walking in starts its cutscene once. The player walks up to it and
	// is then posed by the animation, the camera is taken to a fixed view; a bell, a rumble, the
	// shrine's words, the axes given back, a fade to black and back; then the camera keeps a close
	// view while the player stays at the shrine. In the prologue the player starts in a hanging cage
	// that breaks after enough swings and falls on the guard below.
	static partial void AddCutscenes(LevelNames level, EditableLevel root)
	{
		// The level's own editing camera, removed as the level loads.
		GameObject editorCamera = Build.Obj("LevelCamera", root.transform, new Vector3(0f, 2f, -10f));
		editorCamera.AddComponent<Camera>();
		editorCamera.tag = "MainCamera";
		editorCamera.AddComponent<SuicidalCamera>();
		if (!StoryPlayable(level))
		{
			return;
		}
		if (level == LevelNames.WLD0_STY1)
		{
			BuildCage(root);
		}

		Transform t = root.transform;
		GameObject go = Build.Obj("Shrine", t, new Vector3(-8.5f, 0f, 0f));
		go.layer = Layer("PlayerTrigger");
		Build.Box(go, new Vector3(1.5f, 3f, 4f), true).center = new Vector3(0f, 1.5f, 0f);
		GameObject statue = Build.Obj("Statue", t, new Vector3(-9.5f, 1f, 0f));
		Build.Quad(statue);

		// The close view: the level's zone over the shrine gives way to it while the camera comes back.
		int levelZone = -1;
		for (int i = 0; i < root.cameraBoundaries.Length && levelZone < 0; i++)
		{
			if (root.cameraBoundaries[i].bounds.Contains(new Vector2(-8.5f, 1f)))
			{
				levelZone = i;
			}
		}
		EditableLevel.CameraBoundaries view = CameraZone(-10f, -2f, 7f, 14f);
		view.enabled = false;
		view.enableOffset = true;
		view.positionOffset = new Vector3(0f, -0.5f, 3f);
		int viewZone = root.cameraBoundaries.Length;
		EditableLevel.CameraBoundaries[] zones = new EditableLevel.CameraBoundaries[viewZone + 1];
		Array.Copy(root.cameraBoundaries, zones, viewZone);
		zones[viewZone] = view;
		root.cameraBoundaries = zones;

		AnimationClip clip = Build.Clip("ShrineCutscene", 5f);
		AddStoryEvent(clip, 0f, StoryEvent(CustomAnimationEvent.Type.CONTROL_CAMERA, 0, true));
		AddStoryEvent(clip, 0.1f, StoryEvent(CustomAnimationEvent.Type.PLAYER_LOOK_AT, 0, true));
		AddStoryEvent(clip, 0.8f, StoryEvent(CustomAnimationEvent.Type.PLAYER_FULL_CONTROL, 0, true));
		CustomAnimationEvent bell = StoryEvent(CustomAnimationEvent.Type.PLAY_SOUND, 0, false);
		bell.iParam2 = 0;
		AddStoryEvent(clip, 0.3f, bell);
		AddStoryEvent(clip, 0.5f, StoryEvent(CustomAnimationEvent.Type.RUMBLE_CAMERA, 0, false));
		AddStoryEvent(clip, 1f, StoryEvent(CustomAnimationEvent.Type.PLAY_DIALOG, 0, false));
		AddStoryEvent(clip, 1.5f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_WEAPONS, 0, true));
		AddStoryEvent(clip, 2f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE, levelZone, false));
		AddStoryEvent(clip, 2f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE, viewZone, true));
		CustomAnimationEvent fade = StoryEvent(CustomAnimationEvent.Type.FADE_CAMERA, 0, true);
		fade.colorParam = Color.black;
		AddStoryEvent(clip, 2.5f, fade);
		fade.bParam1 = false;
		AddStoryEvent(clip, 3.5f, fade);
		AddStoryEvent(clip, 3.5f, StoryEvent(CustomAnimationEvent.Type.PLAYER_LOOK_AT, 0, false));
		AddStoryEvent(clip, 4.2f, StoryEvent(CustomAnimationEvent.Type.PLAYER_FULL_CONTROL, 0, false));
		CustomAnimationEvent back = StoryEvent(CustomAnimationEvent.Type.CONTROL_CAMERA, 0, false);
		back.bParam2 = true;
		AddStoryEvent(clip, 4.5f, back);
		AddStoryEvent(clip, 4.6f, StoryEvent(CustomAnimationEvent.Type.ACTIVATE_CAMERA_ZONE, levelZone, true));

		Cutscene shrine = StoryCutscene(go, clip);
		shrine.playerControl = true;
		shrine.fullPlayerControlFade = true;
		shrine.playerTransform = Build.Obj("PlayerMark", go.transform).transform;
		shrine.cameraTransform = Build.Obj("CameraMark", go.transform, new Vector3(1.5f, 2f, -7f)).transform;
		GenericAnimationProxy proxy = shrine.genericAnimationProxy;
		proxy.gameObjects = new GameObject[] { statue };
		proxy.transforms = new Transform[] { statue.transform };
		proxy.audioClips = new AudioClip[] { Build.Sound("ShrineBell") };
		Dialog words = new Dialog();
		words.lines = new Dialog.DialogLine[] { StoryLine(IdShrineLine, 1) };
		words.lines[0].events = new CustomAnimationEvent[] { StoryEvent(CustomAnimationEvent.Type.PLAYER_PLAY_ONCE, 0, false) };
		words.lines[0].events[0].sParam1 = "idle1";
		words.lines[0].events[0].sParam2 = "idle0";
		words.positionOffset = new Vector3(0f, 3f, 0f);
		words.controlPlayer = false;
		proxy.dialogs = new Dialog[] { words };
		proxy.dialogOrigin = statue.transform;
	}

	// The prologue's opening: the cage hangs by its chain over the spawn, the player inside; a guard
	// patrols beside it.
	static void BuildCage(EditableLevel root)
	{
		Transform t = root.transform;
		GameObject go = Build.Obj("BeginningCage", t);
		BeginningCage cage = go.AddComponent<BeginningCage>();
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
		cage.breakParticles = HudEmitter("ChainBreak", cage.chainOrigin);
		cage.explosionParticles = HudEmitter("CageExplosion", cage.cageParent);
		cage.breakSound = Build.Sound("ChainBreak");
		cage.explosionClip = Build.Sound("CageExplosion");
		cage.pushSound = Build.Sound("CagePush");
		cage.pushSound2 = Build.Sound("CagePush2");
		cage.enemy = BuildPicanno(t, new Vector3(3.5f, 0f, 0f), new Rect(2f, -1f, 4f, 6f));
	}

	// A shallow pond left of the spawn, and the submarine parked in it: its controller takes the
	// player's place while a submarine section lasts.
	static partial void AddWater(LevelNames level, EditableLevel root)
	{
		if (!StoryPlayable(level))
		{
			return;
		}
		GameObject pond = Build.Obj("Pond", root.transform, new Vector3(-2f, 0.3f, 0f));
		pond.layer = Layer("Water");
		Build.Box(pond, new Vector3(2f, 0.8f, 4f), true).center = new Vector3(0f, -0.4f, 0f);
		pond.AddComponent<Water>();
		pond.AddComponent<WaterElement>().material = ElementMaterial.Water;
		BuildSubmarine(root.transform, new Vector3(-2f, 0f, 0f));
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
		sub.jumpParticles = HudEmitter("Bubbles", body.transform);
		sub.thrustParticles = new ParticleEmitter[] { HudEmitter("Propeller", body.transform) };
		sub.hitParticles = StoryEffect("HitSparks", body.transform);
		sub.deathParticles = StoryEffect("Wreck", body.transform);
		sub.brokenParticles = Build.Obj("Leak", body.transform, new Vector3(0f, 1f, 0f));
		HudEmitter("Smoke", sub.brokenParticles.transform).emit = true;
		sub.brokenParticles.SetActiveRecursively(false);
		go.SetActiveRecursively(false);
		return sub;
	}

	// An effect the submarine copies where it is: particles that go away once emitted.
	static GameObject StoryEffect(string name, Transform parent)
	{
		GameObject go = Build.Obj(name, parent, new Vector3(0f, 0.5f, 0f));
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<ParticleAnimator>().autodestruct = true;
		go.SetActiveRecursively(false);
		return go;
	}
}
