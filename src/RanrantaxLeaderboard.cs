/*
 * Leaderboard object whose scores, local user score and maximum range are public fields filled
 * from outside. LoadScores marks it as loading and hands its id, itself, the range's start and
 * count, and the callback to RanrantaxPlatform. User filter, scope, time scope and title throw.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class RanrantaxLeaderboard : ILeaderboard {
	
	public bool loading = false;
	
	string id;
	public int maxRange;
	public RanrantaxScore localUserScore;
	public RanrantaxScore[] scores = new RanrantaxScore[0];
	/// <summary>
	/// By default a request starts at index 0 and asks for 10 scores.
	/// </summary>
	public  UnityEngine.SocialPlatforms.Range range = new UnityEngine.SocialPlatforms.Range (0, 10);
	
	void ILeaderboard.SetUserFilter (string[] userIDs)
	{
		throw new System.NotImplementedException ();
	}
	
	void ILeaderboard.LoadScores (Action<bool> callback)
	{
		
		// Nothing in this class clears the flag again; it stays set until something resets the
		// public field.
		loading = true;
		RanrantaxPlatform.Instance.LoadScoresRawData (id, this, range.from, range.count, null, callback);
		
	}
	
	bool ILeaderboard.loading {
		get {
			return loading;
		}
	}
	
	string ILeaderboard.id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
	
	UserScope ILeaderboard.userScope {
		get {
			throw new System.NotImplementedException ();
		}
		set {
			throw new System.NotImplementedException ();
		}
	}
	
	UnityEngine.SocialPlatforms.Range ILeaderboard.range {
		get {
			return range;
		}
		set {
			range = value;
		}
	}
	
	TimeScope ILeaderboard.timeScope {
		get {
			throw new System.NotImplementedException ();
		}
		set {
			throw new System.NotImplementedException ();
		}
	}
	
	IScore ILeaderboard.localUserScore {
		get {
			return localUserScore;
		}
	}
	
	uint ILeaderboard.maxRange {
		get {
			// The cast does not check the sign, so a maxRange of -1 reads as 4294967295.
			return (uint)maxRange;
		}
	}
	
	IScore[] ILeaderboard.scores {
		get {
			return scores;
		}
	}
	
	string ILeaderboard.title {
		get {
			throw new System.NotImplementedException ();
		}
	}
}
