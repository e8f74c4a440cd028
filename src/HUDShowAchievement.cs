/*
 * Singleton HUD popup for unlocked achievements. ShowAchievement starts a coroutine, or queues the
 * description while one is already running. The coroutine sets icon and title, replays the appear
 * animation from time zero and waits for its length. It then takes the oldest queued entry, until
 * the queue is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class HUDShowAchievement : MonoBehaviour {
	public Renderer iconRenderer;
	public TextMesh titleText;
	public Animation appearAnimation;
	private bool showingAchievement;
	private static HUDShowAchievement instance;
	private ArrayList pendingAchievements = new ArrayList();

	public static HUDShowAchievement GetInstance()
	{
		if (instance == null)
		{
			instance = (HUDShowAchievement)FindObjectOfType(typeof(HUDShowAchievement));
		}
		return instance;
	}
	
	public void ShowAchievement(IAchievementDescription description)
	{
		if (showingAchievement)
		{
			pendingAchievements.Add(description);
		}
		else
		{
			showingAchievement = true;
			StartCoroutine(_ShowAchievement(description));
		}
	}
	
	private IEnumerator _ShowAchievement(IAchievementDescription description)
	{
		while (description != null)
		{
			iconRenderer.material.mainTexture = description.image;
			titleText.text = description.title;
			AnimationState astate = appearAnimation[appearAnimation.clip.name];
			astate.enabled = true;
			astate.time = 0.0f;
			appearAnimation.Sample();
			appearAnimation.Play();
			yield return new WaitForSeconds(astate.length);
			
			description = null;
			// Entries leave the queue in the order they were added.
			if (pendingAchievements.Count > 0)
			{
				description = (IAchievementDescription) pendingAchievements[0];
				pendingAchievements.RemoveAt(0);
			}
		}
		showingAchievement = false;
	}
	
	/// <summary>
	/// Applies the clip's first frame and then stops it, so the popup rests at its starting pose
	/// until something is shown.
	/// </summary>
	void Start()
	{
		showingAchievement = false;
		
		AnimationState a = appearAnimation[appearAnimation.clip.name];
		a.enabled = true;
		appearAnimation.Play();
		a.time = 0.0f;
		appearAnimation.Sample();
		appearAnimation.Stop();
	}

	void Update()
	{
	}
}
