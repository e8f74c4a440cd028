// Stand-in for the Unity engine: PlayerPrefs kept in a plain file in the APPDATA folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath
		{
			get { return Path.Combine(Application.SaveFolder, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					Reload();
				}
				return values;
			}
		}

		// Reads the file again (a new start of the game).
		internal static void Reload()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(FilePath))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0)
				{
					values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.SaveFolder);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> p in Values)
			{
				sb.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Each change is written to the file at once here, so a value set without a later Save
			// still survives a crash. Unity keeps changes in memory and writes them only on Save
			// or when the application quits.
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, "s" + value);
		}

		static string Get(string key, char kind)
		{
			string v;
			if (Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind)
			{
				return v.Substring(1);
			}
			return null;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string v = Get(key, 's');
			return v ?? defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
