/*
 * Holds one player's progress on an achievement and reports it to a server through Unity's
 * IAchievement. Setting id parses the string into the Achievements enum. ReportProgress then runs
 * a coroutine on RanrantaxPlatform.Instance that posts a JSON request with the user id, session
 * and a hash, and passes the server's answer to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;

public class RanrantaxAchievement : IAchievement
{
	private string _id;
	private Achievements achievementId;
	public double percentCompleted = 0; 
	public bool hidden = false;
	public DateTime lastReportedDate = DateTime.Now;
	
	void IAchievement.ReportProgress(Action<bool> callback) {
		// When the id is NONE, no request is sent, and a null callback means the failure goes
		// unreported.
		if (achievementId != Achievements.NONE) {
			RanrantaxPlatform.Instance.StartCoroutine(_ReportProgress(callback));
		}
		else {
			if (callback != null) {
				Debug.LogError("Achievement id wrong.");
				callback(false);
			}
		}
	}
	
	/// <summary>
	/// Ranrantax server : report achievement progress
	/// </summary>
	public IEnumerator _ReportProgress(System.Action<bool> callback)
	{
		yield return new WaitForSeconds(0.35f);
		
		bool success = false;
		Hashtable ht = new Hashtable();
		Hashtable userHashTable = new Hashtable();
		userHashTable["id"] = RanrantaxPlatform.Instance.userId;
		userHashTable["session"] = RanrantaxPlatform.Instance.session;
		ht["user"] = userHashTable;
		
		Hashtable acvHashtable = new Hashtable();
		acvHashtable["id"] = ((int)achievementId);
		acvHashtable["percentCompleted"] = percentCompleted;
		ht["achievement"] = acvHashtable;
		
		// The hash covers the session, the completion flag (percentCompleted of 100 or more, as a
		// bool string) and the id string, but not the percentage itself.
		string hashString = RanrantaxPlatform.Instance.session + ((IAchievement)this).completed.ToString() + _id;
		string hashResult = RanrantaxPlatform.Instance.hasher.GetHash(hashString);
		ht["hash"] = hashResult;
		ht["action"] = "ReportProgress";
		string jsonEncodedRequest = MiniJSON.JsonEncode(ht);
		WWWForm form = new WWWForm();
		form.AddField("request",jsonEncodedRequest);
		WWW www = new WWW("https://game-server.example/social/acv.php", form);		
        yield return www;
		Debug.Log(www.text);
		Hashtable result = (Hashtable)MiniJSON.JsonDecode(www.text);
		if (result == null) {
			Debug.LogError("Error decoging leaderboard data.");			
		}
		else {
			// The decoded number arrives as a double, so it is cast twice. Success needs a result
			// of exactly 1 and a non-null callback.
			int isuccess = (int)((double)result["result"]);
			if (isuccess == 1 && callback != null) {
				success = true;
			}
		}
		if (callback != null) {			
			callback(success);
		}
	}
	
	public string id {
		get {
			return _id;
		}
		set {
			// If parsing fails, the error is logged and both _id and achievementId keep their
			// previous values.
			try { 
				achievementId = (Achievements)Enum.Parse(typeof(Achievements),value);
				_id = value;
			}
			catch (Exception e) {
				Debug.LogError(e.Message);	
			}
		}
	}
	
	
	double IAchievement.percentCompleted {
		get {			
			return percentCompleted;
		}
		set {
			percentCompleted = value;
		}
	}
	
	bool IAchievement.completed {
		get {
			return percentCompleted >= 100;
		}
	}
	
	bool IAchievement.hidden {
		get {
			return hidden;
		}
	}
	
	DateTime IAchievement.lastReportedDate {
		get {
			return lastReportedDate;
		}
	}
}
