// Stand-in for the Unity engine: the project settings (layers, tags, input axes, quality levels), read once from the plain text files in <root>/ProjectSettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	internal enum InputAxisType
	{
		Key,
		Joystick
	}

	/// <summary>
	/// One line of InputManager.txt: a virtual axis or button.
	/// </summary>
	internal sealed class InputAxisSetting
	{
		public string name;
		public InputAxisType type;
		public KeyCode positive;
		public KeyCode negative;
		public KeyCode altPositive;
		public KeyCode altNegative;
		// 0 = any joystick, 1..4 a given one
		public int joystick;
		// 1-based stick axis
		public int axis;
		public bool invert;
	}

	internal static class ProjectSettings
	{
		private static readonly object gate = new object();
		private static bool loaded;

		private static string[] layerNames;
		private static Dictionary<string, int> layersByName;
		private static List<string> tags;
		private static List<InputAxisSetting> axes;
		private static Dictionary<string, List<InputAxisSetting>> axesByName;
		private static string[] qualityNames;
		private static int defaultQualityLevel;

		/// <summary>
		/// The folder the files are read from: next to Application.dataPath (&lt;root&gt;/Data).
		/// </summary>
		internal static string Folder
		{
			get
			{
				return Path.GetFullPath(Path.Combine(Application.dataPath, "..", "ProjectSettings"));
			}
		}

		/// <summary>Layer number of a layer name, -1 if there is no such layer.</summary>
		internal static int NameToLayer(string layerName)
		{
			Load();
			int layer;
			if (layerName != null && layersByName.TryGetValue(layerName, out layer))
			{
				return layer;
			}
			return -1;
		}

		/// <summary>Name of a layer number, "" if the layer has no name.</summary>
		internal static string LayerToName(int layer)
		{
			Load();
			if (layer < 0 || layer >= layerNames.Length || layerNames[layer] == null)
			{
				return "";
			}
			return layerNames[layer];
		}

		internal static IReadOnlyList<string> Tags
		{
			get
			{
				Load();
				return tags;
			}
		}

		internal static bool IsTag(string tag)
		{
			Load();
			return tag != null && tags.Contains(tag);
		}

		internal static IReadOnlyList<InputAxisSetting> Axes
		{
			get
			{
				Load();
				return axes;
			}
		}

		/// <summary>All lines defining this axis or button name, null if none.</summary>
		internal static IReadOnlyList<InputAxisSetting> FindAxis(string axisName)
		{
			Load();
			List<InputAxisSetting> found;
			if (axisName != null && axesByName.TryGetValue(axisName, out found))
			{
				return found;
			}
			return null;
		}

		internal static string[] QualityNames
		{
			get
			{
				Load();
				return (string[])qualityNames.Clone();
			}
		}

		internal static int DefaultQualityLevel
		{
			get
			{
				Load();
				return defaultQualityLevel;
			}
		}

		private static void Load()
		{
			lock (gate)
			{
				if (loaded)
				{
					return;
				}
				string folder = Folder;
				LoadTagManager(Path.Combine(folder, "TagManager.txt"));
				LoadInputManager(Path.Combine(folder, "InputManager.txt"));
				LoadQualitySettings(Path.Combine(folder, "QualitySettings.txt"));
				loaded = true;
			}
		}

		/// <summary>
		/// The meaningful lines of a file, with their line numbers: comments ('#') and blank lines left out.
		/// </summary>
		private static IEnumerable<KeyValuePair<int, string>> ReadLines(string path)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("Project settings file not found: " + path, path);
			}
			string[] lines = File.ReadAllLines(path);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
				{
					continue;
				}
				yield return new KeyValuePair<int, string>(i + 1, line);
			}
		}

		private static Exception Malformed(string path, int lineNumber, string message)
		{
			return new InvalidDataException(path + ":" + lineNumber + ": " + message);
		}

		/// <summary>Splits "word rest of line" into the word and the trimmed rest.</summary>
		private static string SplitFirst(string line, out string rest)
		{
			int space = line.IndexOfAny(new char[] { ' ', '\t' });
			if (space < 0)
			{
				rest = "";
				return line;
			}
			rest = line.Substring(space + 1).Trim();
			return line.Substring(0, space);
		}

		private static void LoadTagManager(string path)
		{
			layerNames = new string[32];
			layersByName = new Dictionary<string, int>();
			// Only tags listed in the file are known here, so IsTag is false for Unity's built-in
			// tags such as Untagged, MainCamera and Player unless the file names them. In Unity
			// those tags exist without being listed.
			tags = new List<string>();
			foreach (KeyValuePair<int, string> entry in ReadLines(path))
			{
				string rest;
				string keyword = SplitFirst(entry.Value, out rest);
				if (keyword == "layer")
				{
					string layerName;
					string numberText = SplitFirst(rest, out layerName);
					int layer;
					if (!int.TryParse(numberText, NumberStyles.Integer, CultureInfo.InvariantCulture, out layer) || layer < 0 || layer > 31)
					{
						throw Malformed(path, entry.Key, "layer number must be 0-31");
					}
					if (layerName.Length == 0)
					{
						throw Malformed(path, entry.Key, "layer " + layer + " has no name");
					}
					if (layerNames[layer] != null || layersByName.ContainsKey(layerName))
					{
						throw Malformed(path, entry.Key, "layer defined twice");
					}
					layerNames[layer] = layerName;
					layersByName[layerName] = layer;
				}
				else if (keyword == "tag")
				{
					if (rest.Length == 0)
					{
						throw Malformed(path, entry.Key, "tag has no name");
					}
					if (!tags.Contains(rest))
					{
						tags.Add(rest);
					}
				}
				else
				{
					throw Malformed(path, entry.Key, "expected 'layer <n> <name>' or 'tag <name>'");
				}
			}
		}

		private static void LoadInputManager(string path)
		{
			axes = new List<InputAxisSetting>();
			axesByName = new Dictionary<string, List<InputAxisSetting>>();
			foreach (KeyValuePair<int, string> entry in ReadLines(path))
			{
				string[] fields = entry.Value.Split('|');
				if (fields.Length != 9)
				{
					throw Malformed(path, entry.Key, "expected 9 fields separated by '|'");
				}
				for (int i = 0; i < fields.Length; i++)
				{
					fields[i] = fields[i].Trim();
				}
				InputAxisSetting setting = new InputAxisSetting();
				setting.name = fields[0];
				if (fields[1] == "key")
				{
					setting.type = InputAxisType.Key;
				}
				else if (fields[1] == "joystick")
				{
					setting.type = InputAxisType.Joystick;
				}
				else
				{
					throw Malformed(path, entry.Key, "type must be 'key' or 'joystick'");
				}
				try
				{
					setting.positive = ParseKey(fields[2]);
					setting.negative = ParseKey(fields[3]);
					setting.altPositive = ParseKey(fields[4]);
					setting.altNegative = ParseKey(fields[5]);
				}
				catch (ArgumentException e)
				{
					throw Malformed(path, entry.Key, e.Message);
				}
				if (!int.TryParse(fields[6], NumberStyles.Integer, CultureInfo.InvariantCulture, out setting.joystick) || setting.joystick < 0)
				{
					throw Malformed(path, entry.Key, "joystick must be a number, 0 for any");
				}
				if (!int.TryParse(fields[7], NumberStyles.Integer, CultureInfo.InvariantCulture, out setting.axis) || setting.axis < 0)
				{
					throw Malformed(path, entry.Key, "axis must be a number");
				}
				if (setting.type == InputAxisType.Joystick && setting.axis < 1)
				{
					throw Malformed(path, entry.Key, "a joystick axis needs an axis number from 1");
				}
				if (!bool.TryParse(fields[8], out setting.invert))
				{
					throw Malformed(path, entry.Key, "invert must be true or false");
				}
				if (setting.name.Length == 0)
				{
					throw Malformed(path, entry.Key, "axis has no name");
				}
				axes.Add(setting);
				List<InputAxisSetting> sameName;
				if (!axesByName.TryGetValue(setting.name, out sameName))
				{
					sameName = new List<InputAxisSetting>();
					axesByName[setting.name] = sameName;
				}
				sameName.Add(setting);
			}
		}

		private static KeyCode ParseKey(string field)
		{
			if (field == "-" || field.Length == 0)
			{
				return KeyCode.None;
			}
			return Input.KeyCodeFromName(field);
		}

		private static void LoadQualitySettings(string path)
		{
			List<string> names = new List<string>();
			int defaultLevel = 0;
			foreach (KeyValuePair<int, string> entry in ReadLines(path))
			{
				string rest;
				string keyword = SplitFirst(entry.Value, out rest);
				if (keyword == "level")
				{
					if (rest.Length == 0)
					{
						throw Malformed(path, entry.Key, "level has no name");
					}
					names.Add(rest);
				}
				else if (keyword == "default")
				{
					if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out defaultLevel))
					{
						throw Malformed(path, entry.Key, "default must be a level number");
					}
				}
				else
				{
					throw Malformed(path, entry.Key, "expected 'level <name>' or 'default <n>'");
				}
			}
			if (names.Count == 0)
			{
				throw Malformed(path, 0, "no quality level");
			}
			if (defaultLevel < 0 || defaultLevel >= names.Count)
			{
				throw Malformed(path, 0, "default level out of range");
			}
			qualityNames = names.ToArray();
			defaultQualityLevel = defaultLevel;
		}
	}
}
