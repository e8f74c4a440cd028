using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

/// <summary>
/// An achievement whose id is an Achievements enum value, with the string form used by the social
/// API.
/// </summary>
public class LocalAchievement : IAchievement
{
	public Achievements id;
	public double percentCompleted;
	
	public bool completed;
	public bool hidden;
	public DateTime lastReportDate;
	
	string IAchievement.id {
		get { return id.ToString (); }
		set {
			
			// An unknown name is logged and leaves no achievement (NONE), which is not reported.
			try {
				id = (Achievements)(Enum.Parse (typeof(Achievements), value));
				
			} catch (Exception e) {
				id = Achievements.NONE;
				Debug.LogError (e.Message);
			}
		}
	}
	
	
	double IAchievement.percentCompleted {
		get { return percentCompleted; }
		set {
			percentCompleted = value;
		}
	}
	
	bool IAchievement.completed {
		// Completion is derived from percentCompleted reaching 100; the completed field is not
		// used.
		get { return percentCompleted >= 100; }
	}
	
	bool IAchievement.hidden {
		get { return hidden; }
	}
	
	DateTime IAchievement.lastReportedDate {
		get { return lastReportDate; }
	}

	void IAchievement.ReportProgress (Action<bool> callback)
	{
		// Reports false when no save data exists or the achievement is unknown.
		if (id != Achievements.NONE && StaticLoader.GetInstance ().GetSaveData () != null) {

			StaticLoader.GetInstance ().GetSaveData ().ReportProgress (id, this.percentCompleted);
			if (callback != null)
				callback (true);

		} else if (callback != null)
			callback (false);
	}

}
