// The start: the end of a level, the lines of the credits, and what the pause menu leads to. The
// level end of the shared test level gets its tally: a scroll unrolls over the end of the level and
// counts the SeY, the kills and the time against the level's totals and target time, with a stamp
// per row; a key rolls it up and the player walks on to the next level. The boss levels keep the
// plain walk-off: their end cutscene hands over to it. The credits of the endings get their lines
// under their title. The pause menu gets the options screens and the achievements screen the main
// menu has.
using UnityEngine;

public static partial class Scenes
{
	// What every playable level holds (the shared test level): its SeY (two of Scenes.Level.cs, two
	// of Scenes.Life.cs, one of them a pile of several, and its enemies' drops), its enemy and its
	// coin; and the time to beat. The boat boss's level holds its SeY in its arena, the last level
	// none (its end battle picks its ending by the SeY of the levels before): over the levels, just
	// the SeY the winning ending needs. The ___StaticLoader's level descriptions hold them.
	public const int TestLevelSey = 60;
	public const int BoatLevelSey = 50;
	public const int TestLevelEnemies = 1;
	public const int TestLevelCoins = 1;
	public const float TestLevelTargetTime = 60f;

	public static int LevelSey(LevelNames level)
	{
		if (level == LevelNames.WLD1_LVL9)
		{
			return 0;
		}
		return level == LevelNames.WLD1_LVL8 ? BoatLevelSey : TestLevelSey;
	}

	// Caption ids in Data/<lang>.xml: the stamp texts, the time rows, the key prompt.
	const int IdAllSey = 3701;
	const int IdAllEnemies = 3702;
	const int IdTargetBeaten = 3703;
	const int IdTargetTime = 3603;
	const int IdTallyPressAnyKey = 3008;
	const int IdFirstCreditLine = 3910;

	// How long the tally's pieces take to fade in and the stamps to shrink to their size.
	const float TallyFadeTime = 0.2f;

	static partial void AddLevelEnd(LevelNames level, EditableLevel root)
	{
		if (level == LevelNames.WLD9_END_LOOSE || level == LevelNames.WLD9_END_WIN)
		{
			AddCreditLines(root.GetComponentInChildren<Credits>());
		}
		if (level >= LevelNames.WLD9_0_GAME_OVER || level == LevelNames.WLD1_LVL8 || level == LevelNames.WLD1_LVL9)
		{
			return;
		}
		LevelEnd end = root.GetComponentInChildren<LevelEnd>();
		end.directEnd = false;
		Build.Source(end.gameObject);
		end.countSound = Build.Sound("TallyCount");

		// The scroll hangs over the end position; the camera goes to look at it from six units away.
		Vector3 at = end.endPosition.localPosition;
		Transform tally = Build.Obj("Tally", root.transform, at + new Vector3(0f, 3.5f, -1f)).transform;
		end.cameraTarget = Build.Obj("TallyCameraTarget", root.transform, at + new Vector3(0f, 3.5f, -7f)).transform;
		end.scroll = Build.Obj("Scroll", tally);
		end.scroll.transform.localScale = new Vector3(5f, 4f, 1f);
		Build.Quad(end.scroll);
		AnimationClip unroll = Build.Clip("ScrollUnroll", 0.5f);
		Build.Anim(end.scroll, unroll).clip = unroll;

		end.textParent = Build.Obj("Text", tally, new Vector3(0f, 0f, -0.1f));
		Transform text = end.textParent.transform;
		end.levelNameText = TallyText("LevelName", text, new Vector3(0f, 1.5f, 0f), "");

		// SeY row: icon, count / total, stamp.
		GameObject seyIcon = TallyIcon("SeYIcon", text, new Vector3(-1.8f, 0.7f, 0f));
		end.seyIconFader = TallyFader(seyIcon);
		end.seyIconPulse = TallyPulse(seyIcon);
		end.seyCountText = TallyText("SeYCount", text, new Vector3(-1f, 0.7f, 0f), "");
		end.totalSeyCountText = TallyText("TotalSeYCount", text, new Vector3(-0.2f, 0.7f, 0f), "");
		end.seyGroupFaders = RowFaders(end.seyCountText, TallyText("SeYSlash", text, new Vector3(-0.6f, 0.7f, 0f), "/"), end.totalSeyCountText);
		end.seyGroupPulse = TallyPulse(end.seyCountText.gameObject);
		end.seyStamp = Stamp("SeYStamp", text, new Vector3(1.3f, 0.7f, 0f), IdAllSey, "ALL SEY FOUND!");

		// Kill row.
		GameObject killIcon = TallyIcon("KillIcon", text, new Vector3(-1.8f, 0.1f, 0f));
		end.killIconFader = TallyFader(killIcon);
		end.killIconPulse = TallyPulse(killIcon);
		end.killCountText = TallyText("KillCount", text, new Vector3(-1f, 0.1f, 0f), "");
		end.totalKillCountText = TallyText("TotalKillCount", text, new Vector3(-0.2f, 0.1f, 0f), "");
		end.killGroupFaders = RowFaders(end.killCountText, TallyText("KillSlash", text, new Vector3(-0.6f, 0.1f, 0f), "/"), end.totalKillCountText);
		end.killGroupPulse = TallyPulse(end.killCountText.gameObject);
		end.warriorStamp = Stamp("WarriorStamp", text, new Vector3(1.3f, 0.1f, 0f), IdAllEnemies, "ALL ENEMIES BEATEN!");

		// Time row: the title, the level's time, then the target time.
		TextMesh timeTitle = Caption("TimeTitle", text, IdTime, "TIME");
		timeTitle.transform.localPosition = new Vector3(-1.8f, -0.4f, 0f);
		end.timeTitleFader = TallyFader(timeTitle.gameObject);
		end.timeTitlePulse = TallyPulse(timeTitle.gameObject);
		GameObject timeIcon = TallyIcon("TimeIcon", text, new Vector3(-1.8f, -0.8f, 0f));
		end.timeIconFader = TallyFader(timeIcon);
		end.timeIconPulse = TallyPulse(timeIcon);
		end.timeText = TallyText("Time", text, new Vector3(-1f, -0.8f, 0f), "");
		end.timeTextFader = TallyFader(end.timeText.gameObject);
		end.timeTextPulse = TallyPulse(end.timeText.gameObject);
		TextMesh ubIcon = Caption("TargetTimeTitle", text, IdTargetTime, "TARGET TIME");
		ubIcon.transform.localPosition = new Vector3(-1.8f, -1.2f, 0f);
		end.ubTimeIconFader = TallyFader(ubIcon.gameObject);
		end.ubTimeIconPulse = TallyPulse(ubIcon.gameObject);
		end.ubTimeText = TallyText("TargetTime", text, new Vector3(-0.6f, -1.2f, 0f), "");
		end.ubTimeTextFader = TallyFader(end.ubTimeText.gameObject);
		end.ubTimeTextPulse = TallyPulse(end.ubTimeText.gameObject);
		end.timeStamp = Stamp("TimeStamp", text, new Vector3(1.3f, -1f, 0f), IdTargetBeaten, "TARGET TIME BEATEN!");

		TextMesh anyKey = Caption("PressAnyKey", text, IdTallyPressAnyKey, "PRESS ANY KEY");
		anyKey.transform.localPosition = new Vector3(0f, -1.7f, 0f);
		end.anyKeyFader = TallyFader(anyKey.gameObject);
	}

	// The lines that scroll up after the ending's sentences, below the credits' title.
	static void AddCreditLines(Credits credits)
	{
		string[] lines = { "GAME DESIGN", "PROGRAMMING", "ART", "MUSIC AND SOUND", "TESTING", "SPECIAL THANKS", "THANKS FOR PLAYING!" };
		for (int i = 0; i < lines.Length; i++)
		{
			Caption("Credit" + i, credits.scrollParent, IdFirstCreditLine + i, lines[i]).transform.localPosition = new Vector3(0f, -2f - i, 0f);
		}
	}

	static TextMesh TallyText(string name, Transform parent, Vector3 position, string caption)
	{
		TextMesh t = Build.Text(name, parent, caption);
		t.transform.localPosition = position;
		return t;
	}

	static GameObject TallyIcon(string name, Transform parent, Vector3 position)
	{
		GameObject go = Build.Obj(name, parent, position);
		go.transform.localScale = Vector3.one * 0.4f;
		Build.Quad(go);
		return go;
	}

	static RendererFader TallyFader(GameObject go)
	{
		RendererFader f = go.AddComponent<RendererFader>();
		f.fadeTime = TallyFadeTime;
		return f;
	}

	static Pulse TallyPulse(GameObject go)
	{
		Pulse p = go.AddComponent<Pulse>();
		p.time = 0.1f;
		return p;
	}

	static Fader[] RowFaders(params TextMesh[] texts)
	{
		Fader[] faders = new Fader[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			faders[i] = TallyFader(texts[i].gameObject);
		}
		return faders;
	}

	// A stamp that comes down on its row: the plane with its text and a check when the row is
	// complete, a cross when it is not.
	static LevelEndStamp Stamp(string name, Transform parent, Vector3 position, int id, string caption)
	{
		LevelEndStamp stamp = Build.Make<LevelEndStamp>(name, parent);
		stamp.transform.localPosition = position;
		GameObject plane = TallyIcon("Plane", stamp.transform, Vector3.zero);
		stamp.planeFader = TallyFader(plane);
		stamp.planeScale = Shrink(plane);
		TextMesh text = Caption("Text", stamp.transform, id, caption);
		stamp.textFader = TallyFader(text.gameObject);
		stamp.particles = Emitter("Particles", stamp.transform);
		stamp.stampSound = Build.Sound(name + "Stamp");
		GameObject check = TallyIcon("Check", stamp.transform, new Vector3(0.4f, 0f, -0.05f));
		stamp.checkFader = TallyFader(check);
		stamp.checkScaleTo = Shrink(check);
		stamp.checkSound = Build.Sound(name + "Check");
		stamp.goroVoice = Build.Sound("GoroVoice");
		GameObject fail = TallyIcon("Fail", stamp.transform, new Vector3(0.4f, 0f, -0.05f));
		stamp.failFade = TallyFader(fail);
		stamp.failScale = Shrink(fail);
		stamp.failSound = Build.Sound(name + "Fail");
		return stamp;
	}

	// Scales a piece from where the stamp puts it back to its own size.
	static ScaleTo Shrink(GameObject go)
	{
		ScaleTo s = go.AddComponent<ScaleTo>();
		s.targetScale = go.transform.localScale;
		s.speed = TallyFadeTime;
		return s;
	}

	// The options screens and the achievements screen of the main menu, reached from the pause menu.
	static partial void AddPauseScreens(MenuScreenPause pause)
	{
		MenuScreen achievements;
		pause.optionsMenu = BuildOptionScreens(pause.currentMenu, out achievements);
		pause.achievementsMenu = achievements;
	}
}
