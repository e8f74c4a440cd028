// Stand-in for the Unity engine: Social and the UnityEngine.SocialPlatforms interfaces (pre-Unity-5 shape).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
				{
					active = new NoPlatform();
				}
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			Active.LoadAchievementDescriptions(callback);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static IAchievement CreateAchievement()
		{
			return Active.CreateAchievement();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		bool GetLoading(ILeaderboard board);
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IAchievement
	{
		void ReportProgress(Action<bool> callback);
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface IScore
	{
		void ReportScore(Action<bool> callback);
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		bool loading { get; }
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
	}

	public enum UserState
	{
		Online,
		OnlineAndAway,
		OnlineAndBusy,
		Offline,
		Playing
	}

	public enum UserScope
	{
		Global,
		FriendsOnly
	}

	public enum TimeScope
	{
		Today,
		Week,
		AllTime
	}

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	// What Social.Active is until the game sets its own platform: nobody signed in, nothing stored.
	internal sealed class NoPlatform : ISocialPlatform
	{
		public ILocalUser localUser
		{
			// localUser is null here, so Social.localUser gives null and reading any member of it
			// throws, unlike Unity's default local platform, which supplies a user object.
			get { return null; }
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			if (callback != null)
			{
				callback(new IUserProfile[0]);
			}
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Answer(callback);
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			if (callback != null)
			{
				callback(new IAchievementDescription[0]);
			}
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
			{
				callback(new IAchievement[0]);
			}
		}

		public IAchievement CreateAchievement()
		{
			// Always null in this stub, unlike Unity's local platform, which returns a new
			// achievement object.
			return null;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Answer(callback);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			if (callback != null)
			{
				callback(new IScore[0]);
			}
		}

		public ILeaderboard CreateLeaderboard()
		{
			// Always null in this stub, unlike Unity's local platform, which returns a new
			// leaderboard object.
			return null;
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			Answer(callback);
		}

		public void LoadFriends(ILocalUser user, Action<bool> callback)
		{
			Answer(callback);
		}

		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			Answer(callback);
		}

		public bool GetLoading(ILeaderboard board)
		{
			return false;
		}

		static void Answer(Action<bool> callback)
		{
			if (callback != null)
			{
				// Every report, sign-in and load here answers false. Unity's local platform
				// answers true and keeps the reported progress and scores in memory.
				callback(false);
			}
		}
	}
}
