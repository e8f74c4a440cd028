/*
 * Shows one level at a time in a chapter-select menu, with title, subtitle, preview texture and
 * saved stats, and lets the player step left or right and start the chosen level. OnWillBeVisible
 * works out how far the save has progressed, resets the selection to the first level and draws it
 * without animation. Update reads input and starts the ShowLevelTexture coroutine, which slides
 * the preview out, rewrites every label for the new selection and slides it back in. Input that
 * arrives while that coroutine runs is stored in flags and acted on once isAnimating clears.
 * Validate lets the owning screen start the selected level from outside the input checks.
 */
using UnityEngine;
using System.Collections;

public class MenuElementChapterSelect : MenuElement {

	public Texture2D[] levelTextures;
	public GameObject levelTexturesObject;
	public Renderer levelTexturesRenderer;

	public ArrayList levelTexturesObjectFaders = new ArrayList();
	public Transform levelTextureOrigin;
	/// <summary>
	/// True while ShowLevelTexture is sliding; Update then only buffers input instead of acting on
	/// it.
	/// </summary>
	bool isAnimating = false;
	/// <summary>
	/// Horizontal distance, in local units, that the preview slides out and back in.
	/// </summary>
	float screenSize = 0.005f;
	public TextMesh enemyCount;
	public TextMesh seyCount;
	public TextMesh timeCount;
	public TextMesh ubTimeCount;

	/// <summary>
	/// Duration in seconds of each half of the slide; travelTimer is restarted for the out and in
	/// phases, so a full change takes about twice this.
	/// </summary>
	float travelTime = 0.12f;
	Timer travelTimer = new Timer();

	public GameObject enemyPerfect;
	public GameObject seyPerfect;
	public GameObject timePerfect;
	public GameObject timePerfectFlag;

	public GameObject[] finishedUI;

	public TextMesh seyTotalCount;

	LevelNames selectedLevel;

	public Texture2D lockedTexture;

	public GameObject leftBracket;
	public GameObject rightBracket;

	/// <summary>
	/// Highest level index that may be played; any higher index is shown locked and cannot be
	/// validated.
	/// </summary>
	int maximumLevelIndex;
	int levelCount;

	/// <summary>
	/// Input seen during a slide, replayed by Update on the first frame after it ends and then
	/// cleared.
	/// </summary>
	bool hasPushedLeftDuringAnimation;
	bool hasPushedRightDuringAnimation;
	bool hasValidatedDuringAnimation;

	public TextMesh title;
	public TextMesh subTitle;

	/// <summary>
	/// Set by Validate; consumed and cleared by Update whether or not the element is active.
	/// </summary>
	bool externalValidate = false;

	public void Validate() {
		externalValidate = true;
	}

	public override void OnWillBeVisible ()
	{
		hasPushedRightDuringAnimation = false;
		hasPushedLeftDuringAnimation = false;
		hasValidatedDuringAnimation = false;

		externalValidate = false;

		isAnimating = false;

		SaveData data = StaticLoader.GetInstance().GetSaveData();
		levelCount = StaticLoader.playableLevelCount;

		// Start by assuming every level is open, then lower the limit to the first unfinished
		// level, which stays playable. Example: levels 0 and 1 finished and 2 not gives 2, so 3
		// and up are locked. If every saved level up to levelCount is finished, the limit stays
		// levelCount - 1.
		maximumLevelIndex = levelCount - 1;
		for(int i=0;i<levelCount&&i<data.levelData.Length;i++) {
			SaveData.SaveLevelData currentData = data.levelData[i];
			if(!currentData.isFinished) {
				maximumLevelIndex = i;
				break;
			}
		}

		Debug.Log("Maximum level index = "+maximumLevelIndex);

		selectedLevel = LevelNames.WLD0_STY1;

		// Without animation the coroutine has no yield to reach, so it runs straight through on
		// this call: the first level is drawn before the menu appears and isAnimating ends false.
		StartCoroutine(ShowLevelTexture(false, true));

		// Rebuilt each time the menu opens; every renderer under the preview gets a fader with the
		// same 0.12 s as travelTime, so fading and sliding finish together.
		levelTexturesObjectFaders.Clear();

		Renderer[] fadedRenderers = levelTexturesObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in fadedRenderers) {
			RendererFader rendererFader = r.GetComponent<RendererFader>();
			if(rendererFader==null) {
				rendererFader = r.gameObject.AddComponent<RendererFader>();
			}
			rendererFader.fadeTime = 0.12f;
			rendererFader.useRealTime = true;
			levelTexturesObjectFaders.Add(rendererFader);
		}
		
		seyTotalCount.text = data.GetTotalSeYCount().ToString();
	}

	IEnumerator ShowLevelTexture(bool animate, bool right) {
		if(animate) {
			isAnimating = true;

			travelTimer.realTime = true;
			travelTimer.SetInterval(travelTime);
			travelTimer.ReStart();

			// Slide out: going right moves the preview toward negative x, going left toward
			// positive x, eased with a Hermite curve over travelTimer's progress.
			Vector3 originPosition = levelTextureOrigin.localPosition;
			Vector3 targetPosition = originPosition;
			if(right) {
				targetPosition.x-=screenSize;
			} else {
				targetPosition.x+=screenSize;		
			}
			
			foreach(Fader fader in levelTexturesObjectFaders) {
				StartCoroutine(fader.FadeOut());
			}

			while(!travelTimer.Update()) {
				levelTexturesObject.transform.localPosition = Vector3.Lerp(originPosition, targetPosition, Mathfx.Hermite(0.0f, 1.0f, travelTimer.GetProgress()));
				yield return 0;
			}
			
			// Snap to the end point, since the last eased frame may stop short of it.
			levelTexturesObject.transform.localPosition = targetPosition;
		}

		int levelIndex = (int)selectedLevel;
		// Localized strings are keyed per level: title at 10000 + 1000 × index and subtitle at the
		// next id, so index 2 uses 12000 and 12001. A missing string falls back to the enum name.
		int locId = 10000;
		locId += 1000*(int)selectedLevel;
		string localized = Localization.GetString(locId);
		if(localized!=null) {
			title.text = localized.ToUpper();
		} else {
			title.text = selectedLevel.ToString();
		}
		localized = Localization.GetString(locId+1);
		if(localized!=null) {
			subTitle.text = localized;
		} else {
			subTitle.text = selectedLevel.ToString();
		}

		// Locked level: show the locked texture, string 801 in capitals as subtitle, and hide all
		// stats and perfect badges.
		if(levelIndex > maximumLevelIndex) {
			levelTexturesRenderer.material.mainTexture = lockedTexture;
			subTitle.text = Localization.GetString(801).ToUpper();
			enemyCount.text = string.Empty;
			seyCount.text = string.Empty;
			timeCount.text = string.Empty;
			ubTimeCount.text = string.Empty;
			enemyPerfect.SetActiveRecursively(false);
			seyPerfect.SetActiveRecursively(false);
			timePerfect.SetActiveRecursively(false);
		} else {

			levelTexturesRenderer.material.mainTexture = levelTextures[levelIndex];

			localized = Localization.GetString(locId+1);
			if(localized!=null) {
				subTitle.text = localized;
			} else {
				subTitle.text = selectedLevel.ToString();
			}

			SaveData.SaveLevelData levelData = StaticLoader.GetInstance().GetSaveData().levelData[levelIndex];
			Levels.LevelDescription levelDesc = StaticLoader.GetInstance().levels.descriptions[levelIndex];

			if(levelData.isFinished) {
				// Kills are capped at the level's enemy total, so the shown count never goes past
				// the total, e.g. 30/30.
				enemyCount.text = StringUtils.FormatNumber(Mathf.Min(levelData.killCount, levelDesc.enemyCount))+"/"+StringUtils.FormatNumber(levelDesc.enemyCount);
				seyCount.text = StringUtils.FormatNumber(levelData.seyCount)+"/"+StringUtils.FormatNumber(levelDesc.seyCount);
				timeCount.text = StringUtils.FormatTime(levelData.time);
				ubTimeCount.text = StringUtils.FormatTime(levelDesc.UBTime);
				enemyPerfect.SetActiveRecursively(SaveData.IsWarrior((LevelNames)levelIndex));
				seyPerfect.SetActiveRecursively(SaveData.IsDrunkenMaster((LevelNames)levelIndex));
				timePerfect.SetActiveRecursively(SaveData.IsMasterOfTime((LevelNames)levelIndex));

				foreach(GameObject go in finishedUI) {
					go.SetActiveRecursively(true);
				}

			} else {
				enemyCount.text = string.Empty;
				seyCount.text = string.Empty;
				timeCount.text = string.Empty;
				// An unfinished but unlocked level still shows its UBTime value while the other
				// stats stay blank.
				ubTimeCount.text = StringUtils.FormatTime(levelDesc.UBTime);
				enemyPerfect.SetActiveRecursively(false);
				seyPerfect.SetActiveRecursively(false);
				timePerfect.SetActiveRecursively(false);

				foreach(GameObject go in finishedUI) {
					go.SetActiveRecursively(false);
				}
			}
		}

		// Hide the left bracket on the first level and the right one on the last, so arrows appear
		// only where a move is possible.
		if(levelIndex<=0) {
			leftBracket.SetActiveRecursively(false);
		} else {
			leftBracket.SetActiveRecursively(true);
		}
		if(levelIndex>=levelCount - 1) {
			rightBracket.SetActiveRecursively(false);
		} else {
			rightBracket.SetActiveRecursively(true);
		}


		// Reset the bracket colours that Update set to selectedColor when the move was pushed.
		leftBracket.renderer.material.color = Color.black;
		rightBracket.renderer.material.color = Color.black;

		if(animate) {
			travelTimer.ReStart();

			// Slide in from the opposite side: going right, the new preview starts at +screenSize
			// and eases back to the origin while the faders fade in.
			Vector3 originPosition = levelTextureOrigin.localPosition;
			Vector3 targetPosition = originPosition;
			if(right) {
				targetPosition.x+=screenSize;
			} else {
				targetPosition.x-=screenSize;		
			}
			
			foreach(Fader fader in levelTexturesObjectFaders) {
				StartCoroutine(fader.FadeIn());
			}
			
			while(!travelTimer.Update()) {
				levelTexturesObject.transform.localPosition = Vector3.Lerp(targetPosition, originPosition, Mathfx.Hermite(0.0f, 1.0f, travelTimer.GetProgress()));
				yield return 0;
			}
		}

		// This final snap to the origin also covers the non-animated call.
		levelTexturesObject.transform.localPosition = levelTextureOrigin.localPosition;
		isAnimating = false;
	}

	// Update is called once per frame
	void Update () {
		if(isAnimating) {
			if(isActive) {
				// While sliding, only record input; validate wins over left and left over right,
				// and an external Validate counts as validate.
				if(externalValidate || CustomInputManager.GetInstance().GetGenericValidate()) {
					hasValidatedDuringAnimation = true;
				} else if(CustomInputManager.GetInstance().GetGenericLeft()) {
					hasPushedLeftDuringAnimation = true;	
				} else if(CustomInputManager.GetInstance().GetGenericRight()) {
					hasPushedRightDuringAnimation = true;	
				}
			}
		}
			else if(isActive) {
			// Buffered and live input are treated alike; validation loads only when the selection
			// is not past maximumLevelIndex.
			if(externalValidate || hasValidatedDuringAnimation || CustomInputManager.GetInstance().GetGenericValidate()) {
				if(selectedLevel<=(LevelNames)(maximumLevelIndex)) {
					LoadLevel();
				}
			} else if(hasPushedLeftDuringAnimation || CustomInputManager.GetInstance().GetGenericLeft()) {
				// Moves stop at index 0 and at levelCount - 1; each move pulses and colours its
				// bracket and starts an animated slide in the matching direction.
				if(selectedLevel>0) {
					selectedLevel--;
					leftBracket.GetComponent<Pulse>().PulseNow();
					leftBracket.renderer.material.color = selectedColor;
					StartCoroutine(ShowLevelTexture(true, false));
				}
			} else if(hasPushedRightDuringAnimation || CustomInputManager.GetInstance().GetGenericRight()) {
				if(selectedLevel<(LevelNames)(levelCount-1)) {
					selectedLevel++;
					rightBracket.GetComponent<Pulse>().PulseNow();
					rightBracket.renderer.material.color = selectedColor;
					StartCoroutine(ShowLevelTexture(true, true));
				}
			}

			// Clear all buffered input after one decision so a stored press fires only once.
			externalValidate = false;
			hasPushedRightDuringAnimation = false;
			hasPushedLeftDuringAnimation = false;
			hasValidatedDuringAnimation = false;
		} else {
			
			// When inactive, only an external Validate can start the level.
			if(externalValidate) {
				if(selectedLevel<=(LevelNames)(maximumLevelIndex)) {
					LoadLevel();
				}
			}
			externalValidate = false;
		}
	}
	
	void LoadLevel() {
		// Hide the menu before asking StaticLoader to load the selected level.
		screen.currentMenu.HideMenu();
		StaticLoader.GetInstance().LoadLevel(selectedLevel);
	}
}
