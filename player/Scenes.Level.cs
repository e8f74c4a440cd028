// The start: the "Game" scene (the player, the cameras with the HUD and the pause menu, the scene
// singletons) and the level scenes: one small test level shared by every playable level, the game
// over level and the two endings. Other parts of the start add to them through the partial
// methods declared below.
using System;
using UnityEngine;

public static partial class Scenes
{
	// Caption ids in Data/<lang>.xml chosen for the game scenes (the code itself uses 10000 + 1000 *
	// level for a level's title and the id after it for its name, 2001 for achievements).
	const int IdResume = 3201;
	const int IdMainMenu = 3006;
	const int IdMainMenuQuestion = 3202;
	const int IdPressAnyKey = 3801;
	const int IdWinSentence = 3901;
	const int IdLooseSentence = 3903;
	const int IdCredits = 3900;
	const int IdNpcLine1 = 4001;
	const int IdNpcLine2 = 4002;

	// Player size: the controller's height (halved when crouching) and radius.
	const float PlayerHeight = 1.6f;
	const float PlayerRadius = 0.4f;

	// Hooks for the other parts of the start, each written in its own file.
	static partial void AddCombat(LevelNames level, EditableLevel root);
	/// <summary>
	/// C# drops every call to a partial void method that no part of the class implements, so any
	/// hook here may be left unwritten; each gets the level and its root so it can branch on the
	/// level and parent what it adds.
	/// </summary>
	static partial void AddBosses(LevelNames level, EditableLevel root);
	static partial void AddTraps(LevelNames level, EditableLevel root);
	static partial void AddSwitches(LevelNames level, EditableLevel root);
	static partial void AddDialogs(LevelNames level, EditableLevel root);
	static partial void AddCutscenes(LevelNames level, EditableLevel root);
	static partial void AddWater(LevelNames level, EditableLevel root);
	static partial void AddLevelEnd(LevelNames level, EditableLevel root);
	static partial void AddLayout(LevelNames level, EditableLevel root);
	static partial void AddTouch(LevelNames level, EditableLevel root);
	static partial void AddLife(LevelNames level, EditableLevel root);
	/// <summary>
	/// Runs last in BuildGame, after the HUD and menus were moved to the GUI layer, so anything it
	/// adds under them keeps whatever layer it is given.
	/// </summary>
	static partial void AddGameContent(Transform gameRoot);
	/// <summary>
	/// Called inside BuildPauseMenu before the pause screen is deactivated, so whatever it adds
	/// under that screen starts inactive too.
	/// </summary>
	static partial void AddPauseScreens(MenuScreenPause pause);

	// A level's title in Data/<lang>.xml; its name is the id after it.
	public static int LevelTitleId(LevelNames level)
	{
		// Each level owns a block of 1000 ids: with (int)level = 2 the title is 12000, and
		// BuildLevelBegin reads the name at 12001.
		return 10000 + 1000 * (int)level;
	}

	/// <summary>
	/// LayerMask.NameToLayer gives the layer's index, 0 to 31, or -1 when no layer has that name.
	/// </summary>
	static int Layer(string name)
	{
		return LayerMask.NameToLayer(name);
	}

	/// <summary>
	/// ORs one bit per named layer. If Default is layer 0 and another name is layer 9, the mask is
	/// 1 | 512 = 513. No names give 0, a layer named twice changes nothing, and a -1 from Layer
	/// sets bit 31, because C# uses only the low five bits of an int shift count.
	/// </summary>
	static int Mask(params string[] layers)
	{
		int mask = 0;
		foreach (string l in layers)
		{
			mask |= 1 << Layer(l);
		}
		return mask;
	}

	// ---- the Game scene ----

	static void BuildGame()
	{
		// A null parent makes Game a top-level object; everything in this scene hangs under it or
		// under the main camera.
		Transform root = Build.Obj("Game", null).transform;

		// The main camera moves with CameraTraveling; the GUI camera sits on it and draws the HUD,
		// and the pause menu beside it, which Show HUD (StaticLoader.DisplayHUD) leaves asleep.
		CameraTraveling traveling = Build.Make<CameraTraveling>("CameraTraveling", root);
		Camera mainCamera = Build.Make<Camera>("Main Camera", traveling.transform);
		mainCamera.tag = "MainCamera";
		// Every layer but GUI, while the GUI camera draws GUI only, so each object is drawn by
		// exactly one camera once SetLayer has moved the HUD and menus.
		mainCamera.cullingMask = ~(1 << Layer("GUI"));
		mainCamera.gameObject.AddComponent<AudioListener>();
		mainCamera.gameObject.AddComponent<GlowEffect>();
		mainCamera.gameObject.AddComponent<NoiseEffect>();
		mainCamera.gameObject.AddComponent<Water3UnderwaterEffect>().enabled = false;
		traveling.cameraTransform = mainCamera.transform;
		traveling.lookUpDelta = 2f;
		// An empty array rather than null: the Game scene itself places no water planes.
		traveling.waterPlanes = new GameObject[0];
		// The fader hangs under the root, not under the camera, and PlayerManager later gets this
		// same instance as screenFader.
		traveling.fullScreenFader = Build.Make<FullScreenFader>("FullScreenFader", root);
		traveling.fullScreenFader.shader = Shader.Find("Unlit/Transparent");
		traveling.fullScreenFader.fadeTime = 0.5f;

		Camera guiCamera = Build.Make<Camera>("GUI Camera", mainCamera.transform);
		guiCamera.tag = "GUICamera";
		guiCamera.cullingMask = 1 << Layer("GUI");
		// Clearing only depth keeps the main camera's picture, and depth 1 draws this camera after
		// cameras of lower depth, so the HUD lands on top.
		guiCamera.clearFlags = CameraClearFlags.Depth;
		guiCamera.depth = 1;

		BuildGameSound(root);
		// The sun built here is handed to the object that BuildSettings returns.
		BuildSettings(root).directionalLight = BuildSun(root);
		// SceneInfo comes first because the HUD fills its timerRenderers and the player's
		// transform is stored on it once the player is built.
		SceneInfo info = BuildSceneInfo(root, mainCamera.transform);
		HUDShowCollectibleCount hud = BuildHud(guiCamera.transform, info);
		BuildAchievementPopup(guiCamera.transform);
		// Menus sit under the main camera beside the GUI camera, not under it, so they need their
		// own SetLayer call below.
		Transform menus = Build.Obj("Menus", mainCamera.transform).transform;
		BuildPauseMenu(menus);
		// Takes the HUD, so it must come after BuildHud.
		BuildDialogManager(root, hud);

		PlayerManager player = BuildPlayer(root, traveling);
		info.playerTransform = player.playerRoot.transform;
		Build.Make<LevelLoader>("LevelLoader", root).playerManager = player;

		// Runs after every GUI child exists, because SetLayer reaches only the children present
		// when it is called; enumerating a Transform includes inactive children, so the
		// deactivated pause screen is moved too.
		SetLayer(guiCamera.transform, Layer("GUI"));
		SetLayer(menus, Layer("GUI"));
		AddGameContent(root);
	}

	/// <summary>
	/// Depth-first: sets this object, then recurses into each child, so the whole hierarchy ends on
	/// one layer with no earlier layer kept.
	/// </summary>
	static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			SetLayer(child, layer);
		}
	}

	// The scene's SoundManager (music, voice, effect channels) and the sound banks the scripts
	// name: the player's and the enemies'.
	static void BuildGameSound(Transform root)
	{
		SoundManager sound = BuildSoundManager(root, "Game");
		sound.musicPlayer.testSongs = new Song[0];

		// The bank names Player and Enemy must match the bankName given to the player's and each
		// enemy's SoundBankPlayer.
		SoundBank bank = sound.gameObject.AddComponent<SoundBank>();
		bank.sounds = new SoundBank.SoundBankCollection[]
		{
			SoundCollection("Player", "Jump", "Suffer", "Die", "Laugh", "Launch", "Attack", "Attack2", "Attack3", "Quotes"),
			SoundCollection("Enemy", "laugh", "suffer", "die", "attack", "spot")
		};
	}

	/// <summary>
	/// One collection with an entry per sound, each holding a single clip from
	/// AudioClip.CreatePlaceholder named collection plus sound, e.g. Player and Jump give
	/// PlayerJump; an empty list yields a collection with no clips.
	/// </summary>
	static SoundBank.SoundBankCollection SoundCollection(string name, params string[] sounds)
	{
		SoundBank.SoundBankCollection c = new SoundBank.SoundBankCollection();
		c.name = name;
		c.clips = new SoundBank.SoundBankClips[sounds.Length];
		for (int i = 0; i < sounds.Length; i++)
		{
			c.clips[i] = new SoundBank.SoundBankClips();
			c.clips[i].name = sounds[i];
			c.clips[i].clips = new AudioClip[] { AudioClip.CreatePlaceholder(name + sounds[i], 0.5f) };
		}
		return c;
	}

	// Scene stats, the death animation and the hit sounds of each material (as SceneInfo.Reset
	// fills them in the editor).
	static SceneInfo BuildSceneInfo(Transform root, Transform mainCamera)
	{
		SceneInfo info = Build.Make<SceneInfo>("SceneInfo", root);
		// Placed under the main camera, so this target moves with the view.
		info.collectibleTarget = Build.Obj("CollectibleTarget", mainCamera).transform;
		// One unit in front of the main camera, as the HUD is one unit in front of the GUI camera.
		info.deathAnimation = Build.Obj("DeathAnimation", mainCamera, new Vector3(0f, 0f, 1f));
		Build.Quad(info.deathAnimation);
		AnimationClip death = Build.Clip("Death", 1f);
		// Animation.clip is the default clip, set here to the single clip the object has.
		Build.Anim(info.deathAnimation, death).clip = death;
		info.splashClip = Build.Sound("Splash");
		info.chainClip = Build.Sound("Chain");
		info.seyClip = Build.Sound("SeY");
		info.fightBeginSound = Build.Sound("FightBegin");
		info.fightEndSound = Build.Sound("FightEnd");
		info.checkpointSound = Build.Sound("Checkpoint");
		info.levelEndSound = Build.Sound("LevelEnd");
		info.youDidItSound = Build.Sound("YouDidIt");
		// This one clip is shared by the default and by every material entry below.
		info.defaultHitSFX = new AudioClip[] { Build.Sound("Hit") };
		// Enum.GetNames lists ElementMaterial by value, so hitEffects gets one entry per material
		// in that order, each named after it (Wood gives an entry named Wood) and each holding the
		// same Hit clip.
		string[] materials = Enum.GetNames(typeof(ElementMaterial));
		info.hitEffects = new SceneInfo.HitEffectInfo[materials.Length];
		for (int i = 0; i < materials.Length; i++)
		{
			info.hitEffects[i] = new SceneInfo.HitEffectInfo();
			info.hitEffects[i].name = materials[i];
			info.hitEffects[i].SFX = new AudioClip[] { info.defaultHitSFX[0] };
		}
		info.weaponHitEffects = new SceneInfo.HitEffectInfo[0];
		return info;
	}

	// A HUD piece that fades with the HUD: a text or an icon quad.
	static RendererFader HudFader(GameObject go)
	{
		// Every HUD piece that fades does so over the same 0.5 seconds.
		RendererFader f = go.AddComponent<RendererFader>();
		f.fadeTime = 0.5f;
		return f;
	}

	static GameObject HudIcon(string name, Transform parent, Vector3 position)
	{
		GameObject go = Build.Obj(name, parent, position);
		// Scaled to 0.08 units, small against the HUD's one-unit distance from the GUI camera.
		go.transform.localScale = Vector3.one * 0.08f;
		Build.Quad(go);
		return go;
	}

	static TextMesh HudText(string name, Transform parent, Vector3 position)
	{
		TextMesh t = Build.Text(name, parent, "");
		t.transform.localPosition = position;
		// Starts empty; a character size of 0.05 keeps the text close to the icons' scale.
		t.characterSize = 0.05f;
		return t;
	}

	static ParticleEmitter Emitter(string name, Transform parent)
	{
		ParticleEmitter e = Build.Make<ParticleEmitter>(name, parent);
		// With emit false there is no continuous emission; particles come only from explicit Emit
		// calls.
		e.emit = false;
		return e;
	}

	static Pulse HudPulse(GameObject go)
	{
		Pulse p = go.AddComponent<Pulse>();
		p.time = 0.15f;
		return p;
	}

	// The HUD, one unit in front of the GUI camera: SeY count, lives, secondary weapon ammo, health
	// icons, level timer, and the trails that fly a pickup to its counter.
	static HUDShowCollectibleCount BuildHud(Transform guiCamera, SceneInfo info)
	{
		// The HUD root serves both as hudParent and as the parent of every piece below.
		GameObject go = Build.Obj("HUD", guiCamera, new Vector3(0f, 0f, 1f));
		HUDShowCollectibleCount hud = go.AddComponent<HUDShowCollectibleCount>();
		hud.hudParent = go;

		// Each counter row is an icon with its text 0.08 to the right and 0.02 higher; the rows
		// step down by 0.1, from 0.5 to 0.4 and then to the health icons at 0.3.
		GameObject riceIcon = HudIcon("SeYIcon", go.transform, new Vector3(-0.9f, 0.5f, 0f));
		hud.ricePulse = HudPulse(riceIcon);
		hud.riceTarget = riceIcon.transform;
		hud.riceEmitter = Emitter("SeYParticles", riceIcon.transform);
		hud.riceCountText = HudText("SeYCount", go.transform, new Vector3(-0.82f, 0.52f, 0f));

		GameObject livesIcon = HudIcon("LivesIcon", go.transform, new Vector3(-0.9f, 0.4f, 0f));
		hud.oneupPulse = HudPulse(livesIcon);
		hud.oneupTarget = livesIcon.transform;
		hud.oneupEmitter = Emitter("OneUpParticles", livesIcon.transform);
		hud.livesCountText = HudText("LivesCount", go.transform, new Vector3(-0.82f, 0.42f, 0f));

		// The ammo counter mirrors the left rows in the upper right, with its text at 0.88 beside
		// the icon at 0.8.
		GameObject ammoIcon = HudIcon("AmmoIcon", go.transform, new Vector3(0.8f, 0.5f, 0f));
		hud.secondaryAmmoIcon = ammoIcon.renderer;
		hud.ammoPulse = HudPulse(ammoIcon);
		hud.ammoTarget = ammoIcon.transform;
		hud.ammoEmitter = Emitter("AmmoParticles", ammoIcon.transform);
		hud.secondaryAmmoText = HudText("AmmoCount", go.transform, new Vector3(0.88f, 0.52f, 0f));
		// One icon per Weapons name in value order, named Icon plus the name, e.g. IconSHURIKEN,
		// so the array follows the enum's order.
		string[] weapons = Enum.GetNames(typeof(Weapons));
		hud.secondaryIcons = new Texture2D[weapons.Length];
		for (int i = 0; i < weapons.Length; i++)
		{
			hud.secondaryIcons[i] = Build.Tex("Icon" + weapons[i]);
		}

		// Two health points an icon: two icons hold the player's four.
		hud.lifeIconTemplate = HudIcon("HealthIcon", go.transform, new Vector3(-0.9f, 0.3f, 0f));
		// The template gets its own fader and a color-changing pulse, and it is left out of the
		// faders list below.
		HudFader(hud.lifeIconTemplate);
		HudPulse(hud.lifeIconTemplate).changeColor = true;
		// Clear, as the HUD starts: only its copies fade in.
		hud.lifeIconTemplate.renderer.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
		// One line of two columns, each icon 0.1 square, which fits the two icons that hold four
		// health points.
		hud.lifeIconLines = 1;
		hud.lifeIconColumns = 2;
		hud.lifeIconSize = new Vector2(0.1f, 0.1f);
		hud.fullLifeTexture = Build.Tex("HealthFull");
		hud.semiLifeTexture = Build.Tex("HealthHalf");
		hud.healthTarget = hud.lifeIconTemplate.transform;
		// Parented to the HUD root rather than to an icon, unlike the other emitters.
		hud.healthEmitter = Emitter("HealthParticles", go.transform);

		// Centered at the top with its renderer off at the start; SceneInfo holds that renderer
		// through timerRenderers.
		TextMesh timer = HudText("Timer", go.transform, new Vector3(0f, 0.52f, 0f));
		timer.gameObject.AddComponent<HUDShowTimer>().text = timer;
		timer.renderer.enabled = false;
		info.timerRenderers = new Renderer[] { timer.renderer };

		// Seven faders, one for each piece built above except the health template, which has its
		// own.
		hud.faders = new Fader[]
		{
			HudFader(riceIcon), HudFader(hud.riceCountText.gameObject), HudFader(livesIcon), HudFader(hud.livesCountText.gameObject),
			HudFader(ammoIcon), HudFader(hud.secondaryAmmoText.gameObject), HudFader(timer.gameObject)
		};

		// The trail template: a GUITrail driving a WeaponTrail 0.05 wide and lasting 0.3 seconds,
		// with a small icon quad riding on it.
		GameObject trail = Build.Obj("Trail", go.transform);
		hud.trailTemplate = trail.AddComponent<GUITrail>();
		hud.trailTemplate.trail = trail.AddComponent<WeaponTrail>();
		hud.trailTemplate.trail.material = Build.Mat();
		hud.trailTemplate.trail.trailSize = 0.05f;
		hud.trailTemplate.trail.duration = 0.3f;
		hud.trailTemplate.otherRenderer = HudIcon("TrailIcon", trail.transform, Vector3.zero).renderer;
		// One texture for each kind of pickup trail: SeY, health, lives and weapons.
		hud.seyTrailTexture = Build.Tex("SeYTrail");
		hud.healthTrailTexture = Build.Tex("HealthTrail");
		hud.lifeTrailTexture = Build.Tex("LifeTrail");
		hud.weaponTrailTexture = Build.Tex("WeaponTrail");
		// Anchoring runs last, after every piece has its local position, and groups the pieces by
		// the corner or edge of the screen they belong to.
		AnchorHud(go.transform, TextAnchor.UpperLeft, riceIcon.transform, hud.riceCountText.transform, livesIcon.transform, hud.livesCountText.transform, hud.lifeIconTemplate.transform);
		AnchorHud(go.transform, TextAnchor.UpperRight, ammoIcon.transform, hud.secondaryAmmoText.transform);
		AnchorHud(go.transform, TextAnchor.UpperCenter, timer.transform);
		return hud;
	}

	static void BuildAchievementPopup(Transform guiCamera)
	{
		// Rests at y -0.45, one unit in front of the GUI camera, the same height its animation
		// holds.
		GameObject go = Build.Obj("AchievementPopup", guiCamera, new Vector3(0f, -0.45f, 1f));
		HUDShowAchievement popup = go.AddComponent<HUDShowAchievement>();
		popup.iconRenderer = HudIcon("Icon", go.transform, new Vector3(-0.3f, 0f, 0f)).renderer;
		popup.titleText = HudText("Title", go.transform, new Vector3(-0.2f, 0.02f, 0f));
		// Rises into view from under the screen's bottom, stays two seconds and goes back down.
		AnimationClip appear = new AnimationClip();
		appear.name = "AchievementAppear";
		// Keys: -0.75 at 0, up to -0.45 by 0.5 s, held until 2.5 s, back to -0.75 by 2.9 s; the
		// last key at 3 s makes the clip three seconds long.
		appear.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0f, -0.75f), new Keyframe(0.5f, -0.45f),
			new Keyframe(2.5f, -0.45f), new Keyframe(2.9f, -0.75f), new Keyframe(3f, -0.75f)));
		popup.appearAnimation = Build.Anim(go, appear);
		// Reads the clip back by the name set above, so that name and this lookup must stay equal.
		popup.appearAnimation.clip = popup.appearAnimation["AchievementAppear"].clip;
	}

	// The pause menu: resume, options, main menu (achievements when the game has social features)
	// and quit, with their questions. AddPauseScreens adds the options and achievements screens.
	static void BuildPauseMenu(Transform menus)
	{
		GameObject go = Build.Obj("PauseMenu", menus);
		PauseMenu menu = go.AddComponent<PauseMenu>();
		// menuParent sits one unit in front of the main camera, under the Menus root.
		menu.menuParent = Build.Obj("MenuParent", menus, new Vector3(0f, 0f, 1f)).transform;
		menu.demoQuad = Build.Obj("DemoQuad", menus, new Vector3(0.3f, -0.2f, 1f));
		Build.Quad(menu.demoQuad);

		// The first screen and the menu point at each other.
		MenuScreenPause screen = Build.Make<MenuScreenPause>("PauseScreen", go.transform);
		screen.currentMenu = menu;
		menu.firstScreen = screen;
		// Entries step down by 0.05 from y 0.1, and param 1 to 4 tells them apart: resume,
		// options, main menu, quit.
		MenuElement resume = Item<MenuElement>("Resume", screen.transform, 0.1f, IdResume, "RESUME");
		resume.param = 1;
		MenuElement options = Item<MenuElement>("Options", screen.transform, 0.05f, IdOptions, "OPTIONS");
		options.param = 2;
		screen.mainMenuButton = Item<MenuElement>("MainMenu", screen.transform, 0f, IdMainMenu, "MAIN MENU");
		screen.mainMenuButton.param = 3;
		screen.quitButton = Item<MenuElement>("Quit", screen.transform, -0.05f, IdQuit, "QUIT");
		screen.quitButton.param = 4;
		Column(resume, options, screen.mainMenuButton, screen.quitButton);
		screen.firstElement = resume;
		screen.mainMenuPopup = Popup("MainMenuPopup", screen.transform, IdMainMenuQuestion, "BACK TO THE MAIN MENU?", true);
		// With social features (always here) the quit entry reads MAIN MENU and its answer goes there.
		screen.quitPopup = Popup("QuitPopup", screen.transform, IdMainMenuQuestion, "BACK TO THE MAIN MENU?", true);
		AddPauseScreens(screen);
		// Last, after AddPauseScreens: deactivates the screen with its entries and both popups, so
		// the menu starts hidden.
		screen.gameObject.SetActiveRecursively(false);
	}

	// Dialogs: the bubble that types the lines out, and the prompt shown over someone to talk to.
	static void BuildDialogManager(Transform root, HUDShowCollectibleCount hud)
	{
		DialogManager dialogs = Build.Make<DialogManager>("DialogManager", root);
		dialogs.hud = hud;
		// The two colors the dialog lines can take: white and (1, 0.85, 0.3).
		dialogs.availableColors = new Color[] { Color.white, new Color(1f, 0.85f, 0.3f) };
		dialogs.canTalk = Build.Text("CanTalk", root, "!").gameObject;
		// The talk prompt, and below it the bubble's background and next indicator, all start
		// inactive.
		dialogs.canTalk.SetActiveRecursively(false);

		DialogBubble bubble = Build.Make<DialogBubble>("DialogBubble", root);
		bubble.background = Build.Obj("Background", bubble.transform);
		Build.Quad(bubble.background);
		bubble.bgAppearClip = Build.Clip("BubbleAppear", 0.3f);
		bubble.bgDisappearClip = Build.Clip("BubbleDisappear", 0.2f);
		// Both clips, 0.3 and 0.2 seconds long, go on the background's Animation.
		Build.Anim(bubble.background, bubble.bgAppearClip, bubble.bgDisappearClip);
		bubble.background.SetActiveRecursively(false);
		bubble.nextIndicator = Build.Text("Next", bubble.transform, ">").gameObject;
		bubble.nextIndicator.SetActiveRecursively(false);
		bubble.textMesh = Build.Text("Text", bubble.transform, "");
		bubble.textMesh.characterSize = 0.5f;
		// The text's box, from a little left of the speaker: some forty-five letters a row, five rows.
		bubble.bounds = new Rect(-2f, -4f, 18f, 4f);
		dialogs.bubble = bubble;
	}

	// The player: PlayerManager and its managers on the root, the walking controller (tagged
	// Player) carrying the graphic root, and the body that swings on the grappling rope.
	static PlayerManager BuildPlayer(Transform root, CameraTraveling traveling)
	{
		// The walking controller and the swinging body both use the Player layer and carry the
		// Player tag.
		int playerLayer = Layer("Player");
		GameObject go = Build.Obj("Player", root);
		PlayerManager pm = go.AddComponent<PlayerManager>();
		AxeManager axes = go.AddComponent<AxeManager>();
		FightManager fight = go.AddComponent<FightManager>();
		HitTargetManager targets = go.AddComponent<HitTargetManager>();
		// Touch controls on a phone, keys and pads elsewhere.
		CharacterControls controls;
		// The attack and grappling masks are the same in both branches; only the component type
		// differs.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			CharacterControlsiPhone touch = go.AddComponent<CharacterControlsiPhone>();
			touch.attackMask = Mask("Ennemy");
			touch.grappinMask = Mask("Default", "SolidPlatform", "Ennemy");
			controls = touch;
		}
		else
		{
			CharacterControlsDesktop desktop = go.AddComponent<CharacterControlsDesktop>();
			desktop.attackMask = Mask("Ennemy");
			desktop.grappinMask = Mask("Default", "SolidPlatform", "Ennemy");
			controls = desktop;
		}
		SoundBankPlayer sounds = go.AddComponent<SoundBankPlayer>();
		// Matches the Player collection in BuildGameSound; Quotes, the controller, FightManager
		// and PlayerManager all share this one player.
		sounds.bankName = "Player";
		go.AddComponent<Quotes>().soundBank = sounds;

		// The walking controller: feet at its origin.
		GameObject controllerObject = Build.Obj("Controller", go.transform);
		controllerObject.tag = "Player";
		controllerObject.layer = playerLayer;
		CharacterController cc = controllerObject.AddComponent<CharacterController>();
		cc.height = PlayerHeight;
		cc.radius = PlayerRadius;
		// Center y is 1.6 / 2 = 0.8, so the capsule runs from 0 to 1.6 and its bottom lies at the
		// object's origin.
		cc.center = new Vector3(0f, PlayerHeight / 2f, 0f);
		PlatformerControllerKokeshi controller = controllerObject.AddComponent<PlatformerControllerKokeshi>();
		controllerObject.AddComponent<PlatformerPush>();
		controller.soundBank = sounds;
		controller.crouchMask = Mask("Default", "SolidPlatform");
		controller.movingPlatformMask = Mask("SolidPlatform", "ActivePlatform");
		// A CapsuleCollider on its own layer, with the same height, radius and center as the
		// CharacterController, held by the controller as hackCollider.
		GameObject hack = Build.Obj("CharacterControllerHack", controllerObject.transform);
		hack.layer = Layer("CharacterControllerHack");
		controller.hackCollider = hack.AddComponent<CapsuleCollider>();
		controller.hackCollider.height = PlayerHeight;
		controller.hackCollider.radius = PlayerRadius;
		controller.hackCollider.center = cc.center;

		// The graphic root: the animated body, the axes in its hands, where the camera looks.
		GameObject playerRoot = Build.Obj("PlayerRoot", controllerObject.transform);
		controller.playerRoot = playerRoot.transform;
		// The player's sounds come from the graphic root, which goes with him on foot and on the rope.
		sounds.audioSource = playerRoot.transform;
		// The clip names must match the strings used below: idle1 and idle2 for idles, atk, atk2
		// and atk3 for ground combos, turnatk and turnatk2 for rope combos.
		controller._animation = Build.Anim(playerRoot,
			Build.Clip("idle0", 2f), Build.Clip("idle1", 2.5f), Build.Clip("idle2", 3f), Build.Clip("idle4_new", 2f),
			Build.Clip("up", 0.3f), Build.Clip("hide", 0.5f), Build.Clip("walklow", 1f), Build.Clip("walk", 0.8f),
			Build.Clip("run", 0.6f), Build.Clip("jump", 0.6f), Build.Clip("jumpgrapin", 0.7f), Build.Clip("chute", 1f),
			Build.Clip("atk", 0.5f), Build.Clip("atk2", 0.5f), Build.Clip("atk3", 0.6f), Build.Clip("turnatk", 0.9f),
			Build.Clip("turnatk2", 0.9f));
		// Only idle1 and idle2 are listed as idle animations, each playable facing either way and
		// each with a sound of the same name.
		controller.idleAnimations = new PlatformerControllerKokeshi.IdleAnimation[] { IdleMove("idle1"), IdleMove("idle2") };
		playerRoot.AddComponent<FightAnimationSetup>();
		// Animation messages are passed on to the Player root, where the managers live.
		playerRoot.AddComponent<FightAnimationProxy>().messagesTarget = go;
		// Centered at 0.8 and scaled 0.8 by 1.6, the quad covers the capsule's outline.
		GameObject body = Build.Obj("Body", playerRoot.transform, new Vector3(0f, PlayerHeight / 2f, 0f));
		body.transform.localScale = new Vector3(2f * PlayerRadius, PlayerHeight, 1f);
		pm.hitRenderers = new Renderer[] { Build.Quad(body) };
		// One unit above the feet; CameraTraveling is pointed at it at the end of this method.
		Transform cameraTarget = Build.Obj("CameraTarget", playerRoot.transform, new Vector3(0f, 1f, 0f)).transform;
		controller.bonusOrigin = Build.Obj("BonusOrigin", playerRoot.transform, new Vector3(0.8f, 1.1f, 0f)).transform;
		controller.smokeTrail = Emitter("SmokeTrail", playerRoot.transform);

		// Axe 0 swings level, axe 1 down in front (the events of FightAnimationSetup name them).
		axes.axes = new Axe[] { NewAxe(playerRoot.transform, 0, new Vector3(0.3f, 1.1f, 0f), Quaternion.Euler(0f, 180f, 0f)), NewAxe(playerRoot.transform, 1, new Vector3(0.3f, 0.9f, 0f), Quaternion.Euler(0f, 180f, 30f)) };
		// One trail per axe, at the same index; with updateAutomaticaly off, the trails do not
		// advance on their own.
		pm.trails = new WeaponTrail[axes.axes.Length];
		for (int i = 0; i < axes.axes.Length; i++)
		{
			WeaponTrail trail = axes.axes[i].axe.gameObject.AddComponent<WeaponTrail>();
			trail.updateAutomaticaly = false;
			trail.material = Build.Mat();
			trail.trailDirection = Vector3.left;
			trail.trailSize = 0.6f;
			trail.duration = 0.2f;
			pm.trails[i] = trail;
		}
		axes.controls = controls;
		axes.ropeMaterial = Build.Mat();
		axes.grappinCollisionMask = Mask("Default", "SolidPlatform", "Ennemy");
		// The chain sound loops from an AudioSource on the Player root.
		axes.chainSource = Build.Source(go);
		axes.chainSource.clip = Build.Sound("Chain");
		axes.chainSource.loop = true;

		// The swinging body, used while hanging from the grappling rope.
		GameObject physic = Build.Obj("Physic", go.transform);
		physic.tag = "Player";
		physic.layer = playerLayer;
		Rigidbody physicBody = physic.AddComponent<Rigidbody>();
		physicBody.mass = 1f;
		// Same capsule as the controller, so switching between walking and swinging keeps the
		// collision size; the body starts inactive.
		CapsuleCollider capsule = physic.AddComponent<CapsuleCollider>();
		capsule.height = PlayerHeight;
		capsule.radius = PlayerRadius;
		capsule.center = cc.center;
		physic.SetActiveRecursively(false);

		fight.soundBank = sounds;
		fight.axeManager = axes;
		// The player mask also covers Default and SolidPlatform, while the enemy mask covers only
		// Ennemy.
		fight.ennemyMask = Mask("Ennemy");
		fight.playerMask = Mask("Ennemy", "Default", "SolidPlatform");
		// Names and speeds pair by index, so each speed array must be as long as its name array:
		// three ground combos, two rope combos.
		fight.comboAnimations = new string[] { "atk", "atk2", "atk3" };
		fight.comboAnimationSpeed = new float[] { 1f, 1f, 1f };
		fight.grappinComboAnimations = new string[] { "turnatk", "turnatk2" };
		fight.grappinComboAnimationSpeed = new float[] { 1f, 1f };
		fight.controls = controls;
		fight.playerAnimation = controller._animation;
		fight.targetManager = targets;
		// Area 0.8 for the shuriken and 3.3 for the contact bomb, passed into each template.
		fight.secondaryWeapons = new FightManager.SecondaryWeaponStatus[]
		{
			WeaponStatus(Weapons.SHURIKEN, targets, 0.8f),
			WeaponStatus(Weapons.CONTACT_BOMB, targets, 3.3f)
		};

		// Built through Engine.BuildAsset with a null parent, outside the Game root.
		targets.kanjis = Engine.BuildAsset(() =>
		{
			GameObject kanjis = Build.Obj("FightKanjis", null);
			kanjis.AddComponent<FightKanjis>();
			Emitter("Kanjis", kanjis.transform);
			return kanjis;
		});

		// The hit flash is 0 at the start, full at 0.2 s and back to 0 at 1 s.
		pm.hitColorAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(1f, 0f));
		pm.cameraTraveling = traveling;
		pm.soundBank = sounds;
		pm.screenFader = traveling.fullScreenFader;
		pm.controls = controls;
		pm.targetManager = targets;
		pm.fightManager = fight;
		pm.controller = controller;
		pm.axeManager = axes;
		pm.physicParent = physic;
		pm.controllerParent = controllerObject;
		pm.playerRoot = playerRoot;
		// 2.5 above the root, over the head of the 1.6-high player.
		GameObject important = Build.Obj("ImportantCollectible", go.transform, new Vector3(0f, 2.5f, 0f));
		pm.importantCollectibleParent = important.transform;
		pm.importantCollectibleAnimation = Build.Anim(important, Build.Clip("ImportantCollectible", 2f));
		pm.importantCollectibleAnimation.clip = pm.importantCollectibleAnimation["ImportantCollectible"].clip;
		pm.waterSurfaceSplash = Emitter("WaterSplash", go.transform).gameObject;

		// Set last, once cameraTarget exists under the graphic root.
		traveling.target = cameraTarget;
		return pm;
	}

	static PlatformerControllerKokeshi.IdleAnimation IdleMove(string name)
	{
		PlatformerControllerKokeshi.IdleAnimation a = new PlatformerControllerKokeshi.IdleAnimation();
		a.animationName = name;
		a.left = true;
		a.right = true;
		a.sound = Build.Sound(name);
		return a;
	}

	// An axe in a hand of the graphic root; the axe points along its local -x.
	static Axe NewAxe(Transform playerRoot, int index, Vector3 hand, Quaternion rotation)
	{
		Axe axe = new Axe();
		axe.axeParent = Build.Obj("Hand" + index, playerRoot, hand).transform;
		axe.axeParent.localRotation = rotation;
		axe.axe = Build.Obj("Axe" + index, axe.axeParent).transform;
		axe.axe.localRotation = Quaternion.identity;
		// The blade sits 0.6 along -x, the direction the axe points.
		Build.Quad(Build.Obj("Blade", axe.axe, new Vector3(-0.6f, 0f, 0f)));
		axe.axeHeight = 1.4f;
		// Each axe gets its own BodyAttach at (0, 1, 0), used as both its body attach point and
		// its graphic attach point.
		axe.axeBodyAttach = Build.Obj("BodyAttach" + index, playerRoot, new Vector3(0f, 1f, 0f)).transform;
		axe.axeGraphicBodyAttach = axe.axeBodyAttach;
		axe.ropeBackShader = Shader.Find("Rope/Back");
		axe.ropeFrontShader = Shader.Find("Rope/Front");
		return axe;
	}

	// A secondary weapon: its template, a prefab, is thrown from the launch origin
	// (FightManager.SecondaryFight).
	static FightManager.SecondaryWeaponStatus WeaponStatus(Weapons type, HitTargetManager targets, float area)
	{
		FightManager.SecondaryWeaponStatus status = new FightManager.SecondaryWeaponStatus();
		status.type = type;
		// Each call builds its own template, and the lambda captures this call's type, targets and
		// area.
		status.template = Engine.BuildAsset(() =>
		{
			GameObject go = Build.Obj(type.ToString(), null);
			// Both secondary weapons use the shuriken layer.
			go.layer = Layer("shuriken");
			go.AddComponent<Rigidbody>();
			go.AddComponent<SphereCollider>().radius = 0.15f;
			Build.Source(go);
			LaunchBomb weapon = go.AddComponent<LaunchBomb>();
			weapon.speed = 12f;
			weapon.launchHeight = 0.3f;
			weapon.hitManager = targets;
			weapon.area = area;
			// The sound name follows the enum name, e.g. SHURIKENExplosion or
			// CONTACT_BOMBExplosion.
			weapon.explosionSound = Build.Sound(type + "Explosion");
			weapon.bombMesh = Build.Obj("Mesh", go.transform);
			Build.Quad(weapon.bombMesh);
			weapon.explosion = Emitter("Explosion", go.transform);
			weapon.explosion.gameObject.AddComponent<ParticleAnimator>();
			return weapon;
		});
		return status;
	}

	// ---- the level scenes ----

	static void BuildLevel(LevelNames level)
	{
		// The root takes the enum name as its own and a camera distance of 10.
		EditableLevel root = Build.Make<EditableLevel>(level.ToString(), null);
		root.level = level;
		root.cameraDistance = 10f;
		// Game over and both endings get their own small scenes; every other level gets the shared
		// test layout plus its enemies.
		if (level == LevelNames.WLD9_0_GAME_OVER)
		{
			BuildGameOver(root);
		}
		else if (level == LevelNames.WLD9_END_LOOSE || level == LevelNames.WLD9_END_WIN)
		{
			BuildEnding(root);
		}
		else
		{
			BuildTestLevel(root);
			AddEnemies(level, root);
		}
		// Every hook runs for every level, game over and endings included, in this fixed order, so
		// each hook sees what earlier ones added.
		AddLayout(level, root);
		AddCombat(level, root);
		AddBosses(level, root);
		AddTraps(level, root);
		AddSwitches(level, root);
		AddDialogs(level, root);
		AddCutscenes(level, root);
		AddWater(level, root);
		AddLevelEnd(level, root);
		AddTouch(level, root);
		AddLife(level, root);
	}

	// A solid box of scenery (x, y: its lower left corner; the level plane is z = 0).
	public static GameObject Block(string name, Transform parent, float x, float y, float width, float height)
	{
		// Corner to center: Floor (-12, -1, 70, 1) gets center (23, -0.5), spans x -12 to 58 and
		// has its top at y 0; the depth is always 4.
		GameObject go = Build.Obj(name, parent, new Vector3(x + width / 2f, y + height / 2f, 0f));
		go.transform.localScale = new Vector3(width, height, 4f);
		Build.Quad(go);
		// A unit box in local space, which the scale stretches to the block's size.
		Build.Box(go, Vector3.one, false);
		return go;
	}

	static EditableLevel.CameraBoundaries CameraZone(float x, float y, float width, float height)
	{
		EditableLevel.CameraBoundaries zone = new EditableLevel.CameraBoundaries();
		zone.bounds = new Rect(x, y, width, height);
		zone.realBounds = true;
		zone.realBoundsDepth = 0f;
		return zone;
	}

	static Transform Spawn(EditableLevel root, Vector3 position)
	{
		// Replaces any earlier spawn point; each scene builder calls this once.
		root.spawnPoint = Build.Obj("SpawnPoint", root.transform, position).transform;
		return root.spawnPoint;
	}

	// The shared test level, left to right: the spawn, two SeY and a coin, a low ceiling to crouch
	// under, a moving platform with a 1-up above it, a checkpoint, health and shuriken pickups, an
	// enemy patrolling its zone, someone to talk to, the level end. Two camera zones.
	static void BuildTestLevel(EditableLevel root)
	{
		Transform t = root.transform;
		// The spawn is 1 above the floor's top at y 0.
		Spawn(root, new Vector3(0f, 1f, 0f));
		Block("Floor", t, -12f, -1f, 70f, 1f);
		Block("LeftWall", t, -11f, 0f, 1f, 12f);
		Block("RightWall", t, 56f, 0f, 1f, 12f);
		// The gap under it is 1.2 high: less than the 1.6-high player, more than the 0.8-high
		// crouched one.
		Block("Ceiling", t, 8f, 1.2f, 4f, 1.8f);

		// The zones meet at x 26 (-10 + 36), and each is open on the side where it meets the
		// other.
		EditableLevel.CameraBoundaries start = CameraZone(-10f, -2f, 36f, 14f);
		start.openRight = true;
		EditableLevel.CameraBoundaries end = CameraZone(26f, -2f, 30f, 14f);
		end.openLeft = true;
		root.cameraBoundaries = new EditableLevel.CameraBoundaries[] { start, end };

		MovingPlatform platform = Build.Make<MovingPlatform>("MovingPlatform", t);
		// Top at 2.25 + 0.25 = 2.5; the x offsets of -2 and 2 move it between x 16 and 20, with
		// travelTime 2 and pauseTime 1.
		platform.transform.localPosition = new Vector3(18f, 2.25f, 0f);
		platform.transform.localScale = new Vector3(3f, 0.5f, 2f);
		Build.Quad(platform.gameObject);
		Build.Box(platform.gameObject, Vector3.one, false);
		Build.Kinematic(platform.gameObject);
		platform.isKinematic = true;
		platform.material = ElementMaterial.Wood;
		platform.dangerZones = new GameObject[0];
		platform.xOffset = new Vector2(-2f, 2f);
		platform.yOffset = Vector2.zero;
		platform.travelTime = 2f;
		platform.pauseTime = 1f;

		CheckPoint checkpoint = Build.Make<CheckPoint>("CheckPoint", t);
		checkpoint.transform.localPosition = new Vector3(24f, 1.5f, 0f);
		Build.Box(checkpoint.gameObject, new Vector3(1f, 3f, 4f), true);
		root.checkpoints = new CheckPoint[] { checkpoint };

		Pickup("SeY1", t, new Vector3(4f, 0.8f, 0f), Collectible.CollectibleType.Sey);
		Pickup("SeY2", t, new Vector3(5.5f, 0.8f, 0f), Collectible.CollectibleType.Sey);
		Pickup("Coin", t, new Vector3(14f, 0.8f, 0f), Collectible.CollectibleType.Coin);
		// The 1-up at y 3.7 floats 1.2 above the platform's top.
		Pickup("OneUp", t, new Vector3(18f, 3.7f, 0f), Collectible.CollectibleType.Life);
		Pickup("Health", t, new Vector3(27f, 0.8f, 0f), Collectible.CollectibleType.Health);
		Pickup("Shurikens", t, new Vector3(29f, 0.8f, 0f), Collectible.CollectibleType.SecondaryWeapon).ammunitionType = Weapons.SHURIKEN;

		// The enemy at x 34 patrols Rect(30, -1, 8, 6), which covers x 30 to 38 and y -1 to 5.
		GiveDrop(BuildPicanno(t, new Vector3(34f, 0f, 0f), new Rect(30f, -1f, 8f, 6f)), t);
		BuildNpc(t, new Vector3(42f, 0f, 0f));

		LevelEnd levelEnd = Build.Make<LevelEnd>("LevelEnd", t);
		// A trigger at x 50; the end and going-away positions at 53 and 55 both lie before the
		// right wall at 56.
		levelEnd.transform.localPosition = new Vector3(50f, 1.5f, 0f);
		Build.Box(levelEnd.gameObject, new Vector3(1f, 3f, 4f), true);
		levelEnd.endOnTrigger = true;
		levelEnd.directEnd = true;
		levelEnd.endPosition = Build.Obj("EndPosition", t, new Vector3(53f, 0f, 0f)).transform;
		levelEnd.goingAwayPosition = Build.Obj("GoingAwayPosition", t, new Vector3(55f, 0f, 0f)).transform;

		BuildLevelBegin(root);
	}

	static Collectible Pickup(string name, Transform parent, Vector3 position, Collectible.CollectibleType type)
	{
		Collectible c = Build.Make<Collectible>(name, parent);
		c.transform.localPosition = position;
		c.transform.localScale = Vector3.one * 0.6f;
		Build.Quad(c.gameObject);
		c.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		c.collectibleType = type;
		// Five ammunition for a weapon pickup, one of anything else.
		c.count = type == Collectible.CollectibleType.SecondaryWeapon ? 5 : 1;
		// The sound name follows the pickup's name: SeY1 gives SeY1Pickup.
		c.clip = Build.Sound(name + "Pickup");
		c.forceOrientation = true;
		return c;
	}

	// One simple enemy: it patrols its zone, two move clips in turn, and dies at once.
	static Picanno BuildPicanno(Transform parent, Vector3 position, Rect zone)
	{
		GameObject go = Build.Obj("Picanno", parent, position);
		go.layer = Layer("Ennemy");
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		go.AddComponent<CustomCharacterController>();
		// A one-unit box raised by 0.5, so its bottom lies at the enemy's origin.
		Build.Box(go, new Vector3(1f, 1f, 1f), false).center = new Vector3(0f, 0.5f, 0f);
		Animation anim = Build.Anim(go, Build.Clip("idle", 1f), Build.Clip("move", 1.2f), Build.Clip("move2", 0.8f), Build.Clip("die", 0.5f));
		SoundBankPlayer sounds = go.AddComponent<SoundBankPlayer>();
		sounds.bankName = "Enemy";
		Picanno enemy = go.AddComponent<Picanno>();
		enemy._animation = anim;
		enemy.soundBank = sounds;
		enemy.material = ElementMaterial.Wood;
		// Sized by the number of Weapons values and indexed by (int)w, so every listed weapon is
		// marked usable against it and any other stays false.
		enemy.enabledWeapons = new bool[Enum.GetValues(typeof(Weapons)).Length];
		foreach (Weapons w in new Weapons[] { Weapons.AXE, Weapons.SHURIKEN, Weapons.HAMMER, Weapons.CONTACT_BOMB, Weapons.GRAPPIN, Weapons.HAMMER_ZONE })
		{
			enemy.enabledWeapons[(int)w] = true;
		}
		// DYING and DEAD share the die clip.
		enemy.statuses = new Enemy.StatusConfig[]
		{
			EnemyStatus("IDLE", anim, "idle"), EnemyStatus("MOVING", anim, "move"), EnemyStatus("MOVING2", anim, "move2"),
			EnemyStatus("DYING", anim, "die"), EnemyStatus("DEAD", anim, "die")
		};
		enemy.allowedRect = zone;
		enemy.speed = 2f;
		enemy.maxHealth = 2;
		enemy.movementDirection = new Vector2(1f, 0f);
		enemy.enemyCheckMask = Mask("Ennemy");
		enemy.drops = new Enemy.DropInfo[0];
		enemy.shields = new GameObject[0];
		enemy.shieldsDangerZones = new GameObject[0];
		enemy.rotationParent = Build.Obj("Graphics", go.transform).transform;
		Build.Quad(Build.Obj("Body", enemy.rotationParent, new Vector3(0f, 0.5f, 0f)));
		GameObject danger = Build.Obj("DangerZone", go.transform, new Vector3(0f, 0.5f, 0f));
		// The danger trigger, 1.6 wide, is wider than the one-unit body.
		Build.Box(danger, new Vector3(1.6f, 0.8f, 1f), true);
		enemy.dangerZones = new GameObject[] { danger };
		enemy.deathParticles = Emitter("DeathParticles", go.transform);
		enemy.deathSound = Build.Sound("PicannoDeath");
		return enemy;
	}

	static Enemy.StatusConfig EnemyStatus(string name, Animation anim, string clip)
	{
		Enemy.StatusConfig s = new Enemy.StatusConfig();
		s.name = name;
		// anim[clip] is null when no clip of that name was added, and reading .clip from it then
		// throws NullReferenceException; every name passed in BuildPicanno matches a clip added
		// there.
		s.animationClip = anim[clip].clip;
		return s;
	}

	// Someone who speaks two lines when the player comes near.
	static NPC BuildNpc(Transform parent, Vector3 position)
	{
		NPC npc = Build.Make<NPC>("NPC", parent);
		npc.transform.localPosition = position;
		Build.Quad(Build.Obj("Body", npc.transform, new Vector3(0f, 0.8f, 0f)));
		// The trigger is 4 wide and 3 high, raised 1.5, so it spans y 0 to 3 around the NPC.
		Build.Box(npc.gameObject, new Vector3(4f, 3f, 4f), true).center = new Vector3(0f, 1.5f, 0f);
		npc.autoTrigger = true;
		npc.dialog = new Dialog();
		npc.dialog.lines = new Dialog.DialogLine[] { StoryLine(IdNpcLine1, 1), StoryLine(IdNpcLine2, 1) };
		return npc;
	}

	// The level's title and name, faded in and out over the screen as the level starts.
	static void BuildLevelBegin(EditableLevel root)
	{
		LevelBegin begin = Build.Make<LevelBegin>("LevelBegin", root.transform);
		// GUIText positions are in viewport units, so x 0.5 is mid-screen, with the title at 0.6
		// above the name at 0.5; the title starts as the enum name, the name as empty text.
		begin.titleFader = LevelBeginText("Title", begin.transform, new Vector3(0.5f, 0.6f, 0f), LevelTitleId(root.level), root.level.ToString());
		begin.nameFader = LevelBeginText("Name", begin.transform, new Vector3(0.5f, 0.5f, 0f), LevelTitleId(root.level) + 1, "");
	}

	static GUITextFader LevelBeginText(string name, Transform parent, Vector3 viewportPosition, int id, string text)
	{
		GUIText guiText = Build.Make<GUIText>(name, parent);
		guiText.transform.localPosition = viewportPosition;
		guiText.anchor = TextAnchor.MiddleCenter;
		guiText.text = text;
		LocalizedGUIText localized = guiText.gameObject.AddComponent<LocalizedGUIText>();
		localized.stringId = id;
		localized.UCWord = true;
		GUITextFader fader = guiText.gameObject.AddComponent<GUITextFader>();
		fader.fadeTime = 0.5f;
		return fader;
	}

	// After the last life: the player stands still while the game over cutscene plays; it stops
	// for the countdown, any key retries the level, else the main menu comes back.
	static void BuildGameOver(EditableLevel root)
	{
		Transform t = root.transform;
		Spawn(root, new Vector3(0f, 1f, 0f));
		Block("Floor", t, -10f, -1f, 20f, 1f);
		root.cameraBoundaries = new EditableLevel.CameraBoundaries[] { CameraZone(-10f, -2f, 20f, 14f) };

		Cutscene cutscene = Build.Make<Cutscene>("GameOverCutscene", t);
		cutscene.startOnTrigger = false;
		cutscene.playerControl = true;
		cutscene.playerTransform = Build.Obj("PlayerPosition", t, new Vector3(0f, 0f, 0f)).transform;
		// Ten behind the plane, matching the root's cameraDistance of 10, and 2 up.
		cutscene.cameraTransform = Build.Obj("CameraPosition", t, new Vector3(0f, 2f, -10f)).transform;
		GameObject animated = Build.Obj("GameOverAnimation", t);
		// An 8-second clip on its own object.
		cutscene.animationClip = Build.Clip("GameOver", 8f);
		cutscene.anim = Build.Anim(animated, cutscene.animationClip);
		cutscene.playerAnimationProxy = animated.AddComponent<PlayerAnimationProxy>();
		cutscene.genericAnimationProxy = animated.AddComponent<GenericAnimationProxy>();
		cutscene.genericAnimationProxy.childAnimations = new Animation[0];
		root.beginningCutscene = cutscene;

		GameOverMenu menu = Build.Make<GameOverMenu>("GameOverMenu", t);
		// The menu and the root both reference this same cutscene.
		menu.beginningCutscene = cutscene;
		menu.menu = menu.transform;
		TextMesh press = Build.Text("PressAKey", menu.transform, "PRESS ANY KEY");
		press.transform.localPosition = new Vector3(0f, 4f, 0f);
		LocalizedTextMesh localized = press.gameObject.AddComponent<LocalizedTextMesh>();
		localized.stringId = IdPressAnyKey;
		localized.UCWord = true;
		menu.pressAKey = press.gameObject;
		menu.countDown = Build.Text("CountDown", menu.transform, "");
		menu.countDown.transform.localPosition = new Vector3(0f, 3f, 0f);
	}

	// The credits after the last level, with the sentence of the ending the player reached.
	static void BuildEnding(EditableLevel root)
	{
		Transform t = root.transform;
		Spawn(root, new Vector3(0f, 1f, 0f));
		Block("Floor", t, -10f, -1f, 20f, 1f);
		root.cameraBoundaries = new EditableLevel.CameraBoundaries[] { CameraZone(-10f, -2f, 20f, 14f) };

		Credits credits = Build.Make<Credits>("Credits", t);
		credits.scrollParent = Build.Obj("Scroll", credits.transform).transform;
		// Only the credits caption scrolls; the two sentences sit on the Credits object itself.
		Caption("Credits", credits.scrollParent, IdCredits, "CREDITS").transform.localPosition = new Vector3(0f, -1f, 0f);
		// Each sentence fades through a HudFader over 0.5 seconds, the win one in winFaders and
		// the loose one in looseFaders.
		credits.winFaders = new Fader[] { HudFader(Caption("WinSentence", credits.transform, IdWinSentence, "YOU WIN").gameObject) };
		credits.looseFaders = new Fader[] { HudFader(Caption("LooseSentence", credits.transform, IdLooseSentence, "YOU LOSE").gameObject) };
	}
}
