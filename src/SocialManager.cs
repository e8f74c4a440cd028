/*
 * Reports achievement progress through Unity's Social API, with LocalPlatform made the active
 * platform, and keeps a local cache of the loaded achievements and their descriptions. Awake sets
 * the singleton, authenticates and starts loading the data. OnAchievementComplete and
 * OnAchievementProgress both go through SetAchievementProgress, which sends one report at a time
 * and queues any that arrive while a report is in flight. OnReportProgress updates the cache, may
 * show the HUD popup, then starts the next queued report. In debug mode the G key shows a window
 * for sending reports by hand and viewing loaded progress.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour
{
	// Keep track of pending achievements that we tried to report when
	// another achievement was being reported.
	private class PendingAchievement
	{
		public Achievements     achievementId;
		/// <summary>
		/// For a progress report this is a raw amount, later scaled by GetPercentTarget; for a
		/// completion it is an absolute percentage.
		/// </summary>
		public double           delta;
		public bool             isProgress;
	}
	
	#region singleton
	
	private static SocialManager instance;
	/// <summary>
	/// Gives the instance that Awake set, or searches the scene if it is read before Awake runs; it
	/// stays null when no SocialManager exists.
	/// </summary>
	public static SocialManager Instance {
		get {
			if (instance == null) {
				instance = (SocialManager)FindObjectOfType(typeof(SocialManager));
			}
			return instance;
		}
	}
	#endregion
	
	private void Awake()
	{		
		// Set even when social is off, so Instance still resolves, but nothing is loaded and every
		// report call returns early.
		instance = this;
		if (!StaticLoader.useSocial)
			return;
		rctAchievementsWindow = new Rect(20, 20, 250, 250);			
		
		// Create our custom social platform implementation.
        Social.Active = LocalPlatform.Instance;
		
		Social.localUser.Authenticate(OnSocialAuthenticate);
		Reload();
	}
	
	/// <summary>
	/// Both loads answer through callbacks; until they do, descriptions stay an empty array and the
	/// cache stays empty.
	/// </summary>
	public void Reload()
	{
		Social.LoadAchievementDescriptions(OnLoadAchievementDescriptions);
		Social.LoadAchievements(OnLoadAchievements);
	}
	
	private void OnSocialAuthenticate(bool success)
	{		
		Debug.Log("Social auth : "+success);
	}
	private void OnLoadAchievements(IAchievement[] acvs)
	{
		achievements.Clear();
		foreach (IAchievement d in acvs)
		{
			// Keyed by the id string, which is the Achievements name that SetAchievementProgress
			// looks up with id.ToString().
			achievements[d.id] = d;
		}
	}
	private void OnLoadAchievementDescriptions(IAchievementDescription[] acvs)
	{
		achievementDescriptions = acvs;
	}
	
	public void OnAchievementComplete(Achievements id)
	{
		try {
			if (!StaticLoader.useSocial)
				return;
			SetAchievementProgress(id, 100, false);
		}
		catch (Exception e) {
			Debug.LogError(e.Message+e.StackTrace);
		}
	}
	public void OnAchievementProgress(Achievements id, double delta)
	{
		try {
			if (!StaticLoader.useSocial)
				return;
			SetAchievementProgress(id, delta, true);
		}
		catch (Exception e) {
			Debug.LogError(e.Message+e.StackTrace);
		}
	}
	

	/// <summary>
	/// Example with LOT_OF_SEY (target 4000), 10 percent already cached and a progress delta of 40:
	/// 10 + 40*100/4000 = 11 percent. With the default target of 100, a delta of 5 adds 5 points. A
	/// completion sends 100 as an absolute value.
	/// </summary>
	private void SetAchievementProgress(Achievements id, double progress, bool isProgress)
	{
		if (achievementBeingReported != null)
		{
			PendingAchievement p = new PendingAchievement();
			p.achievementId = id;
			p.delta = progress;
			p.isProgress = isProgress;
			pendingAchievements.Add(p);
			return;
		}
		// The Hashtable indexer gives null for a missing key, so an achievement that was never
		// loaded counts as 0 percent progress.
		IAchievement acv = (IAchievement)achievements[id.ToString()];
		// An achievement already completed in the cache is skipped, unless socialForceReport is
		// set.
		if (!StaticLoader.socialForceReport && acv != null && acv.completed)
			return;
		IAchievement achievement = Social.CreateAchievement();
		achievement.id = id.ToString();
		achievementBeingReportedWasComplete = false;
		if (isProgress) {			
			double progressSoFar = 0;
			if (acv != null)
				progressSoFar = acv.percentCompleted;						
			// The sum is passed on as it is, so it can go above 100.
			achievement.percentCompleted = (progressSoFar + (progress*100) / GetPercentTarget(id));
		}
		else {
			achievement.percentCompleted = progress;
		}
		// Set before ReportProgress so that a callback arriving at once still finds the report,
		// and so that calls made in the meantime are queued.
		achievementBeingReported = achievement;

		achievement.ReportProgress(OnReportProgress);
	}
	
	void OnReportProgress(bool result)
	{
		// A failed report leaves the cache unchanged and is not retried; the queue still moves on.
		if (achievementBeingReported != null && result)
		{
			achievements[achievementBeingReported.id] = achievementBeingReported;
			if (!achievementBeingReportedWasComplete || StaticLoader.socialForceReport) {
				if (achievementBeingReported.completed) {
					// The description is found by parsing the id back into the enum and
					// subtracting one, e.g. enum value 3 uses descriptions[2]. This relies on
					// descriptions being loaded in enum order, starting with value 1.
					HUDShowAchievement.GetInstance().ShowAchievement(achievementDescriptions[((int)(Achievements)Enum.Parse(typeof(Achievements), achievementBeingReported.id))-1]);
	            }
			}
		}
		// Cleared before the queue is drained, so the next SetAchievementProgress sends its report
		// instead of queueing itself again.
		achievementBeingReported = null;
		
		if (pendingAchievements.Count > 0)
		{
			// Another achievement came in while we were reporting progress.
			// Report it now.
			PendingAchievement p = (PendingAchievement)pendingAchievements[0];
			// First in, first out; each callback starts only one queued report, and that report's
			// own callback starts the next one.
			pendingAchievements.RemoveAt(0);
			SetAchievementProgress(p.achievementId, p.delta, p.isProgress);
		}
	}
	
	private bool showDebug = false;
	private Rect rctAchievementsWindow;

	private ArrayList pendingAchievements = new ArrayList ();
	private Hashtable achievements = new Hashtable ();
	private IAchievementDescription[] achievementDescriptions = new IAchievementDescription[0];


	private IAchievement     achievementBeingReported = null;
	private bool             achievementBeingReportedWasComplete = false;
	
	void Update() {
		if (!StaticLoader.useSocial)
			return;
		if (StaticLoader.debugMode &&Input.GetKeyDown(KeyCode.G)) {
			showDebug = !showDebug;
			Screen.showCursor = showDebug;
		}
	}

	private Vector2 achievementsScrollPosition;
	
	string acvId = "ACV1";
	double acvProgress = 10;
			
	void DoAchievementsWindow(int windowID)
	{		
		GUILayout.BeginVertical("box");
		if (achievementBeingReported != null) {		
			GUILayout.Label("Working...");
		}
		else {
			GUILayout.BeginHorizontal();
			acvId = GUILayout.TextField(acvId);		
			// If the text is not a number, TryParse sets acvProgress to 0.
			double.TryParse(GUILayout.TextField(acvProgress.ToString()), out acvProgress);		
			GUILayout.EndHorizontal();
			if (GUILayout.Button("Report achievement")) {
				IAchievement achievement = Social.CreateAchievement();
				achievement.id = acvId;
				achievement.percentCompleted = acvProgress;
				// This hand-made report skips the queue and the cache and has no callback, so its
				// result only shows up after a fetch.
				achievement.ReportProgress(null);
			}
			
			if (GUILayout.Button("Fetch achievement descriptions")) {
				Social.LoadAchievementDescriptions(OnLoadAchievementDescriptions);
				Social.LoadAchievements(OnLoadAchievements);
			}
		}
		GUILayout.EndVertical();
		
		achievementsScrollPosition = GUILayout.BeginScrollView(achievementsScrollPosition);
		{
			foreach (IAchievementDescription d in achievementDescriptions)
			{
				GUILayout.BeginHorizontal("box");
				GUILayout.Label(d.image, GUILayout.Height(30), GUILayout.Width(40));
				GUILayout.Label(d.id);
				IAchievement acv = (IAchievement)achievements[d.id];
				if (acv != null)
				{
					GUILayout.Label("Progress : " + acv.percentCompleted);
				}
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.EndScrollView();
	}
	
	/// <summary>
	/// The amount that counts as 100 percent; with the default of 100, a delta equals that many
	/// percentage points.
	/// </summary>
	public double GetPercentTarget(Achievements acv)
	{
		double target = 100;
		switch(acv)
		{
		case Achievements.LOT_OF_SEY:
			target = 4000;
			break;
		case Achievements.LOT_OF_ENEMIES:
			target = 999;
			break;
		default:
			break;
		}
		return target;
	}

	private void OnGUI() {
		if (!showDebug || !StaticLoader.useSocial)
			return;

		if (Social.localUser != null && Social.localUser.authenticated)
		{
			GUILayout.Label("Connected as " + Social.localUser.userName);			
			
			Rect rct = UnityGuiUtils.AlignWindowLowerLeft(rctAchievementsWindow);		
			rct = GUI.Window(2, rct,
				DoAchievementsWindow, "Achievements",
			  	GUI.skin.GetStyle("window"));
		}
	}
	
	public void FetchAchievementData(int index, out IAchievementDescription description, out IAchievement achievement) {
		// The index is zero-based and maps to enum value index + 1, so index 0 gives value 1; an
		// index at or past the count gives two nulls.
		if (index < GetTotalAchievementCount())
			FetchAchievementData((Achievements)(index + 1), out description, out achievement);
		else {
			description = null;
			achievement = null;
		}
	}
	
	public void FetchAchievementData(Achievements id, out IAchievementDescription description, out IAchievement achievement)
	{
		description = null;
		achievement = null;
		try {
			// An exception, such as a bad index while descriptions are not loaded yet, is logged
			// and leaves both outputs null. achievement is also null when the cache has no entry
			// for that id.
			description = achievementDescriptions[(int)id-1];
			achievement = (IAchievement)achievements[description.id];
		}
		catch (Exception e) {
			Debug.LogError(e.Message);
		}
	}
	
	public int GetTotalAchievementCount() {
		// One less than the number of Achievements members, which sets the upper bound for the
		// index overload above.
		return Enum.GetValues(typeof(Achievements)).Length-1;
	}
}
