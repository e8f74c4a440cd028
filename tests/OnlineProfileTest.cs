/*
 * Exercises the social platform end to end against a local HTTP game server. The tests cover
 * sign-in with account creation, the stored login, reporting and loading achievements and scores,
 * a wrong stored hash, a server that is down and an unknown achievement id. Each test gets its own
 * server, and GAME_SERVER points the game at its port. RunUntil drives every asynchronous step: it
 * runs engine frames, collects the engine log for the error assertions and gives up after ten real
 * seconds. SignIn and Restart build on it to reach each test's starting state.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The online profile and scores, through RanrantaxPlatform as Social.Active, over WWW to the
// game server stand-in started on a free port.
public class OnlineProfileTest : GameTest
{
	/// <summary>
	/// One server per test instance: Start(0) lets the system pick a free port, which is read back
	/// through Port.
	/// </summary>
	readonly GameServer server;
	/// <summary>
	/// The environment value before the test, which Dispose puts back.
	/// </summary>
	readonly string oldSetting;

	public OnlineProfileTest()
	{
		oldSetting = Environment.GetEnvironmentVariable("GAME_SERVER");
		server = GameServer.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
	}

	public override void Dispose()
	{
		// Social.Active is cleared before the server stops, so no later test starts with this
		// test's platform still active.
		Social.Active = null;
		server.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER", oldSetting);
		base.Dispose();
	}

	// Runs frames until done, for at most ten real seconds (the answers come over HTTP).
	bool RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// The condition is checked before each frame and once more after the loop, so a false
		// result means ten seconds passed without it.
		while (!done() && watch.Elapsed.TotalSeconds < 10)
		{
			Engine.RunFrame();
			log.AddRange(Engine.TakeLog());
			// The short real sleep between frames gives the HTTP requests real time to complete.
			Thread.Sleep(1);
		}
		return done();
	}

	// Sets the platform as a caller would and signs in; with a nickname, answers the account prompt.
	bool? SignIn(string nickname)
	{
		Social.Active = RanrantaxPlatform.Instance;
		bool? signedIn = null;
		// The callback only records the outcome; null means no answer has come yet.
		Social.localUser.Authenticate(delegate(bool ok) { signedIn = ok; });
		if (nickname != null)
		{
			// A new player is shown an account form; the nickname is typed in and submitted
			// through the engine's GUI.
			Assert.True(RunUntil(() => GUI.ScreenText().Contains("Create Account")));
			GUI.TypeText(nickname);
			GUI.ClickButton("Create Account");
		}
		// The result is not asserted here, so a null return means no answer arrived in time.
		RunUntil(() => signedIn != null);
		return signedIn;
	}

	// A new start of the game: the platform comes up again from PlayerPrefs.
	void Restart()
	{
		// Scenes.Setup rebuilds the game while PlayerPrefs keep the stored profile, and clearing
		// Social.Active makes the next SignIn set the platform again.
		Scenes.Setup();
		Social.Active = null;
	}

	[Fact]
	public void CreatesAProfileReportsAndLoadsAchievementsAndScores()
	{
		Assert.True(SignIn("Kenji"));
		Assert.True(Social.localUser.authenticated);
		Assert.Equal("Kenji", Social.localUser.userName);

		IAchievement achievement = Social.CreateAchievement();
		achievement.id = Achievements.LOT_OF_SEY.ToString();
		achievement.percentCompleted = 37.5;
		bool? reported = null;
		achievement.ReportProgress(delegate(bool ok) { reported = ok; });
		Assert.True(RunUntil(() => reported != null) && reported.Value);
		IAchievement[] loaded = null;
		Social.LoadAchievements(delegate(IAchievement[] a) { loaded = a; });
		Assert.True(RunUntil(() => loaded != null));
		IAchievement stored = Assert.Single(loaded);
		Assert.Equal("LOT_OF_SEY", stored.id);
		Assert.Equal(37.5, stored.percentCompleted);

		bool? scored = null;
		Social.ReportScore(1234, LevelNames.WLD1_LVL1.ToString(), delegate(bool ok) { scored = ok; });
		Assert.True(RunUntil(() => scored != null) && scored.Value);
		ILeaderboard board = Social.Active.CreateLeaderboard();
		board.id = LevelNames.WLD1_LVL1.ToString();
		IScore[] seen = null;
		board.LoadScores(delegate(bool ok) { seen = board.scores; });
		Assert.True(RunUntil(() => seen != null));
		// A fresh server holds only this player's entry, so the board has a single score ranked 1
		// and maxRange is 1.
		IScore first = Assert.Single(seen);
		Assert.Equal(1234, first.value);
		Assert.Equal(1, first.rank);
		Assert.Equal("Kenji", first.userID);
		Assert.Equal(1u, board.maxRange);
		Assert.Equal(1234, board.localUserScore.value);
	}

	// The platform's own shortcuts: the progress reported is the one given, and a board's scores
	// are in place when its callbacks run.
	[Fact]
	public void ProgressIsReportedAsGivenAndScoresAreInPlaceForTheCallbacks()
	{
		Assert.True(SignIn("Kenji"));
		bool? reported = null;
		Social.Active.ReportProgress(Achievements.LOT_OF_SEY.ToString(), 37.5, delegate(bool ok) { reported = ok; });
		Assert.True(RunUntil(() => reported != null) && reported.Value);
		IAchievement[] loaded = null;
		Social.LoadAchievements(delegate(IAchievement[] a) { loaded = a; });
		Assert.True(RunUntil(() => loaded != null));
		Assert.Equal(37.5, Assert.Single(loaded).percentCompleted);

		bool? scored = null;
		Social.ReportScore(1234, LevelNames.WLD1_LVL1.ToString(), delegate(bool ok) { scored = ok; });
		Assert.True(RunUntil(() => scored != null) && scored.Value);
		RanrantaxLeaderboard board = new RanrantaxLeaderboard();
		IScore[] seen = null;
		// LoadScoresRawData fills the board it is given before calling back, so the callback reads
		// board.scores rather than its own argument.
		RanrantaxPlatform.Instance.LoadScoresRawData(LevelNames.WLD1_LVL1.ToString(), board, 0, 10, delegate(IScore[] s) { seen = board.scores; }, null);
		Assert.True(RunUntil(() => seen != null));
		Assert.Equal(1234, Assert.Single(seen).value);
	}

	[Fact]
	public void StoredProfileLogsInWithoutANickname()
	{
		Assert.True(SignIn("Kenji"));
		Restart();
		Assert.True(SignIn(null));
		Assert.Equal("Kenji", Social.localUser.userName);
	}

	[Fact]
	public void WrongStoredHashIsRefusedAndAnEmptyNicknameToo()
	{
		Assert.True(SignIn("Kenji"));
		// The stored hash is replaced with one the server never issued, so at the next start the
		// login fails and the account form comes up instead.
		PlayerPrefs.SetString("userHash", "0123456789abcdef");
		Restart();
		Social.Active = RanrantaxPlatform.Instance;
		bool? signedIn = null;
		Social.localUser.Authenticate(delegate(bool ok) { signedIn = ok; });
		Assert.True(RunUntil(() => GUI.ScreenText().Contains("Create Account")));
		Assert.Null(signedIn);
		Assert.False(Social.localUser.authenticated);
		// Submitting the form with no nickname typed fails, and the wrong hash stays in
		// PlayerPrefs.
		GUI.ClickButton("Create Account");
		Assert.True(RunUntil(() => signedIn != null));
		Assert.False(signedIn.Value);
		Assert.False(Social.localUser.authenticated);
		Assert.Equal("0123456789abcdef", PlayerPrefs.GetString("userHash"));
	}

	[Fact]
	public void ServerDownTakesTheErrorPath()
	{
		// With the server stopped before sign-in, every request fails. Sign-in, score reports and
		// board loads answer false, achievement loading yields an empty array, and the failures
		// are logged.
		server.Dispose();
		Social.Active = RanrantaxPlatform.Instance;
		bool? signedIn = null;
		Social.localUser.Authenticate(delegate(bool ok) { signedIn = ok; });
		Assert.True(RunUntil(() => signedIn != null));
		Assert.False(signedIn.Value);
		Assert.Contains("Error: Error decoging login data.", log);
		IAchievement[] loaded = null;
		Social.LoadAchievements(delegate(IAchievement[] a) { loaded = a; });
		Assert.True(RunUntil(() => loaded != null));
		Assert.Empty(loaded);
		Assert.Contains("Error: Error decoging leaderboard data.", log);
		bool? scored = null;
		Social.ReportScore(1234, LevelNames.WLD1_LVL1.ToString(), delegate(bool ok) { scored = ok; });
		Assert.True(RunUntil(() => scored != null));
		Assert.False(scored.Value);
		ILeaderboard board = Social.Active.CreateLeaderboard();
		board.id = LevelNames.WLD1_LVL1.ToString();
		bool? downloaded = null;
		board.LoadScores(delegate(bool ok) { downloaded = ok; });
		Assert.True(RunUntil(() => downloaded != null));
		Assert.False(downloaded.Value);
	}

	[Fact]
	public void AnUnknownAchievementIsNotReported()
	{
		Assert.True(SignIn("Kenji"));
		IAchievement achievement = Social.CreateAchievement();
		achievement.id = "NO_SUCH_ACHIEVEMENT";
		achievement.percentCompleted = 100;
		bool? reported = null;
		achievement.ReportProgress(delegate(bool ok) { reported = ok; });
		// The unknown id is rejected before any request is made: the callback has already run with
		// false when ReportProgress returns, so no frames are needed.
		Assert.False(reported);
		Assert.Contains("Error: Achievement id wrong.", Engine.TakeLog());
		IAchievement[] loaded = null;
		Social.LoadAchievements(delegate(IAchievement[] a) { loaded = a; });
		Assert.True(RunUntil(() => loaded != null));
		Assert.Empty(loaded);
	}
}
