/*
 * Offline ISocialPlatform that keeps achievements in the game's save data rather than in a network
 * service. A lazily created singleton object survives scene loads and owns one local user and a
 * copy of the achievement description prefab loaded from Resources. Reported progress is wrapped
 * in a LocalAchievement whose id is parsed from the string and is then passed on to the save data.
 * Loading achievements reads them back from the same place. Authentication always succeeds, while
 * leaderboard, score, UI, user and friend calls throw.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LocalPlatform : MonoBehaviour, ISocialPlatform
{
	/// <summary>
	/// Set in Awake from the instantiated prefab; every description request reads its array.
	/// </summary>
	GenericAchievementDescriptionContainer achievementDescriptionContainer;
	/// <summary>
	/// Report progress of the specified achievementID,double progress and callback.
	/// </summary>
	/// <param name="achievementID">Achievement ID.</param>
	/// <param name="progress">Progress.</param>
	/// <param name="callback">Callback.</param>
	void ISocialPlatform.ReportProgress (string achievementID, double progress, Action<bool> callback)
	{
		// The id goes through the interface setter, so an unknown name becomes NONE and the report
		// then answers false.
		LocalAchievement achieve = new LocalAchievement ();
		((IAchievement)achieve).id = achievementID;
		achieve.percentCompleted = progress;
		((IAchievement)achieve).ReportProgress (callback);
	}
	
	void ISocialPlatform.LoadAchievementDescriptions (Action<IAchievementDescription[]> callback)
	{
		callback.Invoke (achievementDescriptionContainer.descriptions);
		
	}
	
	void ISocialPlatform.LoadAchievements (Action<IAchievement[]> callback)
	{
		// Without save data the callback still runs, with an empty array, so callers always get an
		// answer.
		if (StaticLoader.GetInstance ().GetSaveData () != null)
			callback.Invoke (StaticLoader.GetInstance ().GetSaveData ().achievements);
		else
			callback.Invoke (new LocalAchievement[] {  });
		
	}

	IAchievement ISocialPlatform.CreateAchievement ()
	{
		return new LocalAchievement ();

	}

	void ISocialPlatform.ReportScore (Int64 score, string board, Action<bool> callback)
	{
		throw new NotImplementedException ();
	}

	public void LoadScores (ILeaderboard board, Action<bool> callback)
	{
		throw new NotImplementedException ();
	}
	
	void ISocialPlatform.LoadScores (string leaderboardID, Action<IScore[]> callback)
	{
		throw new NotImplementedException ();
	}

	ILeaderboard ISocialPlatform.CreateLeaderboard ()
	{
		throw new NotImplementedException ();
	}
	
	void ISocialPlatform.ShowAchievementsUI ()
	{
		throw new NotImplementedException ();
	}
	
	void ISocialPlatform.ShowLeaderboardUI ()
	{
		throw new NotImplementedException ();
	}

	void ISocialPlatform.LoadUsers (string[] userIDs, Action<IUserProfile[]> callback)
	{
		throw new NotImplementedException ();
	}
	
	void ISocialPlatform.Authenticate (ILocalUser user, Action<bool> callback)
	{
		callback.Invoke (true);
	}
	
	void ISocialPlatform.LoadFriends (ILocalUser user, Action<bool> callback)
	{
		throw new NotImplementedException ();
	}
	
	bool ISocialPlatform.GetLoading (ILeaderboard board)
	{
		throw new NotImplementedException ();
	}
	/// <summary>
	/// The instance.
	/// </summary>
	private static LocalPlatform instance;
	public static LocalPlatform Instance {
		get {
			// Unity's object truth test also treats a destroyed instance as missing. AddComponent
			// runs Awake at once, which sets instance before it is returned.
			if (!instance) {
				GameObject go = new GameObject ("LocalPlatform");
				go.AddComponent<LocalPlatform> ();
				
			}
			return instance;
		}
	}
	LocalLocalUser localUser;
	void Awake ()
	{
		instance = this;
		GameObject.DontDestroyOnLoad (gameObject);
		localUser = new LocalLocalUser ();
		GameObject achievementDescriptionContainerGO = (GameObject)(Instantiate (Resources.Load ("Achievements/AchievementDescriptionContainer")));
		achievementDescriptionContainerGO.transform.parent = transform;
		achievementDescriptionContainer = achievementDescriptionContainerGO.GetComponent<GenericAchievementDescriptionContainer> ();
	}
	
	ILocalUser ISocialPlatform.localUser {
		get {
			return localUser;
		}
	}
	
}
