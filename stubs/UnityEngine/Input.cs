// Stand-in for the Unity engine: Input, read from what the host program feeds (keys, stick axes, joysticks, touches, tilt, mouse).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		private int m_FingerId;
		private Vector2 m_Position;
		private Vector2 m_PositionDelta;
		private TouchPhase m_Phase;

		/// <summary>
		/// Host-facing (the engine builds touches itself): a finger at a screen position, its move since the last frame, and its phase.
		/// </summary>
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_PositionDelta = deltaPosition;
			m_Phase = phase;
		}

		public int fingerId
		{
			get
			{
				return m_FingerId;
			}
		}

		public Vector2 position
		{
			get
			{
				return m_Position;
			}
		}

		public Vector2 deltaPosition
		{
			get
			{
				return m_PositionDelta;
			}
		}

		public TouchPhase phase
		{
			get
			{
				return m_Phase;
			}
		}
	}

	/// <summary>
	/// Keys are read as the host set them at the start of the frame (BeginFrame): GetKey while held,
	/// GetKeyDown/GetKeyUp on the frame the held state changed. Axes and buttons come from
	/// ProjectSettings/InputManager.txt. Key axes give -1, 0 or 1 at once (no smoothing).
	/// </summary>
	public static class Input
	{
		private static readonly object gate = new object();

		// What the host holds now, and the snapshots of this frame and the previous one.
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> heldThisFrame = new HashSet<KeyCode>();
		private static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();

		// Stick values fed by the host, by (joystick 1.., axis 1..).
		private static readonly Dictionary<long, float> joystickAxes = new Dictionary<long, float>();
		private static string[] joystickNames = new string[0];
		private static Touch[] currentTouches = new Touch[0];
		private static Vector3 currentAcceleration;
		private static Vector3 currentMousePosition;

		private static Dictionary<string, KeyCode> keysByName;

		// ---- Unity API ----

		public static bool GetKey(KeyCode key)
		{
			lock (gate)
			{
				return heldThisFrame.Contains(key);
			}
		}

		/// <summary>
		/// By the engine's key name: "a", "1", "space", "left shift", "up", "f1", "[0]", "mouse 0",
		/// "joystick button 3" (any joystick), "joystick 2 button 3"...
		/// </summary>
		public static bool GetKey(string name)
		{
			return GetKey(KeyCodeFromName(name));
		}

		public static bool GetKeyDown(KeyCode key)
		{
			lock (gate)
			{
				return heldThisFrame.Contains(key) && !heldLastFrame.Contains(key);
			}
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyCodeFromName(name));
		}

		public static bool GetKeyUp(KeyCode key)
		{
			lock (gate)
			{
				return !heldThisFrame.Contains(key) && heldLastFrame.Contains(key);
			}
		}

		public static bool GetKeyUp(string name)
		{
			return GetKeyUp(KeyCodeFromName(name));
		}

		/// <summary>
		/// Key axes: 1 for a positive key held, -1 for a negative one, 0 for both or neither.
		/// Joystick axes: the value the host fed. Inverted where the settings say so; with several
		/// settings of one name, the value of largest magnitude.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			IReadOnlyList<InputAxisSetting> settings = FindAxisOrThrow(axisName, "Axis");
			float result = 0;
			for (int i = 0; i < settings.Count; i++)
			{
				float v = AxisValue(settings[i]);
				if (Math.Abs(v) > Math.Abs(result))
				{
					result = v;
				}
			}
			return result;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		/// <summary>
		/// True while any key of the button is held.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			IReadOnlyList<InputAxisSetting> settings = FindAxisOrThrow(buttonName, "Button");
			for (int i = 0; i < settings.Count; i++)
			{
				if (AnyKeyOf(settings[i], GetKey))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True on the frame a key of the button was pressed.
		/// </summary>
		public static bool GetButtonDown(string buttonName)
		{
			IReadOnlyList<InputAxisSetting> settings = FindAxisOrThrow(buttonName, "Button");
			for (int i = 0; i < settings.Count; i++)
			{
				if (AnyKeyOf(settings[i], GetKeyDown))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True while any key, mouse button or joystick button is held.
		/// </summary>
		public static bool anyKey
		{
			get
			{
				lock (gate)
				{
					return heldThisFrame.Count > 0;
				}
			}
		}

		/// <summary>
		/// True on the frame any key, mouse button or joystick button was pressed.
		/// </summary>
		public static bool anyKeyDown
		{
			get
			{
				lock (gate)
				{
					foreach (KeyCode key in heldThisFrame)
					{
						if (!heldLastFrame.Contains(key))
						{
							return true;
						}
					}
					return false;
				}
			}
		}

		/// <summary>
		/// The names of the connected joysticks, as the host set them; a new array every call.
		/// </summary>
		public static string[] GetJoystickNames()
		{
			lock (gate)
			{
				return (string[])joystickNames.Clone();
			}
		}

		public static Vector3 acceleration
		{
			get
			{
				lock (gate)
				{
					return currentAcceleration;
				}
			}
		}

		/// <summary>
		/// The touches the host set, a new array every call.
		/// </summary>
		public static Touch[] touches
		{
			get
			{
				lock (gate)
				{
					return (Touch[])currentTouches.Clone();
				}
			}
		}

		public static int touchCount
		{
			get
			{
				lock (gate)
				{
					return currentTouches.Length;
				}
			}
		}

		public static Touch GetTouch(int index)
		{
			lock (gate)
			{
				if (index < 0 || index >= currentTouches.Length)
				{
					throw new ArgumentException("Index out of bounds.");
				}
				return currentTouches[index];
			}
		}

		public static Vector3 mousePosition
		{
			get
			{
				lock (gate)
				{
					return currentMousePosition;
				}
			}
		}

		// ---- Host-facing (not Unity API): the host program feeds the input through these ----

		/// <summary>
		/// Host: holds or releases a key, mouse button or joystick button. Seen by the scripts from
		/// the next frame start on.
		/// </summary>
		public static void SetKeyHeld(KeyCode key, bool isHeld)
		{
			if (key == KeyCode.None)
			{
				return;
			}
			lock (gate)
			{
				if (isHeld)
				{
					held.Add(key);
				}
				else
				{
					held.Remove(key);
				}
			}
		}

		/// <summary>
		/// Host: the same by the engine's key name ("space", "left shift", "joystick 1 button 0"...).
		/// </summary>
		public static void SetKeyHeld(string name, bool isHeld)
		{
			SetKeyHeld(KeyCodeFromName(name), isHeld);
		}

		/// <summary>
		/// Host: whether the host holds this key now (what the scripts see from the next frame).
		/// </summary>
		public static bool IsKeyHeld(KeyCode key)
		{
			lock (gate)
			{
				return held.Contains(key);
			}
		}

		/// <summary>
		/// Host: the raw value of stick axis <paramref name="axis"/> (1..) of joystick
		/// <paramref name="joystick"/> (1..), normally -1..1. Joystick axes of the Input Manager read it.
		/// </summary>
		public static void SetJoystickAxis(int joystick, int axis, float value)
		{
			if (joystick < 1 || axis < 1)
			{
				throw new ArgumentOutOfRangeException(joystick < 1 ? "joystick" : "axis", "Joysticks and axes are numbered from 1.");
			}
			lock (gate)
			{
				joystickAxes[AxisKey(joystick, axis)] = value;
			}
		}

		/// <summary>
		/// Host: sets a joystick axis of the Input Manager by its name (e.g. "Joy1Axis2") so that
		/// GetAxis(name) returns <paramref name="value"/>: feeds the stick axis it reads (joystick 1
		/// for an "any joystick" axis), undoing its invert.
		/// </summary>
		public static void SetAxis(string axisName, float value)
		{
			IReadOnlyList<InputAxisSetting> settings = FindAxisOrThrow(axisName, "Axis");
			bool set = false;
			for (int i = 0; i < settings.Count; i++)
			{
				InputAxisSetting s = settings[i];
				if (s.type != InputAxisType.Joystick)
				{
					continue;
				}
				int joystick = s.joystick == 0 ? 1 : s.joystick;
				SetJoystickAxis(joystick, s.axis, s.invert ? -value : value);
				set = true;
			}
			if (!set)
			{
				throw new ArgumentException("Input Axis " + axisName + " has no joystick axis to set; hold its keys instead.");
			}
		}

		/// <summary>
		/// Host: the names of the connected joysticks (GetJoystickNames).
		/// </summary>
		public static void SetJoystickNames(string[] names)
		{
			lock (gate)
			{
				joystickNames = names == null ? new string[0] : (string[])names.Clone();
			}
		}

		/// <summary>
		/// Host: the touches reported until the next call (touches, touchCount, GetTouch).
		/// </summary>
		public static void SetTouches(Touch[] newTouches)
		{
			lock (gate)
			{
				currentTouches = newTouches == null ? new Touch[0] : (Touch[])newTouches.Clone();
			}
		}

		/// <summary>
		/// Host: the device tilt (acceleration).
		/// </summary>
		public static void SetAcceleration(Vector3 value)
		{
			lock (gate)
			{
				currentAcceleration = value;
			}
		}

		/// <summary>
		/// Host: the mouse position in pixels, bottom-left origin (mousePosition).
		/// </summary>
		public static void SetMousePosition(Vector3 value)
		{
			lock (gate)
			{
				currentMousePosition = value;
			}
		}

		/// <summary>
		/// Host: releases every key and clears sticks, joysticks, touches, tilt and mouse, down
		/// to the frame snapshots (no Up edges follow).
		/// </summary>
		public static void ResetInput()
		{
			lock (gate)
			{
				held.Clear();
				heldThisFrame.Clear();
				heldLastFrame.Clear();
				joystickAxes.Clear();
				joystickNames = new string[0];
				currentTouches = new Touch[0];
				currentAcceleration = new Vector3(0, 0, 0);
				currentMousePosition = new Vector3(0, 0, 0);
			}
		}

		/// <summary>
		/// The KeyCode of an engine key name, e.g. "space" → Space, "joystick 2 button 3" →
		/// Joystick2Button3. An unknown name throws ArgumentException, as the engine does.
		/// </summary>
		public static KeyCode KeyCodeFromName(string name)
		{
			KeyCode key;
			if (name != null)
			{
				Dictionary<string, KeyCode> table = KeyNames();
				if (table.TryGetValue(name, out key) || table.TryGetValue(name.Trim().ToLowerInvariant(), out key))
				{
					return key;
				}
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>
		/// Called by the player loop at the start of every frame: this frame's keys are what the
		/// host holds now; Down and Up edges compare them with the previous frame's.
		/// </summary>
		internal static void BeginFrame()
		{
			lock (gate)
			{
				HashSet<KeyCode> recycled = heldLastFrame;
				heldLastFrame = heldThisFrame;
				recycled.Clear();
				recycled.UnionWith(held);
				// A button of a given joystick is also "joystick button N" (any joystick); the host
				// holding "joystick button N" itself presses it on the first joystick.
				foreach (KeyCode key in held)
				{
					if (key >= KeyCode.Joystick1Button0 && key <= KeyCode.Joystick4Button19)
					{
						recycled.Add(KeyCode.JoystickButton0 + ((key - KeyCode.Joystick1Button0) % 20));
					}
					else if (key >= KeyCode.JoystickButton0 && key <= KeyCode.JoystickButton19)
					{
						recycled.Add(KeyCode.Joystick1Button0 + (key - KeyCode.JoystickButton0));
					}
				}
				heldThisFrame = recycled;
			}
		}

		// ---- helpers ----

		private static long AxisKey(int joystick, int axis)
		{
			return ((long)joystick << 32) | (uint)axis;
		}

		private static float JoystickAxisValue(int joystick, int axis)
		{
			float v;
			return joystickAxes.TryGetValue(AxisKey(joystick, axis), out v) ? v : 0;
		}

		private static IReadOnlyList<InputAxisSetting> FindAxisOrThrow(string axisName, string kind)
		{
			IReadOnlyList<InputAxisSetting> settings = ProjectSettings.FindAxis(axisName);
			if (settings == null)
			{
				throw new ArgumentException("Input " + kind + " " + axisName + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
			}
			return settings;
		}

		private static float AxisValue(InputAxisSetting s)
		{
			float v = 0;
			if (s.type == InputAxisType.Key)
			{
				bool positive = GetKey(s.positive) || GetKey(s.altPositive);
				bool negative = GetKey(s.negative) || GetKey(s.altNegative);
				if (positive && !negative)
				{
					v = 1;
				}
				else if (negative && !positive)
				{
					v = -1;
				}
			}
			else
			{
				lock (gate)
				{
					if (s.joystick > 0)
					{
						v = JoystickAxisValue(s.joystick, s.axis);
					}
					else
					{
						// Any joystick: the one pushed furthest.
						foreach (KeyValuePair<long, float> entry in joystickAxes)
						{
							if ((int)(entry.Key & 0xffffffffL) == s.axis && Math.Abs(entry.Value) > Math.Abs(v))
							{
								v = entry.Value;
							}
						}
					}
				}
			}
			return s.invert ? -v : v;
		}

		private static bool AnyKeyOf(InputAxisSetting s, Func<KeyCode, bool> test)
		{
			if (s.type != InputAxisType.Key)
			{
				return false;
			}
			return test(s.positive) || test(s.negative) || test(s.altPositive) || test(s.altNegative);
		}

		private static Dictionary<string, KeyCode> KeyNames()
		{
			lock (gate)
			{
				if (keysByName != null)
				{
					return keysByName;
				}
				Dictionary<string, KeyCode> t = new Dictionary<string, KeyCode>();
				t["backspace"] = KeyCode.Backspace;
				t["tab"] = KeyCode.Tab;
				t["clear"] = KeyCode.Clear;
				t["return"] = KeyCode.Return;
				t["pause"] = KeyCode.Pause;
				t["escape"] = KeyCode.Escape;
				t["space"] = KeyCode.Space;
				t["!"] = KeyCode.Exclaim;
				t["\""] = KeyCode.DoubleQuote;
				t["#"] = KeyCode.Hash;
				t["$"] = KeyCode.Dollar;
				t["&"] = KeyCode.Ampersand;
				t["'"] = KeyCode.Quote;
				t["("] = KeyCode.LeftParen;
				t[")"] = KeyCode.RightParen;
				t["*"] = KeyCode.Asterisk;
				t["+"] = KeyCode.Plus;
				t[","] = KeyCode.Comma;
				t["-"] = KeyCode.Minus;
				t["."] = KeyCode.Period;
				t["/"] = KeyCode.Slash;
				for (int i = 0; i <= 9; i++)
				{
					t[i.ToString(CultureInfo.InvariantCulture)] = KeyCode.Alpha0 + i;
					t["[" + i.ToString(CultureInfo.InvariantCulture) + "]"] = KeyCode.Keypad0 + i;
				}
				t[":"] = KeyCode.Colon;
				t[";"] = KeyCode.Semicolon;
				t["<"] = KeyCode.Less;
				t["="] = KeyCode.Equals;
				t[">"] = KeyCode.Greater;
				t["?"] = KeyCode.Question;
				t["@"] = KeyCode.At;
				t["["] = KeyCode.LeftBracket;
				t["\\"] = KeyCode.Backslash;
				t["]"] = KeyCode.RightBracket;
				t["^"] = KeyCode.Caret;
				t["_"] = KeyCode.Underscore;
				t["`"] = KeyCode.BackQuote;
				for (int i = 0; i < 26; i++)
				{
					t[((char)('a' + i)).ToString()] = KeyCode.A + i;
				}
				t["delete"] = KeyCode.Delete;
				t["[.]"] = KeyCode.KeypadPeriod;
				t["[/]"] = KeyCode.KeypadDivide;
				t["[*]"] = KeyCode.KeypadMultiply;
				t["[-]"] = KeyCode.KeypadMinus;
				t["[+]"] = KeyCode.KeypadPlus;
				t["enter"] = KeyCode.KeypadEnter;
				t["[equals]"] = KeyCode.KeypadEquals;
				t["up"] = KeyCode.UpArrow;
				t["down"] = KeyCode.DownArrow;
				t["right"] = KeyCode.RightArrow;
				t["left"] = KeyCode.LeftArrow;
				t["insert"] = KeyCode.Insert;
				t["home"] = KeyCode.Home;
				t["end"] = KeyCode.End;
				t["page up"] = KeyCode.PageUp;
				t["page down"] = KeyCode.PageDown;
				for (int i = 1; i <= 15; i++)
				{
					t["f" + i.ToString(CultureInfo.InvariantCulture)] = KeyCode.F1 + (i - 1);
				}
				t["numlock"] = KeyCode.Numlock;
				t["caps lock"] = KeyCode.CapsLock;
				t["scroll lock"] = KeyCode.ScrollLock;
				t["right shift"] = KeyCode.RightShift;
				t["left shift"] = KeyCode.LeftShift;
				t["right ctrl"] = KeyCode.RightControl;
				t["left ctrl"] = KeyCode.LeftControl;
				t["right alt"] = KeyCode.RightAlt;
				t["left alt"] = KeyCode.LeftAlt;
				t["right cmd"] = KeyCode.RightCommand;
				t["left cmd"] = KeyCode.LeftCommand;
				t["left super"] = KeyCode.LeftWindows;
				t["right super"] = KeyCode.RightWindows;
				t["alt gr"] = KeyCode.AltGr;
				t["help"] = KeyCode.Help;
				t["print screen"] = KeyCode.Print;
				t["sys req"] = KeyCode.SysReq;
				t["break"] = KeyCode.Break;
				t["menu"] = KeyCode.Menu;
				for (int i = 0; i <= 6; i++)
				{
					t["mouse " + i.ToString(CultureInfo.InvariantCulture)] = KeyCode.Mouse0 + i;
				}
				for (int b = 0; b < 20; b++)
				{
					string button = "button " + b.ToString(CultureInfo.InvariantCulture);
					t["joystick " + button] = KeyCode.JoystickButton0 + b;
					for (int j = 1; j <= 4; j++)
					{
						t["joystick " + j.ToString(CultureInfo.InvariantCulture) + " " + button] = KeyCode.Joystick1Button0 + (j - 1) * 20 + b;
					}
				}
				keysByName = t;
				return keysByName;
			}
		}
	}
}
