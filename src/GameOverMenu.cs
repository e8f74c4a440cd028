/*
 * Runs the game-over screen. Once the controls singleton exists and the beginning cutscene has
 * started, it pauses the cutscene and counts down from 10. A key press resumes the cutscene,
 * restores the default lives and, six seconds later, reloads lastLevelLoaded. If the count reaches
 * zero, the main menu is loaded instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameOverMenu : MonoBehaviour
{
	/// <summary>
	/// Static, so its value stays across scene loads; it is read when the player continues.
	/// </summary>
	public static LevelNames lastLevelLoaded = LevelNames.WLD0_STY1;
	public Cutscene beginningCutscene;
	public Cutscene tryAgainCutscene;
	public GameObject pressAKey;
	public Transform menu;
	
	public TextMesh countDown;
	
	private int timeRemaining = 10;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("_Go");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	Timer countDownTimer = new Timer();
	
	private IEnumerator _Go()
	{
		while (CharacterControls.GetInstance() == null || !beginningCutscene.IsStarted()) yield return 0;
		
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		
		beginningCutscene.anim.GetComponent<GenericAnimationProxy>().PauseAnimation();
		
		countDownTimer.SetInterval(1);
		
		bool cancel = false;
		
		while (timeRemaining > 0)
		{
			countDown.text = timeRemaining.ToString();
			while (!countDownTimer.Update())
			{
				if (CustomInputManager.GetInstance().AnyKey())
				{
					cancel = true;
					// Setting 1 lets the decrement after the break end the outer loop at once.
					timeRemaining = 1;
					break;
				}
				yield return 0;
			}
			timeRemaining--;
		}
		
		pressAKey.SetActiveRecursively(false);
		
		if (cancel)
		{
			countDown.gameObject.SetActiveRecursively(false);
		
			SceneInfo.GetInstance().lives = SceneInfo.defaultLivesNumber;
			
			beginningCutscene.anim.GetComponent<GenericAnimationProxy>().ResumeAnimation();
			
			yield return new WaitForSeconds(6);
			StaticLoader.GetInstance().LoadLevel(lastLevelLoaded);
		}
		
		else
		{
			countDown.text = timeRemaining.ToString();
			StaticLoader.GetInstance().GoToMainMenu();
		}
	}
}
