// Stand-in for the online game server: what it keeps in memory (profiles, achievements, scores) and its answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

internal sealed class Store
{
	// The game signs with an MD5 of the signed text with this salt inserted at this index.
	const string Salt = "SALT_PLACEHOLDER";
	const int SaltIndex = 2;

	class Profile
	{
		public int id;
		public string nickname;
		public string hash;
		public string session;
		public SortedDictionary<int, double> achievements = new SortedDictionary<int, double>();
	}

	class Entry
	{
		public Profile user;
		public long score;
		public long order;
	}

	readonly Dictionary<int, Profile> profiles = new Dictionary<int, Profile>();
	readonly Dictionary<string, Profile> byNickname = new Dictionary<string, Profile>();
	readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
	int nextId = 1;
	long nextOrder;

	public string Handle(string path, Dictionary<string, string> fields, out int status)
	{
		lock (this)
		{
			status = 200;
			switch (path)
			{
			case "/social/login.php":
				return fields.ContainsKey("nickname") ? CreateAccount(fields["nickname"]) : Login(fields);
			case "/social/acv.php":
				return Achievements(fields);
			case "/social/":
				return fields.ContainsKey("scoreId") ? LoadScores(fields) : ReportScore(fields);
			}
			status = 404;
			return "Not Found";
		}
	}

	// login.php with nickname: a new profile, its id, the hash that proves it later and a session.
	string CreateAccount(string nickname)
	{
		if (nickname.Length == 0 || byNickname.ContainsKey(nickname))
		{
			return Failure();
		}
		Profile p = new Profile();
		p.id = nextId++;
		p.nickname = nickname;
		p.hash = RandomNumberGenerator.GetHexString(16, true);
		p.session = RandomNumberGenerator.GetHexString(32, true);
		profiles[p.id] = p;
		byNickname[nickname] = p;
		JsonObject answer = Success();
		answer["userId"] = p.id;
		answer["hash"] = p.hash;
		answer["session"] = p.session;
		answer["nickname"] = p.nickname;
		return answer.ToJsonString();
	}

	// login.php with userId and hash: a new session for a known profile, result 0 otherwise.
	string Login(Dictionary<string, string> fields)
	{
		Profile p = ProfileOf(fields);
		string hash;
		if (p == null || !fields.TryGetValue("hash", out hash) || hash != p.hash)
		{
			return Failure();
		}
		p.session = RandomNumberGenerator.GetHexString(32, true);
		JsonObject answer = Success();
		answer["session"] = p.session;
		answer["nickname"] = p.nickname;
		return answer.ToJsonString();
	}

	// acv.php: a JSON "request" with user {id, session}, hash and action GetAchievements or ReportProgress.
	string Achievements(Dictionary<string, string> fields)
	{
		string text;
		if (!fields.TryGetValue("request", out text))
		{
			return Failure();
		}
		try
		{
			using (JsonDocument request = JsonDocument.Parse(text))
			{
				JsonElement root = request.RootElement;
				JsonElement user = root.GetProperty("user");
				Profile p;
				if (!profiles.TryGetValue(Number(user.GetProperty("id")), out p) || p.session != user.GetProperty("session").GetString())
				{
					return Failure();
				}
				string action = root.GetProperty("action").GetString();
				if (action == "GetAchievements")
				{
					if (root.GetProperty("hash").GetString() != Sign(p.session))
					{
						return Failure();
					}
					JsonArray list = new JsonArray();
					foreach (KeyValuePair<int, double> a in p.achievements)
					{
						JsonObject item = new JsonObject();
						item["achievement_id"] = a.Key.ToString(CultureInfo.InvariantCulture);
						item["progress"] = a.Value.ToString("R", CultureInfo.InvariantCulture);
						list.Add(item);
					}
					JsonObject answer = Success();
					answer["achievements"] = list;
					return answer.ToJsonString();
				}
				if (action == "ReportProgress")
				{
					// Its hash covers the achievement's name, which the request does not carry: not checked.
					JsonElement achievement = root.GetProperty("achievement");
					p.achievements[Number(achievement.GetProperty("id"))] = achievement.GetProperty("percentCompleted").GetDouble();
					return Success().ToJsonString();
				}
			}
		}
		catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException)
		{
		}
		return Failure();
	}

	// social/ with score: keeps the user's best score on the board named by stage; key signs session + score + stage.
	string ReportScore(Dictionary<string, string> fields)
	{
		Profile p = ProfileOf(fields);
		string session, score, stage, key;
		long value;
		if (p == null || !fields.TryGetValue("session", out session) || session != p.session
			|| !fields.TryGetValue("score", out score) || !long.TryParse(score, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
			|| !fields.TryGetValue("stage", out stage) || !fields.TryGetValue("key", out key) || key != Sign(session + score + stage))
		{
			return Failure();
		}
		List<Entry> board = Board(stage);
		Entry entry = board.Find(e => e.user == p);
		if (entry == null)
		{
			entry = new Entry();
			entry.user = p;
			entry.score = long.MinValue;
			board.Add(entry);
		}
		if (value > entry.score)
		{
			entry.score = value;
			entry.order = nextOrder++;
			board.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : a.order.CompareTo(b.order));
		}
		return Success().ToJsonString();
	}

	// social/ with scoreId: count entries of the board from position from (0 = the best), its size, and the user's own.
	string LoadScores(Dictionary<string, string> fields)
	{
		string stage;
		int from, count;
		if (!fields.TryGetValue("stage", out stage) || !Field(fields, "from", out from) || !Field(fields, "count", out count))
		{
			return Failure();
		}
		List<Entry> board = Board(stage);
		JsonArray scores = new JsonArray();
		for (int i = Math.Max(from, 0); i < board.Count && i < from + count; i++)
		{
			scores.Add(Row(board, i, true));
		}
		JsonObject answer = Success();
		answer["scores"] = scores;
		answer["maxRange"] = board.Count.ToString(CultureInfo.InvariantCulture);
		Profile p = ProfileOf(fields);
		int own = board.FindIndex(e => e.user == p);
		answer["userScore"] = own >= 0 ? Row(board, own, false) : null;
		return answer.ToJsonString();
	}

	static JsonObject Row(List<Entry> board, int index, bool withNickname)
	{
		JsonObject row = new JsonObject();
		row["position"] = (index + 1).ToString(CultureInfo.InvariantCulture);
		if (withNickname)
		{
			row["nickname"] = board[index].user.nickname;
		}
		row["score"] = board[index].score.ToString(CultureInfo.InvariantCulture);
		return row;
	}

	List<Entry> Board(string stage)
	{
		List<Entry> board;
		if (!boards.TryGetValue(stage, out board))
		{
			board = new List<Entry>();
			boards[stage] = board;
		}
		return board;
	}

	Profile ProfileOf(Dictionary<string, string> fields)
	{
		int id;
		Profile p;
		return Field(fields, "userId", out id) && profiles.TryGetValue(id, out p) ? p : null;
	}

	static bool Field(Dictionary<string, string> fields, string name, out int value)
	{
		string text;
		value = 0;
		return fields.TryGetValue(name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}

	static int Number(JsonElement e)
	{
		return e.ValueKind == JsonValueKind.String ? int.Parse(e.GetString(), CultureInfo.InvariantCulture) : (int)e.GetDouble();
	}

	static string Sign(string text)
	{
		if (text.Length < SaltIndex)
		{
			return null;
		}
		byte[] digest = MD5.HashData(Encoding.UTF8.GetBytes(text.Insert(SaltIndex, Salt)));
		return Convert.ToHexStringLower(digest);
	}

	static JsonObject Success()
	{
		JsonObject answer = new JsonObject();
		answer["result"] = 1;
		return answer;
	}

	static string Failure()
	{
		JsonObject answer = new JsonObject();
		answer["result"] = 0;
		return answer.ToJsonString();
	}
}
