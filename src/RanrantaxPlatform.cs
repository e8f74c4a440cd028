/*
 * Connects Unity's Social API to a web server. One persistent component runs coroutines that post
 * forms, decode the JSON replies with MiniJSON and pass the results to the caller's callbacks.
 * Authenticate logs in with the id and hash kept in PlayerPrefs. When the server answers result 0,
 * an OnGUI nickname field appears, and a new account is created and saved. The session from login
 * is posted with score and achievement requests and is fed to the hasher. Achievement descriptions
 * come from a prefab loaded in Awake, and Instance builds the component on first use.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;

public class RanrantaxPlatform : MonoBehaviour, ISocialPlatform
{		
	#region private var

	/// <summary>
	/// Connection timeout in seconds
	/// </summary>
	private const float connectionTimeout = 3f;
	
	/// <summary>
	/// Built in Awake. It hashes the session for achievement requests, and the session, score and
	/// board for score reports.
	/// </summary>
	public Hasher hasher;
	
	/// <summary>
	/// Set true only when login or account creation returns a nonzero result; nothing here clears
	/// it.
	/// </summary>
	private bool isAuthenticated = false;
	
	private RanrantaxLocalUser localUser;
	
	/// <summary>
	/// Filled by the OnGUI text field and posted by _CreateAccount.
	/// </summary>
	private string nickname = String.Empty;
	/// <summary>
	/// True while _CreateAccount waits for the player; OnGUI draws the nickname field only then.
	/// </summary>
	bool creatingAccountAskCredentials = false;
	
	/// <summary>
	/// Instantiated from Resources in Awake and parented to this object.
	/// </summary>
	private GenericAchievementDescriptionContainer achievementDescriptionContainer;
	
	#endregion
	
	#region public var
	
	/// <summary>
	/// Id of the user
	/// </summary>
	[NonSerialized] public int userId = 1;
	
	/// <summary>
	/// Hash of the user
	/// </summary>
	[NonSerialized] public string userHash = "AAAAAAAAAAAAAAAA";
	
	/// <summary>
	/// Session of the user
	/// </summary>
	[NonSerialized] public string session = "BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB";
	
	#endregion
	
	/// <summary>
	/// Sent as the name field with each score report; login fills localUser.userName instead.
	/// </summary>
	private string username = "Guest";
	
	/// <summary>
	/// Load a bunch of users.
	/// </summary>
	void ISocialPlatform.LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
		// LoadUsers, LoadFriends and both native UIs throw NotSupportedException.
		throw new NotSupportedException();
	}
	/// <summary>
	/// Report progress of an achievement.
	/// </summary>
	void ISocialPlatform.ReportProgress(string achievementID, double progress, Action<bool> callback) {
		((IAchievement)new RanrantaxAchievement{ id = achievementID, percentCompleted = progress }).ReportProgress(callback);
	}
	/// <summary>
	/// Load descriptions of achievements.
	/// </summary>
	void ISocialPlatform.LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) {
		// Answers at once with the container's descriptions.
		callback(achievementDescriptionContainer.descriptions);
	}
	/// <summary>
	/// Load achievement information for authenticated user.
	/// </summary>
	void ISocialPlatform.LoadAchievements(Action<IAchievement[]> callback) {
		// The callback runs when the server replies, and gets an empty array if the reply can't be
		// read.
		StartCoroutine(_LoadAchievements(callback));
	}
	IAchievement ISocialPlatform.CreateAchievement() {
		return new RanrantaxAchievement();
	}
	/// <summary>
	/// Report a score to a leaderboard.
	/// </summary>
	void ISocialPlatform.ReportScore(long score, string board, Action<bool> callback) {
		StartCoroutine(_ReportScore(score, board, callback));
    }
	/// <summary>
	/// Loads scores for a leaderboard.
	/// </summary>
	void ISocialPlatform.LoadScores(string leaderboardID, Action<IScore[]> callback) {
		// Asks for the first ten entries from position 0, with no leaderboard object and no
		// success callback, so only the score array comes back.
		StartCoroutine(_LoadScoresRawData(leaderboardID, null, 0, 10, callback, null));
	}
	ILeaderboard ISocialPlatform.CreateLeaderboard() {
		return new RanrantaxLeaderboard();
	}
	void ISocialPlatform.ShowAchievementsUI() {
	    throw new NotSupportedException();
	}
	void ISocialPlatform.ShowLeaderboardUI() {
	    throw new NotSupportedException();
	}
	/// <summary>
	/// Authenticate the local user with the active Social API implementation.
	/// </summary>
	void ISocialPlatform.Authenticate(ILocalUser user, Action<bool> callback) {
		StartCoroutine(_Authenticate(callback));
	}
	/// <summary>
	/// Load friends.
	/// </summary>
	void ISocialPlatform.LoadFriends(ILocalUser user, Action<bool> callback) {
		throw new NotSupportedException();
	}	
	/// <summary>
	/// Return true when downloading scores for this board
	/// </summary>
	bool ISocialPlatform.GetLoading(ILeaderboard board) {
		// OnLoadScoresRawData clears loading once it has stored a reply, whether the request
		// failed or not.
		return board.loading;
	}
	
	ILocalUser ISocialPlatform.localUser {
		get {
			return localUser;
		}
	}
	
	/// <summary>
	/// The nickname field and button are drawn only while account creation waits. The button clears
	/// the flag, which ends _CreateAccount's wait on its next frame.
	/// </summary>
	private void OnGUI() {
		if (creatingAccountAskCredentials) {
			nickname = GUILayout.TextField(nickname);
			if (GUILayout.Button("Create Account"))
				creatingAccountAskCredentials = false;
		}
	}
	
	#region singleton
		
	private static RanrantaxPlatform instance;
	public static RanrantaxPlatform Instance {
		get {
			// Unity runs Awake inside AddComponent for an active object, and Awake assigns
			// instance, so the new component is returned at once. A destroyed instance tests false
			// and is replaced.
			if (!instance) {
				GameObject go = new GameObject("RanrantaxPlatform");
				go.AddComponent<RanrantaxPlatform>();
			}
			return instance;
		}
	}
		
	#endregion
	
	#region public property
	/// <summary>
	/// Returns true if the user is authenticated.
	/// </summary>
	public bool IsAuthenticated {
		get {
			return isAuthenticated;
		}		
	}
	
	/// <summary>
	/// Id of the user.
	/// </summary>
	public long UserId {
		get {
			return userId;
		}
		set {
			// Only the low 32 bits are kept: 4294967297 (2^32 + 1) becomes 1.
			userId = (int)value;
		}
	}
	
	/// <summary>
	/// Username of the local user.
	/// </summary>
	public string Username {
		get {
			return username;
		}
		set {
			username = value;
		}
	}
	#endregion
	
	#region mono
	/// <summary>
	/// Awake makes this component the singleton and keeps it across scene loads, along with the
	/// description container parented under it.
	/// </summary>
	private void Awake() {		
		instance = this;
		DontDestroyOnLoad(gameObject);
		localUser = new RanrantaxLocalUser();		
		hasher = new Hasher();
		hasher.salt = "SALT_PLACEHOLDER";
		hasher.saltIndex = 2;
		
		// With nothing stored, the hash is empty and the id is -1, which is what a first login
		// posts.
		userHash = PlayerPrefs.GetString("userHash",String.Empty);
		userId = PlayerPrefs.GetInt("userId",-1);
		
		GameObject achievementDescriptionContainerGo = (GameObject)Instantiate(Resources.Load("Achievements/AchievementDescriptionContainer"));
		achievementDescriptionContainerGo.transform.parent = transform;
		achievementDescriptionContainer = achievementDescriptionContainerGo.GetComponent<GenericAchievementDescriptionContainer>();
	}
	#endregion
	
	/// <summary>
	/// Timeout call back to sign failure when authentication times out. 
	/// </summary>
	private void Timeout(System.Action<bool> callback)
	{
		Debug.LogWarning("Ranrantax authentication timed out");	
		callback(false);
	}	
	
	/// <summary>
	/// Ranrantax server : load achievements
	/// </summary>
	public IEnumerator _LoadAchievements(System.Action<IAchievement[]> callback)
	{
		IAchievement[] acvs = new RanrantaxAchievement[0];
		Hashtable ht = new Hashtable();
		Hashtable userHashTable = new Hashtable();
		userHashTable["id"] = Instance.userId;
		userHashTable["session"] = Instance.session;
		ht["user"] = userHashTable;
		string hashString = Instance.session;
		string hashResult = Instance.hasher.GetHash(hashString);
		ht["hash"] = hashResult;
		ht["action"] = "GetAchievements";
		string jsonEncodedRequest = MiniJSON.JsonEncode(ht);
		WWWForm form = new WWWForm();
		form.AddField("request",jsonEncodedRequest);
		WWW www = new WWW("https://game-server.example/social/acv.php", form);		
        yield return www;
		Hashtable result = (Hashtable)MiniJSON.JsonDecode(www.text);
		if (result == null) {
			Debug.LogError("Error decoging leaderboard data.");			
		}
		else {
			int isuccess = (int)((double)result["result"]);
			ArrayList acvList = (ArrayList)result["achievements"];
			if (acvList != null) {				
				acvs = new RanrantaxAchievement[acvList.Count];
				for (int i=0; i<acvList.Count; i++) {
					Hashtable hacv = (Hashtable)acvList[i];
					RanrantaxAchievement acv = new RanrantaxAchievement();
					// The id comes as a numeric string naming an Achievements member: "4" parses
					// to 4.0, casts to 4 and becomes that member's name, or "4" if no member has
					// that value.
					acv.id = ((Achievements)(int)double.Parse((string)hacv["achievement_id"])).ToString();
					Debug.Log(acv.id.ToString());
					acv.percentCompleted = (double.Parse((string)hacv["progress"]));
					acvs[i] = acv;
				}
			}
		}
		// The callback gets the empty array when the reply can't be decoded or has no achievements
		// list.
		if (callback != null) {			
			callback(acvs);
		}
	}
	
	/// <summary>
	/// Ranrantax server : report score.
	/// </summary>
	IEnumerator _ReportScore(long score, string board, Action<bool> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("name",username);
		form.AddField("score",(int)score);
		form.AddField("stage",board);
		form.AddField("userId",userId);
		form.AddField("session",session);

		string hashString = session + ((int)score).ToString() + board.ToString();
		string hashResult = hasher.GetHash(hashString);

		form.AddField("key",hashResult);
		WWW www = new WWW("https://game-server.example/social/", form);	
		yield return www;
		Hashtable result = (Hashtable)MiniJSON.JsonDecode(www.text);
		if (callback != null)
			callback(result != null && (int)((double)result["result"]) == 1);
	}
	
	public void LoadScoresRawData(string leaderboardID, RanrantaxLeaderboard leaderboard, int from, int count, Action<IScore[]> scoreCallback, Action<bool> successCallback)
	{
		StartCoroutine(_LoadScoresRawData(leaderboardID, leaderboard, from, count, scoreCallback, successCallback));	
	}
	
	/// <summary>
	/// Ranrantax server : load scores.
	/// </summary>
	IEnumerator _LoadScoresRawData(string leaderboardID, RanrantaxLeaderboard leaderboard, int from, int count, Action<IScore[]> scoreCallback, Action<bool> successCallback)
	{
		Hashtable result = null;
		
		yield return new WaitForSeconds(0.3f);
		
		WWWForm form = new WWWForm();
		form.AddField("scoreId",-1);
		form.AddField("stage",leaderboardID);
		form.AddField("from",from);
		form.AddField("count",count);
		form.AddField("userId",userId);
		form.AddField("session",session);	
		
		WWW www = new WWW("https://game-server.example/social/", form);
		yield return www;
		Debug.Log(www.text);
		if (www.error != null) {
			Debug.LogError(www.error);				
		}
		else {			
			result = (Hashtable)MiniJSON.JsonDecode(www.text);		
		}
			
		OnLoadScoresRawData(result, leaderboard, scoreCallback, successCallback);
	}
	
	/// <summary>
	/// Turns a reply into RanrantaxScore entries. The leaderboard, if given, also gets maxRange,
	/// the player's own score or null, and loading false. A null result gives an empty array and
	/// success false, as does a reply with no scores list.
	/// </summary>
	void OnLoadScoresRawData(Hashtable result, RanrantaxLeaderboard leaderboard, Action<IScore[]> scoreCallback, Action<bool> successCallback)
	{		
		RanrantaxScore[] scores = new RanrantaxScore[0];
		if (result == null) {
			Debug.LogError("Error decoging leaderboard data.");			
		}
		else {
			ArrayList list = (ArrayList)result["scores"];
			if (leaderboard != null)
				leaderboard.maxRange = int.Parse((string)result["maxRange"]);
			if (list == null) {
				Debug.LogError("Error decoging leaderboard data (2).");	
			}
			else {
				scores = new RanrantaxScore[list.Count];
				for (int i=0; i<list.Count; i++) {
					Hashtable ha = (Hashtable)list[i];
					RanrantaxScore rankScore = new RanrantaxScore();
					// Each entry's fields are strings: position becomes the rank, and nickname
					// goes into userID.
					rankScore.rank = int.Parse((string)ha["position"]);
					rankScore.userID = (string)ha["nickname"];
					rankScore.value = int.Parse((string)ha["score"]);				
					scores[i] = rankScore;
				}								
			}
			if (leaderboard != null) {
				if (result["userScore"] != null) {
					Hashtable hat = (Hashtable)result["userScore"];
					leaderboard.localUserScore = new RanrantaxScore();
					leaderboard.localUserScore.value = int.Parse((string)hat["score"]);
					leaderboard.localUserScore.rank = 	int.Parse((string)hat["position"]);
				}
				else 
					leaderboard.localUserScore = null;
			}
		}
		if (leaderboard != null) {
			leaderboard.scores = scores;			
			leaderboard.loading = false;
		}
		if (scoreCallback != null)
			scoreCallback(scores);
		if (successCallback != null)
			successCallback(result != null && result["scores"] != null);
	}
	
	/// <summary>
	/// Ranrantax server : authenticate
	/// </summary>
	IEnumerator _Authenticate(Action<bool> callback) {

		yield return new WaitForSeconds(1f);
		
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("hash", userHash);
		
		WWW www = new WWW("https://game-server.example/social/login.php", form);		
        yield return www;
		
		Hashtable result = (Hashtable)MiniJSON.JsonDecode(www.text);
		if (result == null) {
			callback(false);
			Debug.LogError("Error decoging login data.");			
		}
		else {
			int r = (int)((double)result["result"]);
			if (r == 0) {
				// From here _CreateAccount calls the callback; this coroutine does not.
				StartCoroutine(_CreateAccount(callback));
			}
			else {
				session = (string)result["session"];
				localUser.userName = (string)result["nickname"];
				
				isAuthenticated = true;
				callback(true);
			}
		}
	}
	
	/// <summary>
	/// Ranrantax server : create a new account
	/// </summary>
	private IEnumerator _CreateAccount(System.Action<bool> callback)	
	{		
		creatingAccountAskCredentials = true;
		while (creatingAccountAskCredentials) yield return 0;
		
		WWWForm form = new WWWForm();
		form.AddField("nickname", nickname);
		WWW  www = new WWW("https://game-server.example/social/login.php", form);	
		yield return www;
		Hashtable result = (Hashtable)MiniJSON.JsonDecode(www.text);
		if (result == null) {
			callback(false);
			Debug.LogError("Error decoging login data.");			
		}
		else {
			Debug.Log(result["result"].GetType().ToString());
			int r = (int)((double)result["result"]);
			if (r == 0) {
				callback(false);
			}
			else {				
				session = (string)result["session"];
				userHash = (string)result["hash"];
				// The id arrives as a double and is cast to int.
				userId = (int)((double)result["userId"]);
				PlayerPrefs.SetInt("userId",userId);
				PlayerPrefs.SetString("userHash",userHash);
				localUser.userName = (string)result["nickname"];
				
				isAuthenticated = true;
				callback(true);
			}
		}
	}
	
	public void LoadScores(ILeaderboard board, Action<bool> callback)
	{
		// Hands the request to the board itself.
		board.LoadScores(callback);
	}
	
}
