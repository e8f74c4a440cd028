/*
 * Runs the final fight in stages: the trigger starts the mechanical boss, which calls
 * OnMechnicalBossEnded to bring in the final boss, and OnBossEnded then plays the closing
 * sequence. currentStatus goes from NONE to MECHANICAL, or straight to BOSS when skipToFinalBoss
 * is set, then to END. Because OnTriggerEnter acts only in NONE, a later trigger entry does not
 * restart the fight. Both bosses get this object as their manager so they can make these
 * callbacks. The ending shows winEnd or looseEnd depending on StaticLoader's HasEnoughTotalSeY.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EpicEndBattle : Element
{
	private enum STATUS
	{
		NONE,
		MECHANICAL,
		BOSS,
		END,
	}
	
	public EpicMechanicalBoss mechanicalBoss;
	public FinalBoss finalBoss;
	
	public Cutscene endCutscene;
	public Transform endTransform;
	
	public Song fightSong;
	
	public bool skipToFinalBoss;
	
	public EpicEndBattleDoors leftDoor, rightDoor;
	
	public GameObject finalBossFX;
	
	public GameObject winEnd;
	public GameObject looseEnd;
	
	/// <summary>
	/// Reset when the player enters the trigger, and set by EpicMechanicalBoss.OnHit whenever a hit
	/// uses a weapon other than CONTACT_BOMB.
	/// </summary>
	public bool wasHitByOtherThanBomb = false;
	
	private STATUS currentStatus;
	
	// Use this for initialization
	void Start ()
	{
		currentStatus = STATUS.NONE;
		// Hides the final boss, both endings and the final boss effects. The left door is opened
		// on its pass-through layer and the right door is closed.
		finalBoss.gameObject.SetActiveRecursively(false);
		winEnd.SetActiveRecursively(false);
		looseEnd.SetActiveRecursively(false);
		leftDoor.Open(false);
		rightDoor.Close();
		finalBossFX.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (currentStatus == STATUS.NONE)
		{
			wasHitByOtherThanBomb = false;
			
			this.OnUsed();
			
			// The mechanical boss normally closes the left door when it arrives, so this door is
			// shut here when that boss is skipped.
			if (skipToFinalBoss)
			{
				leftDoor.Close();
				OnMechnicalBossEnded();
			}
			else
			{
				mechanicalBoss.manager = this;
				mechanicalBoss.Go();
				
				currentStatus = STATUS.MECHANICAL;
			
				SoundManager.GetInstance().PlayMusic(fightSong);
			}
		}
	}
	
	public void OnMechnicalBossEnded()
	{
		Debug.Log("Mechanical boss ended.");
		currentStatus = STATUS.BOSS;
		
		finalBoss.gameObject.SetActiveRecursively(true);
		
		finalBoss.manager = this;
		
		// Fades out the full-screen fader that the mechanical boss's death faded to white, which
		// reveals the final boss.
		StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeOut());
	}
	
	public void OnBossEnded()
	{
		currentStatus = STATUS.END;
		StartCoroutine("End");
		
		SocialManager.Instance.OnAchievementComplete(Achievements.END_CRYBABY);
	}
	
	private IEnumerator End()
	{
		SceneInfo.GetInstance().killCount = 1;
		
		// Points the camera at the player with an extra offset for the two laugh animations. The
		// offsets are cleared three seconds later, before the right door opens and the player is
		// set to follow endTransform.
		CameraTraveling.GetInstance().alternateTarget = PlayerManager.GetInstance().playerRoot.transform;
		CameraTraveling.GetInstance().morePositionOffset = new Vector3(0, 0, 9);
		CameraTraveling.GetInstance().moreRotationOffset = new Vector3(0, 0, 0);
		
		PlayerManager.GetInstance().DisableControls();
		
		PlayerManager.GetInstance().soundBank.PlaySound("Laugh");
		PlayerManager.GetInstance().controller._animation.CrossFade("idle4_new");
		PlayerManager.GetInstance().controller._animation.CrossFadeQueued("idle0");
		
		yield return new WaitForSeconds(2);
		
		PlayerManager.GetInstance().controller._animation.CrossFade("turnatk2");
		PlayerManager.GetInstance().controller._animation.CrossFadeQueued("idle0");
		
		PlayerManager.GetInstance().soundBank.PlaySound("Laugh");
		
		yield return new WaitForSeconds(1);
		
		CameraTraveling.GetInstance().alternateTarget = null;
		CameraTraveling.GetInstance().morePositionOffset = Vector3.zero;
		CameraTraveling.GetInstance().moreRotationOffset = Vector3.zero;


		yield return new WaitForSeconds(0.5f);
		
		rightDoor.Open(false);
		
		PlayerManager.GetInstance().Follow(endTransform);
		
		// The same HasEnoughTotalSeY check as in the credits decides which ending object is shown
		// and whether the village achievement is awarded.
		if (StaticLoader.GetInstance().HasEnoughTotalSeY())
		{
			winEnd.SetActiveRecursively(true);
			
			SocialManager.Instance.OnAchievementComplete(Achievements.END_SAVE_VILLAGE);
		}
		
		else
		{
			looseEnd.SetActiveRecursively(true);
		}
	}
	
	public override void CancelUse()
	{
		Debug.Log("Cancel boss use");
		Destroy(mechanicalBoss.lifeBar.gameObject);
		Destroy(finalBoss.lifeBar.gameObject);
		
		SoundManager.GetInstance().StopMusic();
	}
}
