/*
 * Score entry whose fields are set directly and exposed through IScore. Reporting sends the value
 * and leaderboard id through Social.ReportScore to the active platform. The date is taken when the
 * object is created; the defaults are rank -1 and ids "none".
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class RanrantaxScore : IScore {
	
		
	private string leaderboardID = "none";
	public long value;
	public string userID = "none";
	public int rank = -1;
	public DateTime date = DateTime.Now;
	

	void IScore.ReportScore (Action<bool> callback)
	{
		Social.ReportScore (value, leaderboardID, callback);
	}
	
	string IScore.leaderboardID {
		get {
			return leaderboardID;
		}
		set {
			leaderboardID = value;
		}
	}
	
	long IScore.value {
		get {
			return value;
		}
		set {
			this.value = value;
		}
	}
	
	DateTime IScore.date {
		get {
			return date;
		}
	}
	
	string IScore.formattedValue {
		get {
			return Convert.ToString (value);
		}
	}
	
	string IScore.userID {
		get {
			return userID;
		}
	}
	
	int IScore.rank {
		get {
			return rank;
		}
	}

}
