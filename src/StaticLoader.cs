/*
 * Persistent singleton holding the active save slot and current level, and running the scene
 * switches. LoadLevel waits for the save, stops music, fades unless the camera fader already
 * covers the screen, ensures the Game scene through _LoadGame, then passes the level name to
 * LevelLoader. Progression follows LevelNames ordinals, and past the playable ones the SeY total
 * picks the ending. Recorded scores are saved and trigger achievement checks.
 */
using UnityEngine;
using System.Collections;

//placed in first level to keep link between levels
public class StaticLoader : MonoBehaviour 
{

	public static bool profile = false;
	public static bool bakePhysics = false;
	public static bool useSocial = true;
	public static bool debugMode = false;
	public static bool showCredits = true;
	/// <summary>
	/// Ten playable levels cover ordinals 0 to 9, WLD0_STY1 through WLD1_LVL9.
	/// </summary>
	public static int playableLevelCount = 10;
	public static int seyCountNeededToWin = 530;
	public static bool socialForceReport = false;
	
	private static StaticLoader instance = null;

	public LevelLoader levelLoader = null;
	public Levels levels = null;
	private SaveData saveData = null;
	public FPSStats fpsStats = null;

	/// <summary>
	/// True once a LevelLoader exists, meaning the Game scene is loaded; cleared after returning to
	/// the main menu or demo end.
	/// </summary>
	private bool gameLoaded = false;

	public LevelNames currentLevel;
	
	public bool HasReallyWon()
	{
		return saveData.GetTotalSeYCount() >= seyCountNeededToWin;
	}
	
	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
		Application.targetFrameRate = 60;
		
		levelLoader = LevelLoader.GetInstance();
		if (levelLoader != null)
		{
			gameLoaded = true;
		}

		LoadingScreen.GetInstance().FadeOutImmediate();
		gameObject.AddComponent<AppleOrientation>();
		if (!Application.isEditor)
		{
			Screen.showCursor = false;
		}
	}
	
	/// <summary>
	/// Falls back to a scene search, then to instantiating the ___StaticLoader prefab from
	/// Resources, whose Awake also assigns instance.
	/// </summary>
	public static StaticLoader GetInstance()
	{
		if (instance == null)
		{
			instance = (StaticLoader) GameObject.FindObjectOfType(typeof(StaticLoader));
			
			//Experiment mode
			if (instance == null)
			{
				GameObject g  = (GameObject) Instantiate(Resources.Load("___StaticLoader"));
				instance = g.GetComponent<StaticLoader>();
			}
		}
		return instance;
	}

	public bool HasEnoughTotalSeY()
	{
		if (saveData.GetTotalSeYCount() >= seyCountNeededToWin)
		{
			return true;
		}
		return false;
	}

	public void LoadNextLevel()
	{
		// Advances by ordinal: from WLD1_LVL8 (8) it loads WLD1_LVL9; from WLD1_LVL9 (9, reaching
		// 10 - 1) it picks the win or lose ending, or the main menu when credits are off.
		int currentIndex = (int) currentLevel;
		if (currentIndex >= playableLevelCount - 1)
		{
			Debug.Log("End of the game !");

			if (showCredits)
			{
				if (HasEnoughTotalSeY())
				{
					LoadLevel(LevelNames.WLD9_END_WIN);
				}
				else
				{
					LoadLevel(LevelNames.WLD9_END_LOOSE);
				}
			}
			else
			{
				GoToMainMenu();
			}
		}
		else
		{
			LoadLevel(((LevelNames)(currentIndex + 1)).ToString());
		}
	}

	/// <summary>
	/// Loads the first unfinished level in enum order, clamped to the last playable: with every
	/// playable level finished but WLD9_0_GAME_OVER (10) not, 10 clamps to 9. No-op without a slot.
	/// </summary>
	public void ContinueStory()
	{
		if (saveData == null)
		{
			return;
		}

		int levelCount = System.Enum.GetValues(typeof(LevelNames)).Length;

		for (int i = 0; i < levelCount; i++)
		{
			if (!saveData.GetLevelData((LevelNames) i).isFinished)
			{
				if (i >= playableLevelCount)
					i = playableLevelCount - 1;
				LoadLevel(((LevelNames) i).ToString());
				return;
			}
		}
		LoadLevel(((LevelNames) (playableLevelCount - 1)).ToString());
	}

	public void LoadSlot(int slotIndex)
	{
		// Replaces the current save; SocialManager reloads only when useSocial is set.
		saveData = SaveData.Load(slotIndex);
		if (useSocial)
		{
			SocialManager.Instance.Reload();
		}
	}
	
	public void DeleteCurrentSlot()
	{
		if (saveData != null)
		{
			saveData.Implode();
		}
	}

	public SaveData GetSaveData()
	{
		return saveData;
	}

	public void Save()
	{
		if (saveData != null)
			saveData.Save();
	}

	public SaveData.SaveLevelData GetSaveLevelData()
	{
		if (saveData == null)
		{
			return null;
		}
		return saveData.GetLevelData(currentLevel);
	}

	/// <summary>
	/// descriptions is indexed by LevelNames ordinal, so its order must match the enum.
	/// </summary>
	public Levels.LevelDescription GetLevelDescription()
	{
		return GetInstance().levels.descriptions[(int) currentLevel];
	}

	
	/// <summary>
	/// Records the score, adds the time to totalTime, saves, then checks achievements; without a
	/// loaded slot it only logs.
	/// </summary>
	public void SetHighScore(int _seyCount, int _killCount, float time)
	{
		Debug.Log("SetHighScore(" + time + ")");
		if (saveData != null)
		{
			saveData.SetHighScore(currentLevel, GetLevelDescription(), _seyCount, _killCount, time);
			saveData.totalTime += time;
			saveData.Save();
			CheckForAchievements(_seyCount, _killCount);
		}
	}

	/// <summary>
	/// Scans the playable levels with SaveData's static checks, stops early once all three flags
	/// are false, and reports each achievement still true.
	/// </summary>
	private void CheckForAchievements(int _seyCount, int _killCount)
	{
		bool allSeY = true;
		bool allKills = true;
		bool allMasterOfTime = true;
		
		for(int i = 0 ; i < playableLevelCount ; i++)
		{
			if (!SaveData.IsDrunkenMaster((LevelNames) i)) {
				allSeY = false;
			}
			if (!SaveData.IsWarrior((LevelNames) i)) {
				allKills = false;
			}
			if (!SaveData.IsMasterOfTime((LevelNames) i)) {
				allMasterOfTime = false;
			}

			if (!allSeY && !allKills && !allMasterOfTime)
			{
				break;
			}
		}

		if (allSeY) {
			SocialManager.Instance.OnAchievementComplete(Achievements.ALL_SEY);
		}
		if (allKills) {
			SocialManager.Instance.OnAchievementComplete(Achievements.ALL_WARRIOR);
		}
		if (allMasterOfTime) {
			SocialManager.Instance.OnAchievementComplete(Achievements.ALL_MASTER_OF_TIME);
		}
	}

	public void CheckIfGameIsLoaded()
	{
		StartCoroutine(_LoadGame());
	}

	/// <summary>
	/// When Game is missing, reads the scene name as a level and loads slot 0 if that parses,
	/// ignoring failure. A scene with an EditableLevel gets Game added; any other is replaced.
	/// Polls each frame.
	/// </summary>
	private IEnumerator _LoadGame()
	{
		levelLoader = LevelLoader.GetInstance();
		if (levelLoader != null)
		{
			gameLoaded = true;
		}
		if (!gameLoaded)
		{
			//check if current level exists so we can be launched directly
			try
			{
				currentLevel = (LevelNames) System.Enum.Parse(typeof(LevelNames), Application.loadedLevelName);
				Debug.Log("Static loader : current level is " + currentLevel.ToString() + ". Load hack detected, loading slot 0.");
				LoadSlot(0);
			}
			catch (System.Exception e)
			{
				e.ToString();
			}

			//Load game additively if current scene is a (edited) level
			EditableLevel level = (EditableLevel) GameObject.FindObjectOfType(typeof(EditableLevel));
			AsyncOperation async;
			if (level != null)
			{
				Debug.Log("Loading Game additively");
				async = Application.LoadLevelAdditiveAsync("Game");
			}
			else
			{
				Debug.Log("Loading Game");
				async = Application.LoadLevelAsync("Game");

			}
			while (!async.isDone)
			{
				yield return 0;
			}
			
			gameLoaded = true;
			
			levelLoader = LevelLoader.GetInstance();
		}
	}

	/// <summary>
	/// On a name missing from LevelNames, logs an error but still loads that scene, leaving
	/// currentLevel unchanged.
	/// </summary>
	public void LoadLevel(string levelName)
	{
		try
		{
			currentLevel = (LevelNames) System.Enum.Parse(typeof(LevelNames), levelName);
			Debug.Log("Static loader : current level is " + currentLevel.ToString());
		}
		catch (System.Exception e)
		{
			Debug.LogError("Could not find level in enum : " + e.Message);
		}
		StartCoroutine(_LoadLevel(levelName));
	}

	public void LoadLevel(LevelNames newLevelName)
	{
		currentLevel = newLevelName;
		StartCoroutine(_LoadLevel(newLevelName.ToString()));
	}

	/// <summary>
	/// Waits while the save is busy, stops music, notifies PlayerManager, fades, ensures Game is
	/// loaded, then hands over to LevelLoader.
	/// </summary>
	private IEnumerator _LoadLevel(string levelName)
	{
		if (GetInstance().GetSaveData() != null)
		{
			while (GetInstance().GetSaveData().IsBusy())
			{
				yield return 0;
				yield return 0;
			}
		}

		SoundManager.GetInstance().StopMusic();

		if (PlayerManager.GetInstance() != null)
		{
			PlayerManager.GetInstance().OnLevelWillChange();
		}

		// Skips the loading-screen fade when the camera traveling fader is already faded in.
		bool simpleFader = false;
		if (CameraTraveling.GetInstance() != null && CameraTraveling.GetInstance().fullScreenFader.IsFadedIn())
		{
			simpleFader = true;
		}

		if (!simpleFader)
		{
			yield return StartCoroutine(LoadingScreen.GetInstance().FadeIn());
		}


		yield return StartCoroutine(_LoadGame());
		yield return 0;

		
		yield return StartCoroutine(LevelLoader.GetInstance().LoadLevel(levelName));
		Debug.Log("Loading complete");
	}

	/// <summary>
	/// Saves before the menu scene replaces the current one.
	/// </summary>
	public void GoToMainMenu()
	{
		Save();
		StartCoroutine("_GoToMainMenu");
		

	}

	/// <summary>
	/// Clearing gameLoaded at the end makes the next LoadLevel reload the Game scene via _LoadGame.
	/// </summary>
	private IEnumerator _GoToMainMenu()
	{
		yield return StartCoroutine(LoadingScreen.GetInstance().FadeIn());
		GetInstance().fpsStats.End();
		AsyncOperation async = Application.LoadLevelAsync("MainMenu");
		while (!async.isDone)
		{
			Debug.Log("Loading main menu : " + async.progress);
			yield return 0;
		}

		yield return StartCoroutine(LoadingScreen.GetInstance().FadeOut());
		gameLoaded = false;
	}

	public void GoToDemoEnd()
	{
		StartCoroutine("_GoToDemoEnd");
	}

	private IEnumerator _GoToDemoEnd()
	{
		yield return StartCoroutine(LoadingScreen.GetInstance().FadeIn());
		AsyncOperation async = Application.LoadLevelAsync("DemoEnd");
		while (!async.isDone)
		{
			Debug.Log("Loading demo end : " + async.progress);
			yield return 0;
		}
		
		yield return StartCoroutine(LoadingScreen.GetInstance().FadeOut());
		gameLoaded = false;
	}

	/// <summary>
	/// Resources.FindObjectsOfTypeAll also finds inactive objects, so this can reactivate hidden
	/// debug displays.
	/// </summary>
	public void DisplayDebug(bool display)
	{
		foreach (DisplayDebug debug in Resources.FindObjectsOfTypeAll(typeof(DisplayDebug)))
		{
			debug.gameObject.SetActiveRecursively(display);
		}
		
		foreach (DisplayBuildInfos info in Resources.FindObjectsOfTypeAll(typeof(DisplayBuildInfos)))
		{
			info.gameObject.SetActiveRecursively(display);
		}
	}
	
	/// <summary>
	/// Scans all GameObjects, inactive ones included, and toggles those tagged GUICamera.
	/// </summary>
	public void DisplayHUD(bool display)
	{
		foreach (GameObject hud in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
		{
			if (hud.tag == "GUICamera")
			{
				hud.SetActiveRecursively(display);
			}
		}
	}
}
