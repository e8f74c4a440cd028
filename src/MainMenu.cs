using UnityEngine;
using System.Collections;

public class MainMenu : Menu
{
	public Song menuMusic;
	public VideoPlayer videoPlayer;
	public MenuScreen selectSlotMenu;
	public MenuScreen gameMenu;
	public MenuScreen unauthorizedMenu;
	public FullScreenFader fsFader;
	public GameObject demoQuad;
	
	public Camera guiCamera;
	public Camera mainCamera;
	private int savedCullingMask;
	
	void Start()
	{
		demoQuad.renderer.enabled = false;
		// Keeps the original culling mask so it can be restored after the intro video.
		savedCullingMask = mainCamera.cullingMask;
		
		// The call is only made to force the save data to load before the check below.
		StaticLoader.GetInstance(); //Make sure we loaded the last save data
		
		fsFader.FadeInImmediate();
		
		//Check if the player already has a save slot
		if (StaticLoader.GetInstance().GetSaveData() != null)
		{
			firstScreen = gameMenu;
			//we had to load the game's savedata to do this check, let's not load it again
			AddScreenToHistory(selectSlotMenu);
			ShowMenu();
			
			SoundManager.GetInstance().PlayMusic(menuMusic);
			
			StartCoroutine(fsFader.FadeOut());
		}
		else //this is the very first time the game has been launched
		{
			firstScreen = selectSlotMenu;
			// Started by name so it could be stopped by name; the menu appears only after the
			// video ends.
			StartCoroutine("_FirstLaunch");
		}
	}
	
	IEnumerator _FirstLaunch()
	{
		mainCamera.cullingMask = 0;
		yield return 0; //Camera Culling mask doesn't get updated until the next frame!
		yield return new WaitForSeconds(0.7f);
		videoPlayer.Play();
	}
	
	/// <summary>
	/// Restores the camera and shows the menu once the intro video finishes.
	/// </summary>
	void OnMoviePlaybackEnded()
	{
		Debug.Log("OnPlaybackEnded");
		mainCamera.cullingMask = savedCullingMask;
		ShowMenu();
		
		SoundManager.GetInstance().PlayMusic(menuMusic);
		StartCoroutine(fsFader.FadeOut());
	}
}
