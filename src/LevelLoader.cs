/*
 * Keeps the single loaded level. LoadLevel unloads the current level, loads the next additively
 * and asynchronously, finds its EditableLevel and passes it to StartLevel. StartLevel sets the
 * level up, hands it to PlayerManager and fades out the loading and full-screen faders. Start
 * covers a level already in the scene.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {

    // should be in a global loader
    public PlayerManager playerManager;
     
    static LevelLoader instance;
    GameObject currentLoadedLevel;
    
    public static LevelLoader GetInstance()
    {
        if (instance == null)
            instance = GameObject.FindObjectOfType(typeof(LevelLoader)) as LevelLoader;
        return instance;
    }
    
    public EditableLevel GetCurrentLevel()
    {
    	if(currentLoadedLevel != null)
    		return currentLoadedLevel.GetComponent(typeof(EditableLevel)) as EditableLevel;
    	return null;
    }
    

    void Awake()
    {
        instance = this;
    }
    
    public bool IsLevelLoaded()
    {
    	return (currentLoadedLevel != null);
    }

	void Start () {
        // "Search" for the level, if it is already loaded
        EditableLevel level = GameObject.FindObjectOfType(typeof(EditableLevel)) as EditableLevel;
        if(level != null)
        {
        	currentLoadedLevel = level.gameObject;
        	StartLevel(level);
        }
	}
	
	public void UnloadLevel()
	{
        if (currentLoadedLevel != null)
        {
            // Closes the FPS stats opened by StartNewLevel in StartLevel.
            StaticLoader.GetInstance().fpsStats.End();
            playerManager.StopLevel();
            Destroy(currentLoadedLevel);
            currentLoadedLevel = null;
        }
        // Cleanup !
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        
        if(StaticLoader.profile)
        	MemoryDebug.GetInstance().Print();
	}
	
    /// <summary>
    /// It yields, so it must be run with StartCoroutine.
    /// </summary>
    public IEnumerator LoadLevel(string levelName)
    {
    	// On unload d'abord le level
    	UnloadLevel();
    	
    	// On attend une frame non ?
	    yield return 0;
	    
        // Pour insuffler une petite différence je load en additif
        var e = Application.LoadLevelAdditiveAsync(levelName);
        while (!e.isDone)
        {
            Debug.Log("Level " + levelName + " : " + e.progress);
            yield return 0;
        }
        Debug.Log("Level " + levelName + " complete");

        // Pour éviter que ca boucle tres frequement
        yield return 0;

		// On prend le level chargé
		EditableLevel level = GameObject.FindObjectOfType(typeof(EditableLevel)) as EditableLevel;
		currentLoadedLevel = level.gameObject;
        
        StartLevel(level);
    }
    
    public void StartLevel()
    {
        // Requires a loaded level, because currentLoadedLevel is used directly.
        StartLevel(currentLoadedLevel.GetComponent(typeof(EditableLevel)) as EditableLevel);
    }
    
    public void StartLevel(EditableLevel level)
    {
        StaticLoader.GetInstance().fpsStats.StartNewLevel(level.level.ToString());

        level.Setup();
        
        // Uses the PlayerManager singleton when none was assigned in the inspector.
        if(playerManager == null)
            playerManager = PlayerManager.GetInstance();
        
        if(playerManager != null)
        {
            playerManager.StartLevel(level);
            if(LoadingScreen.GetInstance().IsFadedIn())
            	StartCoroutine(LoadingScreen.GetInstance().FadeOut());

			if(CameraTraveling.GetInstance().fullScreenFader.IsFadedIn())
				StartCoroutine("WaitAndFadeOut");
        }
    }
    
	IEnumerator WaitAndFadeOut()
	{
		yield return new WaitForSeconds(0.3f);
		StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeOut());
	}
	
	void Update () {

    }
}
