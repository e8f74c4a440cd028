/*
 * A singleton menu that pauses the game by setting Time.timeScale to zero and pausing the playing
 * audio sources. It remembers those sources, so unpausing resumes only the ones it paused.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu : Menu {
		
	
	public	bool	paused = false;
	public	bool	canPause = true;
	
	public	GameObject		demoQuad; // for backer build only
	
	static PauseMenu instance;
	
	ArrayList audioSourcesToBeResumed = new ArrayList();
	
	
	public static PauseMenu GetInstance()
	{
		if(instance == null)
		{
			instance = (PauseMenu)Object.FindObjectOfType(typeof(PauseMenu));
		}
		
		return instance;
	}
	
	void Start()
	{
		demoQuad.renderer.enabled = false;
	}
	
	// Static method to get the state of pause
	public static bool IsPaused()
	{
		return GetInstance().paused;
	}
	
	// Enable/Disable the pause menu and accordingly pause & unpause the game.
	public void ShowPauseMenu()
	{
		if(!canPause)
			return;
		
		// Works as a toggle. When canPause is false, both opening and closing are blocked.
		if(paused)
			HideMenu();
		else
			ShowMenu();
	}
	
	
	public override void OnStartMenu ()
	{
		// Pause the game
		paused = true;
		Time.timeScale = 0.0f;
		
		foreach( AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
		{
			// Sources with ignoreListenerVolume set keep playing during the pause. Only the other
			// sources are recorded for OnQuitMenu.
			if(a.isPlaying && !a.ignoreListenerVolume)
			{
				a.Pause();
				audioSourcesToBeResumed.Add(a);
				
			}
		}
		
	}
	
	public override void OnQuitMenu ()
	{
		// Unpause the game
		paused = false;
		Time.timeScale = 1.0f;
		
		foreach(AudioSource a in audioSourcesToBeResumed)
		{
			// Calls Play on each source that OnStartMenu paused. Clearing the list afterwards
			// stops a later pause from touching stale entries.
			a.Play();
		}
		audioSourcesToBeResumed.Clear();
	}
	
}
