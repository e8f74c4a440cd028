// The start: the main menu scene. The MainMenu object (with the intro VideoPlayer it listens to),
// the cameras, the full screen fader, the menu music and every menu screen with its elements,
// captions and popups. Screens are saved hidden: the menu shows them one at a time.
using UnityEngine;

public static partial class Scenes
{
	// The param of elements that the screen's ElementValidated lets pass (popup answers, back).
	const int NoAction = 99;

	// Caption ids in Data/<lang>.xml chosen for the menu (the code itself uses 601/602 for the
	// slot captions, 801 for a locked chapter, 211-215 for quality names, 420-422 for pad names,
	// 2001 for the achievements button and 111000 + KeyCode for key names).
	const int IdOptions = 3004;
	const int IdQuit = 3005;
	const int IdQuitQuestion = 3101;
	const int IdPleaseWait = 3102;
	const int IdYes = 3000;
	const int IdNo = 3001;
	const int IdContinue = 3007;
	const int IdChapterSelect = 3104;
	const int IdDeleteSlot = 3105;
	const int IdDeleteQuestion = 3106;
	const int IdBack = 3002;
	const int IdPlay = 3604;
	const int IdEnemies = 3600;
	const int IdSey = 3601;
	const int IdTime = 3602;
	const int IdTotalSey = 3605;
	const int IdDisplay = 3300;
	const int IdAudio = 3301;
	const int IdControls = 3302;
	const int IdLanguage = 3303;
	const int IdResolution = 3401;
	const int IdQuality = 3400;
	const int IdFullScreen = 3402;
	const int IdApply = 3003;
	const int IdApplyQuestion = 3403;
	const int IdApplying = 3404;
	const int IdMusic = 3410;
	const int IdEffects = 3411;
	/// <summary>
	/// BindingRows numbers the action rows from here in InputNames order: the action at index i
	/// gets IdFirstAction + i, so the third action reads caption 3503.
	/// </summary>
	const int IdFirstAction = 3501;
	const int IdLeft = 3506;
	const int IdRight = 3507;
	const int IdUp = 3508;
	const int IdDown = 3509;
	const int IdDevice = 3500;
	const int IdDefaultControls = 3512;
	const int IdPressAKey = 3513;

	/// <summary>
	/// Builds the scene in dependency order: the two cameras, then the MainMenu object holding the
	/// intro video, then the fader, demo quad, sound and settings, and last the screens. All
	/// screens are created before any is filled, so each builder can be handed the others it links
	/// to.
	/// </summary>
	static void BuildMainMenu()
	{
		Camera mainCamera = Build.Make<Camera>("Main Camera", null);
		mainCamera.tag = "MainCamera";
		// Draws every layer but GUI: the mask has all bits set except the GUI layer's bit, so with
		// GUI on layer 8 only bit 8 is cleared.
		mainCamera.cullingMask = ~(1 << LayerMask.NameToLayer("GUI"));
		// The menu stands beside the GUI camera, not under it, so Show HUD (StaticLoader.DisplayHUD)
		// wakes none of its screens.
		Camera guiCamera = Build.Make<Camera>("GUI Camera", null);
		guiCamera.tag = "GUICamera";
		// The GUI camera draws only the GUI layer and clears just the depth buffer, so the main
		// camera's picture stays under it; with depth 1 it renders after cameras of lower depth.
		guiCamera.cullingMask = 1 << LayerMask.NameToLayer("GUI");
		guiCamera.clearFlags = CameraClearFlags.Depth;
		guiCamera.depth = 1;

		GameObject go = Build.Obj("MainMenu", null);
		VideoPlayer video = go.AddComponent<VideoPlayer>();
		video.movieTexture = MovieTexture.CreatePlaceholder("Intro", 4f, 1280, 720);
		video.movieShader = Shader.Find("Unlit/Texture");
		// MainMenu starts the intro itself, on the first launch only.
		video.autoPlay = false;
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.videoPlayer = video;
		menu.mainCamera = mainCamera;
		menu.guiCamera = guiCamera;
		// Back on the first screen leaves the menu where it is.
		menu.quitOnLastScreen = false;
		menu.menuParent = Build.Obj("MenuParent", null, new Vector3(0f, 0f, 1f)).transform;

		// A half-second full screen fade timed in real time, like the audio faders and pulses
		// built below.
		menu.fsFader = Build.Make<FullScreenFader>("FullScreenFader", null);
		menu.fsFader.shader = Shader.Find("Unlit/Transparent");
		menu.fsFader.fadeTime = 0.5f;
		menu.fsFader.useRealTime = true;

		// The demo quad sits right of and below the centre, one unit along z.
		menu.demoQuad = Build.Obj("DemoQuad", null, new Vector3(0.3f, -0.2f, 1f));
		Build.Quad(menu.demoQuad);

		menu.menuMusic = BuildMenuSound();
		BuildSettings(null);

		// BuildOptionScreens fills and hides its own set of screens and hands back the options and
		// achievements screens for the main screens to link to.
		MenuScreenSlotSelect slots = NewScreen<MenuScreenSlotSelect>("SlotSelect", menu);
		MenuScreenGame game = NewScreen<MenuScreenGame>("GameMenu", menu);
		MenuScreenChapterSelect chapters = NewScreen<MenuScreenChapterSelect>("ChapterSelect", menu);
		MenuScreen achievements;
		MenuScreenOptions options = BuildOptionScreens(menu, out achievements);
		menu.selectSlotMenu = slots;
		menu.gameMenu = game;

		// The option screens are passed in so the slot and game menus can open them.
		BuildSlotSelect(slots, options, game);
		BuildGameMenu(game, chapters, options, achievements);
		BuildChapterSelect(chapters);

		// Only these three are hidden here, since the option screens were already hidden in
		// BuildOptionScreens. SetActiveRecursively(false) also hides each screen's elements and
		// popups.
		foreach (MenuScreen s in new MenuScreen[] { slots, game, chapters })
		{
			s.gameObject.SetActiveRecursively(false);
		}
	}

	// The options screens (audio, display, controls, language) and the achievements screen, built
	// asleep, as the main menu and the pause menu both hold them; returns the options screen.
	static MenuScreenOptions BuildOptionScreens(Menu menu, out MenuScreen achievements)
	{
		// Screens are made first and wired after, so BuildOptions can point its buttons at screens
		// that are still empty.
		MenuScreenOptions options = NewScreen<MenuScreenOptions>("Options", menu);
		MenuScreen audio = NewScreen<MenuScreen>("Audio", menu);
		MenuScreenDisplay display = NewScreen<MenuScreenDisplay>("Display", menu);
		MenuScreenInput controls = NewScreen<MenuScreenInput>("Controls", menu);
		MenuScreenLanguage language = NewScreen<MenuScreenLanguage>("Language", menu);
		achievements = NewScreen<MenuScreen>("Achievements", menu);
		BuildOptions(options, display, audio, controls, language);
		BuildAudio(audio);
		BuildDisplay(display);
		BuildControls(controls);
		BuildLanguage(language);
		BuildAchievements(achievements);
		foreach (MenuScreen s in new MenuScreen[] { options, audio, display, controls, language, achievements })
		{
			s.gameObject.SetActiveRecursively(false);
		}
		return options;
	}

	// The scene's SoundManager: music player and fader, voice and effect channels; returns the menu song.
	static Song BuildMenuSound()
	{
		// With "Menu" the song object is named MenuSong and its clip MenuMusic.
		SoundManager sound = BuildSoundManager(null, "Menu");
		// MainMenu starts the menu song itself, after the intro on a first launch.
		sound.autoPlayMusic = false;
		// The default song is what MainMenu keeps as its menu music.
		return sound.defaultMusic;
	}

	// A scene's SoundManager: music player, voice and three effect channels, each with its fader,
	// and a placeholder song as the default music (SettingsManager plays it when it applies the
	// settings).
	static SoundManager BuildSoundManager(Transform parent, string songName)
	{
		// The SoundManager object gets one child per channel (Music, Voice and Sfx0 to Sfx2), and
		// each child carries its own AudioSource and AudioSourceFader.
		GameObject go = Build.Obj("SoundManager", parent);
		SoundManager sound = go.AddComponent<SoundManager>();

		GameObject music = Build.Obj("Music", go.transform);
		GaplessMusicPlayer player = music.AddComponent<GaplessMusicPlayer>();
		player.musicSource = Build.Source(music);
		// Only the music source is set to loop; voice and effect sources keep the settings
		// Build.Source gives them.
		player.musicSource.loop = true;
		// One fader serves both the player and the SoundManager, so a fade started through either
		// acts on the same source.
		player.musicFader = Fade(music);
		sound.musicPlayer = player;
		sound.musicFader = player.musicFader;

		GameObject voice = Build.Obj("Voice", go.transform);
		sound.voiceSource = Build.Source(voice);
		sound.voiceFader = Fade(voice);

		// The two arrays run in parallel: sfxFaders[i] is the fader on the same object as
		// sfxSources[i].
		sound.sfxSources = new AudioSource[3];
		sound.sfxFaders = new AudioSourceFader[3];
		for (int i = 0; i < sound.sfxSources.Length; i++)
		{
			GameObject sfx = Build.Obj("Sfx" + i, go.transform);
			sound.sfxSources[i] = Build.Source(sfx);
			sound.sfxFaders[i] = Fade(sfx);
		}

		// The song is a child of the SoundManager and is named after songName.
		Song song = Build.Make<Song>(songName + "Song", go.transform);
		song.music = AudioClip.CreatePlaceholder(songName + "Music", 120f);
		sound.defaultMusic = song;
		return sound;
	}

	/// <summary>
	/// Every channel fader takes one second and runs on real time.
	/// </summary>
	static AudioSourceFader Fade(GameObject go)
	{
		AudioSourceFader fader = go.AddComponent<AudioSourceFader>();
		fader.fadeTime = 1f;
		fader.useRealTime = true;
		return fader;
	}

	/// <summary>
	/// The slot screen's column runs Slot1, Slot2, Slot3, Options, Quit. The slot rows stand at
	/// 0.1, 0.05 and 0 (0.1 - 0.05 * i) and carry id 0, so Caption adds no localisation to them.
	/// </summary>
	static void BuildSlotSelect(MenuScreenSlotSelect screen, MenuScreen options, MenuScreen game)
	{
		screen.optionsMenu = options;
		screen.gameMenu = game;
		// Captions and params come from MenuScreenSlotSelect.OnWillBeVisible.
		screen.slotButtons = new MenuElement[3];
		for (int i = 0; i < screen.slotButtons.Length; i++)
		{
			screen.slotButtons[i] = Item<MenuElement>("Slot" + (i + 1), screen.transform, 0.1f - 0.05f * i, 0, "");
		}
		MenuElement optionsButton = Item<MenuElement>("Options", screen.transform, -0.08f, IdOptions, "OPTIONS");
		optionsButton.param = -1;
		MenuElement quit = Item<MenuElement>("Quit", screen.transform, -0.13f, IdQuit, "QUIT");
		quit.param = 10;
		Column(screen.slotButtons[0], screen.slotButtons[1], screen.slotButtons[2], optionsButton, quit);
		screen.firstElement = screen.slotButtons[0];
		// The quit popup asks yes or no; the wait popup is a message with no buttons.
		screen.quitPopup = Popup("QuitPopup", screen.transform, IdQuitQuestion, "QUIT THE GAME?", true);
		screen.waitPopup = Popup("WaitPopup", screen.transform, IdPleaseWait, "PLEASE WAIT", false);
	}

	static void BuildGameMenu(MenuScreenGame screen, MenuScreen chapters, MenuScreen options, MenuScreen achievements)
	{
		screen.stageSelect = chapters;
		screen.options = options;
		screen.achievementsScreen = achievements;
		// The column runs Continue at 0.1, Chapter Select at 0.05, the options or achievements
		// button at 0 and Delete at -0.05, each 0.05 apart.
		MenuElement continueButton = Item<MenuElement>("Continue", screen.transform, 0.1f, IdContinue, "CONTINUE");
		continueButton.param = -1;
		MenuElement chapterButton = Item<MenuElement>("ChapterSelect", screen.transform, 0.05f, IdChapterSelect, "CHAPTER SELECT");
		chapterButton.param = 2;
		// Options, or achievements when the game has social features (MenuScreenGame.Start).
		screen.achievementsButton = Item<MenuElement>("Achievements", screen.transform, 0f, IdOptions, "OPTIONS");
		screen.achievementsButton.param = 3;
		MenuElement delete = Item<MenuElement>("Delete", screen.transform, -0.05f, IdDeleteSlot, "DELETE SLOT");
		delete.param = 4;
		Column(continueButton, chapterButton, screen.achievementsButton, delete);
		screen.firstElement = continueButton;
		// Deleting a slot goes through a yes/no popup on this screen.
		screen.deletePopup = Popup("DeletePopup", screen.transform, IdDeleteQuestion, "DELETE THIS SLOT?", true);
	}

	/// <summary>
	/// The chapter element is a frame holding the level picture, its title lines, pulsing arrows
	/// and a stats block. It heads the screen's column, above Play and Back.
	/// </summary>
	static void BuildChapterSelect(MenuScreenChapterSelect screen)
	{
		GameObject frame = Build.Obj("Chapter", screen.transform, new Vector3(0f, 0.06f, 0f));
		MenuElementChapterSelect chapter = frame.AddComponent<MenuElementChapterSelect>();
		chapter.targetRenderer = Build.Quad(frame);
		screen.chapterSelect = chapter;

		chapter.levelTextureOrigin = Build.Obj("PictureOrigin", frame.transform).transform;
		chapter.levelTexturesObject = Build.Obj("Picture", frame.transform);
		chapter.levelTexturesRenderer = Build.Quad(chapter.levelTexturesObject);
		// One texture per playable level, loaded by the LevelNames name of its index: index 0
		// gives "Chapter" plus the name of LevelNames value 0. An index with no LevelNames member
		// gives its digits instead, as in "Chapter7".
		chapter.levelTextures = new Texture2D[StaticLoader.playableLevelCount];
		for (int i = 0; i < chapter.levelTextures.Length; i++)
		{
			chapter.levelTextures[i] = Build.Tex("Chapter" + ((LevelNames)i).ToString());
		}
		chapter.lockedTexture = Build.Tex("ChapterLocked");
		chapter.title = Build.Text("Title", frame.transform, "");
		chapter.subTitle = Build.Text("SubTitle", frame.transform, "");
		chapter.leftBracket = Bracket("Left", frame.transform, "<", true);
		chapter.rightBracket = Bracket("Right", frame.transform, ">", true);

		// Best stats of a finished level, and the medals for a perfect one.
		Transform stats = Build.Obj("Stats", frame.transform, new Vector3(0f, -0.06f, 0f)).transform;
		chapter.finishedUI = new GameObject[]
		{
			Caption("EnemiesLabel", stats, IdEnemies, "ENEMIES").gameObject,
			Caption("SeyLabel", stats, IdSey, "SEY").gameObject,
			Caption("TimeLabel", stats, IdTime, "TIME").gameObject
		};
		chapter.enemyCount = Build.Text("EnemyCount", stats, "");
		chapter.seyCount = Build.Text("SeyCount", stats, "");
		chapter.timeCount = Build.Text("TimeCount", stats, "");
		chapter.ubTimeCount = Build.Text("TargetTime", stats, "");
		chapter.enemyPerfect = Medal("EnemyPerfect", stats);
		chapter.seyPerfect = Medal("SeyPerfect", stats);
		chapter.timePerfect = Medal("TimePerfect", stats);
		// The total stays on the screen itself, outside the frame's stats block.
		Caption("TotalSeyLabel", screen.transform, IdTotalSey, "TOTAL SEY");
		chapter.seyTotalCount = Build.Text("TotalSey", screen.transform, "");

		MenuElement play = Item<MenuElement>("Play", screen.transform, -0.1f, IdPlay, "PLAY");
		// Play carries param 15, and Back is the shared NoAction back button.
		play.param = 15;
		MenuElement back = Back(screen.transform, -0.15f);
		Column(chapter, play, back);
		screen.firstElement = chapter;
	}

	/// <summary>
	/// A medal is a quad whose texture has the medal's own name, e.g. EnemyPerfect.
	/// </summary>
	static GameObject Medal(string name, Transform parent)
	{
		GameObject go = Build.Obj(name, parent);
		Build.Quad(go).sharedMaterial.mainTexture = Build.Tex(name);
		return go;
	}

	/// <summary>
	/// The option buttons carry params 1 to 4 in the order display, audio, controls, language. They
	/// stand 0.05 apart from 0.1 down to -0.05, with Back at -0.12.
	/// </summary>
	static void BuildOptions(MenuScreenOptions screen, MenuScreen display, MenuScreen audio, MenuScreen controls, MenuScreen language)
	{
		screen.displayMenu = display;
		screen.audioMenu = audio;
		screen.inputMenu = controls;
		screen.languageMenu = language;
		MenuElement displayButton = Item<MenuElement>("Display", screen.transform, 0.1f, IdDisplay, "DISPLAY");
		displayButton.param = 1;
		MenuElement audioButton = Item<MenuElement>("Audio", screen.transform, 0.05f, IdAudio, "AUDIO");
		audioButton.param = 2;
		MenuElement controlsButton = Item<MenuElement>("Controls", screen.transform, 0f, IdControls, "CONTROLS");
		controlsButton.param = 3;
		MenuElement languageButton = Item<MenuElement>("Language", screen.transform, -0.05f, IdLanguage, "LANGUAGE");
		languageButton.param = 4;
		Column(displayButton, audioButton, controlsButton, languageButton, Back(screen.transform, -0.12f));
		screen.firstElement = displayButton;
	}

	static void BuildAudio(MenuScreen screen)
	{
		// Only the music slider gets music = true; the effects slider keeps the field's default.
		MenuElementSliderAudio music = Slider("Music", screen.transform, 0.05f, IdMusic, "MUSIC");
		music.music = true;
		MenuElementSliderAudio effects = Slider("Effects", screen.transform, -0.02f, IdEffects, "EFFECTS");
		Column(music, effects, Back(screen.transform, -0.12f));
		screen.firstElement = music;
	}

	/// <summary>
	/// The bar sits 0.03 below the caption and holds the Step template with its on and off
	/// textures, ten steps, and two arrows built without a Pulse.
	/// </summary>
	static MenuElementSliderAudio Slider(string name, Transform parent, float y, int id, string caption)
	{
		MenuElementSliderAudio slider = Item<MenuElementSliderAudio>(name, parent, y, id, caption);
		Transform bar = Build.Obj("Bar", slider.transform, new Vector3(0f, -0.03f, 0f)).transform;
		slider.template = Build.Obj("Step", bar);
		Build.Quad(slider.template);
		slider.textureOn = Build.Tex("SliderOn");
		slider.textureOff = Build.Tex("SliderOff");
		slider.steps = 10;
		slider.leftBracket = Bracket("Left", bar, "<", false);
		slider.rightBracket = Bracket("Right", bar, ">", false);
		return slider;
	}

	static void BuildDisplay(MenuScreenDisplay screen)
	{
		// Rows stand at 0.1, 0.04, -0.02, -0.08 and -0.13, top to bottom in the order Column links
		// them.
		screen.res = Scroll<ResolutionScroll>("Resolution", screen.transform, 0.1f, IdResolution, "RESOLUTION");
		screen.quality = Scroll<QualityScroll>("Quality", screen.transform, 0.04f, IdQuality, "QUALITY");
		screen.fs = Item<MenuElementCheckBox>("FullScreen", screen.transform, -0.02f, IdFullScreen, "FULL SCREEN");
		// The tick box sits 0.2 to the right of the caption; its renderer takes the ticked or
		// unticked texture.
		GameObject box = Build.Obj("Box", screen.fs.transform, new Vector3(0.2f, 0f, 0f));
		screen.fs.boxRenderer = Build.Quad(box);
		screen.fs.tickedTexture = Build.Tex("CheckBoxTicked");
		screen.fs.untickedTexture = Build.Tex("CheckBoxUnticked");
		MenuElement apply = Item<MenuElement>("Apply", screen.transform, -0.08f, IdApply, "APPLY");
		// Apply carries param 155, beside Back's 154.
		apply.param = 155;
		// Back goes through the screen (param 154), which asks before dropping unapplied changes.
		MenuElement back = Item<MenuElement>("Back", screen.transform, -0.13f, IdBack, "BACK");
		back.param = 154;
		Column(screen.res, screen.quality, screen.fs, apply, back);
		screen.firstElement = screen.res;
		// backConfirmation is the yes/no question, and waitWhileApplying is a message with no
		// buttons.
		screen.backConfirmation = Popup("ApplyPopup", screen.transform, IdApplyQuestion, "APPLY THE CHANGES?", true);
		screen.waitWhileApplying = Popup("ApplyingPopup", screen.transform, IdApplying, "APPLYING...", false);
	}

	// A choice list: caption, the chosen value between two brackets.
	static T Scroll<T>(string name, Transform parent, float y, int id, string caption) where T : MenuElementScroll
	{
		T scroll = Item<T>(name, parent, y, id, caption);
		Transform value = Build.Obj("Value", scroll.transform, new Vector3(0f, -0.03f, 0f)).transform;
		scroll.textMesh = Build.Text("Choice", value, "");
		scroll.leftBracket = Bracket("Left", value, "<", false);
		scroll.rightBracket = Bracket("Right", value, ">", false);
		return scroll;
	}

	/// <summary>
	/// The device scroll heads the screen. Each device has its own parent holding a full set of
	/// binding rows: keyboard rows are primary, pad rows secondary.
	/// </summary>
	static void BuildControls(MenuScreenInput screen)
	{
		DeviceScroll device = Scroll<DeviceScroll>("Device", screen.transform, 0.15f, IdDevice, "DEVICE");
		device.primaryParent = Build.Obj("Keyboard", screen.transform);
		device.secondaryParent = Build.Obj("Pad", screen.transform);
		MenuElement[] keyboard = BindingRows(device.primaryParent.transform, true);
		MenuElement[] pad = BindingRows(device.secondaryParent.transform, false);
		device.primaryFirstElement = keyboard[0];
		device.primaryLastElement = keyboard[keyboard.Length - 1];
		device.secondaryFirstElement = pad[0];
		device.secondaryLastElement = pad[pad.Length - 1];

		// DeviceScroll links the device, the shown rows and Back; the defaults button sits beside Back.
		MenuElementButtonBack back = Back(screen.transform, -0.35f);
		// Back points up to the keyboard's last row only, while the last rows of both sets point
		// down to Back.
		back.meUp = device.primaryLastElement;
		device.primaryLastElement.meDown = back;
		device.secondaryLastElement.meDown = back;
		MenuElementButtonDefaultInput defaults = Item<MenuElementButtonDefaultInput>("Defaults", screen.transform, -0.35f, IdDefaultControls, "DEFAULT CONTROLS");
		// Item placed Defaults at x 0; this moves it 0.2 to the right so it shares Back's row at
		// -0.35.
		defaults.transform.localPosition = new Vector3(0.2f, -0.35f, 0f);
		defaults.param = NoAction;
		back.meRight = defaults;
		defaults.meLeft = back;
		device.lastElement = back;
		// Down from the device reaches the first keyboard row, which points back up to the device.
		device.meDown = keyboard[0];
		keyboard[0].meUp = device;
		screen.firstElement = device;
		screen.waitingMessage = Popup("WaitingForKey", screen.transform, IdPressAKey, "PRESS A KEY", false);
	}

	// One row per action, then left, right, up, down; each shows its binding and its picture.
	static MenuElement[] BindingRows(Transform parent, bool primary)
	{
		System.Array actions = System.Enum.GetValues(typeof(CustomInputManager.InputNames));
		MenuElement[] rows = new MenuElement[actions.Length + 4];
		float y = 0.08f;
		for (int i = 0; i < actions.Length; i++)
		{
			CustomInputManager.InputNames action = (CustomInputManager.InputNames)actions.GetValue(i);
			// The action's enum name is both the object name and the text the caption starts with.
			MenuElementInputKey key = Item<MenuElementInputKey>(action.ToString(), parent, y, IdFirstAction + i, action.ToString());
			key.primary = primary;
			key.button = action;
			key.text = Build.Text("Binding", key.transform, "");
			// The binding text sits 0.2 to the right of the caption, and the key picture at 0.35.
			key.text.transform.localPosition = new Vector3(0.2f, 0f, 0f);
			KeyPicture(key.transform, action, false, false, false);
			rows[i] = key;
			y -= 0.04f;
		}
		// Left and Down are the negative halves, Right and Up the positive ones; the horizontal
		// flag picks the axis.
		MenuElementInputAxis left = Axis("Left", parent, ref y, IdLeft, primary, true, false);
		MenuElementInputAxis right = Axis("Right", parent, ref y, IdRight, primary, true, true);
		MenuElementInputAxis up = Axis("Up", parent, ref y, IdUp, primary, false, true);
		MenuElementInputAxis down = Axis("Down", parent, ref y, IdDown, primary, false, false);
		// Each half points to the other half of its axis.
		left.otherHalf = right;
		right.otherHalf = left;
		up.otherHalf = down;
		down.otherHalf = up;
		rows[actions.Length] = left;
		rows[actions.Length + 1] = right;
		rows[actions.Length + 2] = up;
		rows[actions.Length + 3] = down;
		// Column links only this device's rows; BuildControls sets the links to the device scroll
		// and Back.
		Column(rows);
		return rows;
	}

	static MenuElementInputAxis Axis(string name, Transform parent, ref float y, int id, bool primary, bool horizontal, bool positive)
	{
		// The caption text is the upper-cased name, e.g. LEFT, and ref y moves the caller's next
		// row 0.04 down.
		MenuElementInputAxis axis = Item<MenuElementInputAxis>(name, parent, y, id, name.ToUpper());
		axis.primary = primary;
		axis.horizontal = horizontal;
		axis.positive = positive;
		axis.text = Build.Text("Binding", axis.transform, "");
		axis.text.transform.localPosition = new Vector3(0.2f, 0f, 0f);
		KeyPicture(axis.transform, CustomInputManager.InputNames.JUMP, true, horizontal, positive);
		y -= 0.04f;
		return axis;
	}

	// The picture of the key or pad button in force for an action, with the key's letter over it.
	static void KeyPicture(Transform row, CustomInputManager.InputNames action, bool isAxis, bool horizontal, bool positive)
	{
		GameObject go = Build.Obj("Picture", row, new Vector3(0.35f, 0f, 0f));
		Build.Quad(go);
		CustomInputKeyDisplayPlane picture = go.AddComponent<CustomInputKeyDisplayPlane>();
		picture.inputName = action;
		picture.isAxis = isAxis;
		picture.isHorizontal = horizontal;
		picture.isPositive = positive;
		picture.overlayText = Build.Text("Letter", go.transform, "");
	}

	static void BuildLanguage(MenuScreenLanguage screen)
	{
		// names is read by the position of each Localization.Languages value, so it must list one
		// name per value in enum order. A shorter array throws IndexOutOfRangeException in the
		// loop.
		string[] names = { "ENGLISH", "FRANÇAIS", "ESPAÑOL", "ITALIANO", "DEUTSCH" };
		System.Array langs = System.Enum.GetValues(typeof(Localization.Languages));
		screen.languageButtons = new MenuElement[langs.Length];
		for (int i = 0; i < langs.Length; i++)
		{
			Localization.Languages lang = (Localization.Languages)langs.GetValue(i);
			// Each language is named in its own tongue, so its caption is not localised.
			MenuElementButtonLanguageSwitch button = Item<MenuElementButtonLanguageSwitch>(lang.ToString(), screen.transform, 0.1f - 0.04f * i, 0, names[i]);
			button.lang = lang;
			button.param = NoAction;
			screen.languageButtons[i] = button;
		}
		MenuElement back = Back(screen.transform, -0.15f);
		// The column is the language buttons followed by Back.
		MenuElement[] column = new MenuElement[langs.Length + 1];
		screen.languageButtons.CopyTo(column, 0);
		column[langs.Length] = back;
		Column(column);
		screen.firstElement = screen.languageButtons[0];
	}

	static void BuildAchievements(MenuScreen screen)
	{
		// The title is moved to 0.15 after Caption places it at the origin.
		Caption("Title", screen.transform, 2001, "ACHIEVEMENTS").transform.localPosition = new Vector3(0f, 0.15f, 0f);
		GameObject frame = Build.Obj("List", screen.transform);
		MenuElementAchievementList list = frame.AddComponent<MenuElementAchievementList>();
		list.targetRenderer = Build.Quad(frame);
		// The up and down arrows pulse, so their Pulse components go to the list; they stand at
		// +0.12 and -0.12.
		list.upPulse = Bracket("Up", frame.transform, "^", true).GetComponent<Pulse>();
		list.upPulse.transform.localPosition = new Vector3(0f, 0.12f, 0f);
		list.downPulse = Bracket("Down", frame.transform, "v", true).GetComponent<Pulse>();
		list.downPulse.transform.localPosition = new Vector3(0f, -0.12f, 0f);

		// The row the list copies once per line of a page.
		GameObject row = Build.Obj("Achievement", frame.transform, new Vector3(0f, 0.06f, 0f));
		MenuElementAchievementListAchievement a = row.AddComponent<MenuElementAchievementListAchievement>();
		a.backgroundRenderer = Build.Quad(Build.Obj("Background", row.transform));
		a.borderRenderer = Build.Quad(Build.Obj("Border", row.transform));
		a.iconRenderer = Build.Quad(Build.Obj("Icon", row.transform, new Vector3(-0.2f, 0f, 0f)));
		a.titleText = Build.Text("Title", row.transform, "");
		a.descriptionText = Build.Text("Description", row.transform, "");
		a.percentageText = Build.Text("Percent", row.transform, "");
		a.hiddenAchievementIcon = Build.Tex("AchievementHidden");
		// Complete rows use white, the plain texture shader and the complete border; incomplete
		// rows use gray, the grayscale shader and the incomplete border.
		a.completeColor = Color.white;
		a.incompleteColor = Color.gray;
		a.completeShader = Shader.Find("Unlit/Texture");
		a.incompleteShader = Shader.Find("Unlit/Grayscale");
		a.completeBorder = Build.Tex("BorderComplete");
		a.incompleteBorder = Build.Tex("BorderIncomplete");
		list.template = a;
		screen.firstElement = list;
	}

	// ---- pieces ----

	static T NewScreen<T>(string name, Menu menu) where T : MenuScreen
	{
		// Each screen is a child of the menu and holds the menu as currentMenu.
		T screen = Build.Make<T>(name, menu.transform);
		screen.currentMenu = menu;
		return screen;
	}

	// A menu element on its caption: a text with its localised string, highlighted when focused.
	static T Item<T>(string name, Transform parent, float y, int id, string caption) where T : MenuElement
	{
		TextMesh text = Caption(name, parent, id, caption);
		text.transform.localPosition = new Vector3(0f, y, 0f);
		T element = text.gameObject.AddComponent<T>();
		element.targetRenderer = text.renderer;
		return element;
	}

	static TextMesh Caption(string name, Transform parent, int id, string caption)
	{
		TextMesh text = Build.Text(name, parent, caption);
		// Id 0 leaves the caption as plain text; any other id adds a LocalizedTextMesh for that
		// string with UCWord set.
		if (id != 0)
		{
			LocalizedTextMesh localized = text.gameObject.AddComponent<LocalizedTextMesh>();
			localized.stringId = id;
			localized.UCWord = true;
		}
		return text;
	}

	static MenuElementButtonBack Back(Transform parent, float y)
	{
		MenuElementButtonBack back = Item<MenuElementButtonBack>("Back", parent, y, IdBack, "BACK");
		back.param = NoAction;
		return back;
	}

	// An arrow beside a choice; pulses when the choice moves (MenuElementScroll and the slider add
	// their own Pulse).
	static GameObject Bracket(string name, Transform parent, string arrow, bool pulse)
	{
		TextMesh text = Build.Text(name, parent, arrow);
		// Left goes to -0.15 and Right to +0.15; any other name, such as Up or Down, goes to 0 for
		// the caller to place.
		text.transform.localPosition = new Vector3(name == "Left" ? -0.15f : name == "Right" ? 0.15f : 0f, 0f, 0f);
		if (pulse)
		{
			Pulse p = text.gameObject.AddComponent<Pulse>();
			// The pulse lasts 0.12 s, scales by 1.2, changes colour and runs on real time.
			p.time = 0.12f;
			p.pulseFactor = 1.2f;
			p.changeColor = true;
			p.useRealTime = true;
		}
		return text.gameObject;
	}

	// A yes/no question (or a message without buttons) over its screen, hidden until asked.
	static ScreenPopup Popup(string name, Transform screen, int id, string caption, bool yesNo)
	{
		// The popup stands 0.05 toward negative z from its screen, and its message and buttons sit
		// 0.01 further. The message is 0.03 above centre.
		GameObject go = Build.Obj(name, screen, new Vector3(0f, 0f, -0.05f));
		Build.Quad(go);
		ScreenPopup popup = go.AddComponent<ScreenPopup>();
		Caption("Message", go.transform, id, caption).transform.localPosition = new Vector3(0f, 0.03f, -0.01f);
		if (yesNo)
		{
			// No goes left at -0.08 and Yes right at 0.08, both 0.03 below centre; these positions
			// replace the one Item set.
			popup.noButton = Item<MenuElementPopupButton>("No", go.transform, -0.03f, IdNo, "NO");
			popup.noButton.transform.localPosition = new Vector3(-0.08f, -0.03f, -0.01f);
			popup.yesButton = Item<MenuElementPopupButton>("Yes", go.transform, -0.03f, IdYes, "YES");
			popup.yesButton.transform.localPosition = new Vector3(0.08f, -0.03f, -0.01f);
			// Both answers carry NoAction.
			popup.noButton.param = NoAction;
			popup.yesButton.param = NoAction;
		}
		return popup;
	}

	// Links elements top to bottom.
	static void Column(params MenuElement[] items)
	{
		// Each neighbouring pair is linked both ways, so Column(a, b, c) sets a down to b, b up to
		// a, b down to c and c up to b. The first item's meUp and the last item's meDown are left
		// as they were, and fewer than two items link nothing.
		for (int i = 0; i + 1 < items.Length; i++)
		{
			items[i].meDown = items[i + 1];
			items[i + 1].meUp = items[i];
		}
	}
}
