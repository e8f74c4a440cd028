/*
 * Shows a draggable debug window, toggled with the F key only while StaticLoader.debugMode is set,
 * that switches between six tabs of tools. Update flips showWindow, OnGUI draws the window only
 * while it is set, and DoMyWindow sends the selected tab to one Do method. The Platformer, Music
 * and Enemy tabs hand their drawing to the DoDebug method of the object they find. The other tabs
 * read save, level and memory data directly, and their buttons can change saves and preferences.
 */
using UnityEngine;

public class GUIDebug : MonoBehaviour {
	
	public GUISkin guiSkin;
	/// <summary>
	/// Kept between frames: GUILayout.Window returns the moved rectangle and it is stored back,
	/// while Awake seeds it at 20,20 with size 50x50.
	/// </summary>
	Rect rctWindow;
	bool showWindow;
	/// <summary>
	/// Filled only by the Detect enemies button; entries can later compare equal to null once an
	/// enemy object is destroyed, which DoEnemy checks.
	/// </summary>
	Enemy[] enemies;
	int selectedEnemy;
	
	string[] tabStrings = {"Save slot", "Level debug", "Statistics", "Platformer", "Music", "Enemy"};
	/// <summary>
	/// Index into tabStrings; starting at 5 opens the window on the Enemy tab.
	/// </summary>
	int selectedTab = 5;
	
	void OnGUI()
	{
		if (!showWindow) {
			return;
		}
		
		GUI.skin = guiSkin;
		rctWindow = GUILayout.Window(
			0,
			rctWindow,
			DoMyWindow,
			"Debug",
			GUI.skin.GetStyle("window"),
			GUILayout.MaxHeight(10)
		);
	}
	
	void Awake()
	{
		rctWindow = new Rect(20, 20, 50, 50);
	}
	
	void DoMyWindow(int windowID)
	{	
		GUILayout.BeginVertical();
		// One row holding every tab button; the case numbers in the switch below must follow the
		// order of tabStrings.
		selectedTab = GUILayout.SelectionGrid (selectedTab, tabStrings, tabStrings.Length);
		
		switch (selectedTab) {
		case 0:
			DoSaves();
			break;
		case 1:
			DoLevelInfo();
			break;
		case 2:
			DoStats();
			break;
		case 3:
			DoPlatformerController();
			break;
		case 4:
			DoMusic();
			break;
		case 5:
			DoEnemy();
			break;
		default:
			break;
		}
		
		GUILayout.EndVertical();
		
		// Make the windows be draggable.
		GUI.DragWindow();
	}
	
	void DoPlatformerController()
	{
		if (PlayerManager.GetInstance () != null) {
			PlatformerController plat = PlayerManager.GetInstance ().controller;
			plat.DoDebug();
		}
	}
	
	void DoMusic()
	{
		if (SoundManager.GetInstance () != null) {
			SoundManager.GetInstance ().musicPlayer.DoDebug();
		}
	}
	
	void DoEnemy()
	{
		GUILayout.Box ("Enemies");
		if (GUILayout.Button ("Detect enemies")) {
			// Rescans the scene and resets the selection to the first enemy found.
			enemies = (Enemy[])FindObjectsOfType(typeof(Enemy));
			selectedEnemy = 0;
		}
		
		if (enemies != null) {
			GUILayout.BeginHorizontal();
			// counter also advances for null entries, so a button's index still matches its slot
			// in the enemies array.
			int counter = 0;
			foreach (Enemy e in enemies) {
				if (e != null) {
					if (GUILayout.Button(e.name)) {
						selectedEnemy = counter;
					}
				}
				counter++;
			}
			GUILayout.EndHorizontal();
		}
		
		// These checks cover a selection left over from an earlier scan or an enemy destroyed
		// since it was found.
		if (enemies != null &&
			selectedEnemy >= 0 &&
			selectedEnemy < enemies.Length &&
			enemies[selectedEnemy] != null) {
			Enemy enemy = enemies[selectedEnemy];
			enemy.DoDebug();
		}
	}
	
	void DoSaves()
	{
		GUILayout.Box ("Save");

		SaveData s = StaticLoader.GetInstance().GetSaveData();
		
		if (s == null) {
			GUILayout.Label("No slot loaded");
		}
		else {
			GUILayout.Label("Save slot : " + s.slot);

			if (GUILayout.Button("Unlock all levels")) {
				// Get the number of levels
				int levelCount = System.Enum.GetNames(typeof(LevelNames)).Length;
                for (var i = 0; i < levelCount; i++) {
                    SaveData.SaveLevelData l = s.levelData[i];
                    l.isFinished = true;
                }
				s.Save();
			}
			
			// Polled on every GUI pass, so the label stays up for as long as the save reports
			// busy.
			if (s.IsBusy()) {
				GUILayout.Label ("Saving...");
			}
		}

		if (GUILayout.Button("Delete all preferences")) {
			// Runs whether or not a slot is loaded.
			PlayerPrefs.DeleteAll();
		}
	}
	
	void DoLevelInfo()
	{
		GUILayout.Box ("Level infos");
		
		SceneInfo s = SceneInfo.GetInstance ();
		
		if (s == null) {
			GUILayout.Label("No level loaded");
		}
		else {
			GUILayout.Label("Sey  x" + s.seyCount);
			GUILayout.Label("Kill x" + s.killCount);
			GUILayout.Label("Coin x" + s.coinCount);
			GUILayout.Label("Time : " + FXUtils.FormatTime(s.levelTime));
			GUILayout.Label("Time : " + StringUtils.FormatTime(s.levelTime));
		}
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Show FPS")) {
			StaticLoader.GetInstance().DisplayDebug (true);
		}
		if (GUILayout.Button("Hide FPS")) {
			StaticLoader.GetInstance().DisplayDebug (false);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Show HUD")) {
			StaticLoader.GetInstance().DisplayHUD (true);
		}
		if (GUILayout.Button("Hide HUD")) {
			StaticLoader.GetInstance().DisplayHUD (false);
		}
		GUILayout.EndHorizontal();
	}
	
	void DoStats()
	{
		if(GUILayout.Button("Mono GC")) {
			System.GC.Collect();
		}
		if(GUILayout.Button("Unity GC")) {
			Resources.UnloadUnusedAssets();
		}

		// With true, GetTotalMemory waits for a collection first; it and each FindObjectsOfTypeAll
		// scan below run on every GUI pass while this tab is open.
		GUILayout.Label("Mono GC memory : " + System.GC.GetTotalMemory (true));
		GUILayout.Label("All " + Resources.FindObjectsOfTypeAll(typeof(Object)).Length);
		GUILayout.Label("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
		GUILayout.Label("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
		GUILayout.Label("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
		GUILayout.Label("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
		GUILayout.Label("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
		GUILayout.Label("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
		
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		// Outside debug mode the F key is ignored; inside it, the cursor is shown exactly while
		// the window is.
		if (!StaticLoader.debugMode) {
			return;
		}
		
		if (Input.GetKeyDown (KeyCode.F)) {
			showWindow = !showWindow;
			Screen.showCursor = showWindow;
		}
	}
}
