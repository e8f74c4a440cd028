/*
 * Central input layer holding two binding sets: a primary one (keyboard and mouse by default) and
 * a secondary one (joystick by default). Both sets are stored as strings in PlayerPrefs, and each
 * query checks the primary binding first and falls back to the secondary. Awake loads the sets or
 * rebuilds them, and the query methods depend on that having run. LateUpdate records each axis
 * value so that the next frame's GetButtonValue can detect threshold crossings. Most game-facing
 * getters return zero or false while disableInputs is set, and the setters that save also refresh
 * CustomInputKeyDisplay.
 */
using UnityEngine;
using System;
using System.Collections;

/**
 * 
 * This class centralize all the different inputs the game may use, and locks the controls if a menu is up for example
 * 
 **/
public class CustomInputManager : MonoBehaviour {
	public enum InputNames {
		JUMP,
		PRIMARY_ATTACK,
		SECONDARY_ATTACK,
		GRAPPIN,
		PAUSE
	};
	
	public enum ControllerType {
		KEYBOARD,
		JOYSTICK,
		XBOX360,
		PS3
	}
	
	private static CustomInputManager instance;
	
	public bool disableInputs = false;
	
	/// <summary>
	/// DetectKeyPress polls these keys with GetKey, meaning held rather than just pressed, after
	/// its GetKeyDown scans have found nothing.
	/// </summary>
	private KeyCode[] keysToCheckForManually = new KeyCode[] {
		KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow,
		KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.LeftAlt, KeyCode.RightControl, KeyCode.RightShift, KeyCode.RightAlt,
		KeyCode.PageUp, KeyCode.PageDown, KeyCode.Pause, KeyCode.End, KeyCode.Home, KeyCode.Insert,
		KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5, KeyCode.F6,
		KeyCode.F7, KeyCode.F8, KeyCode.F9, KeyCode.F10, KeyCode.F11, KeyCode.F12,
		KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9,
		KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2, KeyCode.Mouse3, KeyCode.Mouse4, KeyCode.Mouse5, KeyCode.Mouse6
	};
	
	/// <summary>
	/// Built in Awake with 80 names: 'joystick button 0' to 'joystick button 19', then 'joystick 1
	/// button 0' onward for joysticks 1 to 3.
	/// </summary>
	private string[] joystickInputNames;
	
	public InputConfiguration configuration;
	public InputConfiguration secondaryConfiguration;
	
	/// <summary>
	/// 0 means keyboard. A value n above 0 selects Input.GetJoystickNames()[n-1], as
	/// GetControllerType reads it.
	/// </summary>
	private int controllerId = 0;
	
	/// <summary>
	/// When true, LateUpdate logs each key press and joystick axis movement it detects.
	/// </summary>
	private bool alwaysDetect = false;

	void GenerateJoystickInputNames() {
		int MAX_BUTTONS = 20;
		int CONTROLLER_COUNT = 4;
		ArrayList arr = new ArrayList();
		for(int i = 0; i < CONTROLLER_COUNT; i++) {
			String preName = "joystick ";
			if(i > 0) {
				preName += i + " ";
			}
			for(int j = 0; j < MAX_BUTTONS; j++) {
				String name = "button " + j;
				arr.Add(preName + name);
			}
		}
		joystickInputNames = (String[])arr.ToArray(typeof(System.String));
	}

	void Awake () {
		GenerateJoystickInputNames();
		
		// With a null default, a key missing from PlayerPrefs (for example on a first run) sends
		// control to the default branch.
		String primary = PlayerPrefs.GetString("inputConfiguration", null);
		String secondary = PlayerPrefs.GetString("secondaryInputConfiguration", null);
		
		if(primary == null || secondary == null) {
			// Default
			SetDefault();
			SaveConfiguration();
		}
			
		// This still runs after the default branch above, using the same strings. If the
		// configurations fail to load, either the null check or the catch rebuilds and saves the
		// defaults.
		try {
			configuration = InputConfiguration.Unserialize(primary);
			secondaryConfiguration = InputConfiguration.Unserialize(secondary);
			controllerId = PlayerPrefs.GetInt("controllerId", 0);
			
			// Clamps the saved id to the joysticks connected now. For example, a saved 2 with one
			// joystick becomes 1, and any saved id with no joystick becomes 0.
			if(controllerId > 0 && Input.GetJoystickNames().Length <= 0) {
				controllerId = 0;
			}
			
			if(controllerId > Input.GetJoystickNames().Length) {
				controllerId = Input.GetJoystickNames().Length;
			}
			
			if(configuration == null || secondaryConfiguration == null) {
				// Default
				SetDefault();
				SaveConfiguration();
			}
			
		} catch (Exception ex) {
			// Default
			Debug.LogError("Could not load input configuration. Reverting to default configuration. Error was : " + ex.Message);
			SetDefault();
			SaveConfiguration();
		}
	}
	
	/// <summary>
	/// Clears every binding in the chosen set that matches the given key. It does not save.
	/// </summary>
	public void InvalidateSettings(bool primary, Key key) {
		if(primary) {
			configuration.InvalidateKey(key);
		} else {
			secondaryConfiguration.InvalidateKey(key);
		}
	}
	
	/// <summary>
	/// Replaces btn's binding in one set, then saves both sets and the controller id. If another
	/// action already uses the same key, it keeps that binding unless InvalidateSettings ran first.
	/// </summary>
	public void SetButton(bool primary, InputNames btn, Key key) {
		if(primary) {
			configuration.SetKey(btn, key);
		} else {
			secondaryConfiguration.SetKey(btn, key);
		}
		SaveConfiguration();
	}
	
	
	/// <summary>
	/// Builds fresh sets with every action unbound, then binds keyboard and mouse to the primary
	/// set and joystick buttons and axes to the secondary set. It does not save; the callers in
	/// Awake save afterwards.
	/// </summary>
	public void SetDefault() {
		configuration = new InputConfiguration();
		configuration.Setup();
		
		secondaryConfiguration = new InputConfiguration();
		secondaryConfiguration.Setup();
		
		// French gets Q/D and S/Z for the axes, and every other language gets A/D and S/W. The
		// action bindings are the same in both branches.
		if(Localization.GetLanguage() == Localization.Languages.fr) {
			configuration.SetKey(InputNames.JUMP, new Key(KeyCode.Space));
			
			configuration.SetKey(InputNames.PRIMARY_ATTACK, new Key(KeyCode.Mouse0));
			configuration.SetKey(InputNames.SECONDARY_ATTACK, new Key(KeyCode.Mouse2));
			configuration.SetKey(InputNames.GRAPPIN, new Key(KeyCode.Mouse1));
			configuration.SetKey(InputNames.PAUSE, new Key(KeyCode.Escape));
		
			configuration.SetHorizontalAxis(new Key(KeyCode.Q),new Key(KeyCode.D));
			configuration.SetVerticalAxis(new Key(KeyCode.S), new Key(KeyCode.Z));
		} else {
			configuration.SetKey(InputNames.JUMP, new Key(KeyCode.Space));
			
			configuration.SetKey(InputNames.PRIMARY_ATTACK, new Key(KeyCode.Mouse0));
			configuration.SetKey(InputNames.SECONDARY_ATTACK, new Key(KeyCode.Mouse2));
			configuration.SetKey(InputNames.GRAPPIN, new Key(KeyCode.Mouse1));
			configuration.SetKey(InputNames.PAUSE, new Key(KeyCode.Escape));
		
			configuration.SetHorizontalAxis(new Key(KeyCode.A),new Key(KeyCode.D));
			configuration.SetVerticalAxis(new Key(KeyCode.S), new Key(KeyCode.W));
		}
		
		secondaryConfiguration.SetKey(InputNames.JUMP, new Key("joystick button 0"));
		secondaryConfiguration.SetKey(InputNames.PRIMARY_ATTACK, new Key("joystick button 2"));
		secondaryConfiguration.SetKey(InputNames.SECONDARY_ATTACK, new Key("joystick button 3"));
		secondaryConfiguration.SetKey(InputNames.GRAPPIN, new Key("joystick button 4"));
		secondaryConfiguration.SetKey(InputNames.PAUSE, new Key("joystick button 7"));
		
		// These names follow the 'JoyNAxisM' form that DetectJoystickMovement also builds, and
		// Input.GetAxis must find them defined in Unity's Input Manager.
		secondaryConfiguration.SetHorizontalAxis("Joy1Axis1");
		secondaryConfiguration.SetVerticalAxis("Joy1Axis2");
		
		// With invert set, GetValue negates this axis's reading, and ToString(bool) swaps its '+'
		// and '-' labels to match.
		secondaryConfiguration.verticalAxis.invert = true;
		
		// Defaults to the first joystick when one is connected, otherwise to the keyboard.
		controllerId = 0;
		if(Input.GetJoystickNames().Length > 0) {
			controllerId = 1;
		}
	}
	
	/// <summary>
	/// There is no range check here; GetControllerId clamps the value when it is read.
	/// </summary>
	public void SetControllerId(int id) {
		controllerId = id;
		SaveConfiguration();
	}

	/// <summary>
	/// If joysticks were unplugged, this lowers the stored id itself and not just the returned
	/// value. For example, 3 with two joysticks connected becomes 2.
	/// </summary>
	public int GetControllerId() {
		if(controllerId > Input.GetJoystickNames().Length) {
			controllerId = Input.GetJoystickNames().Length;
		}
		return controllerId;
	}
	
	/// <summary>
	/// Id n reads joystick name n-1. A name containing 'XBOX 360' in any letter case gives XBOX360,
	/// any other name gives JOYSTICK, and id 0 gives KEYBOARD.
	/// </summary>
	public ControllerType GetControllerType() {
		ControllerType c = ControllerType.KEYBOARD;
		int id = GetControllerId();
		if(id > 0) {
			String name = Input.GetJoystickNames()[id-1];
			name = name.ToUpper();
			if(name.Contains("XBOX 360")) {
				c = ControllerType.XBOX360;
			} else {
				c = ControllerType.JOYSTICK;
			}
		}
		
		return c;
	}
	
	/// <summary>
	/// Reads the raw field without the clamp that GetControllerId applies.
	/// </summary>
	public bool IsSecondaryDeviceUsed() {
		return controllerId > 0;
	}
	
	public Key GetKeyForInput(bool primary, InputNames btn) {
		Key key = null;
		if(primary) {
			key = configuration.GetKey(btn);
		} else {
			key = secondaryConfiguration.GetKey(btn);
		}
		return key;
	}
	
	/// <summary>
	/// Returns the live Axis object, so a caller's edits change the set without saving it.
	/// </summary>
	public Axis GetAxis(bool primary, bool horizontal) {
		if(primary) {
			if(horizontal) {
				return configuration.horizontalAxis;
			} 
			return configuration.verticalAxis;
		} else {
			if(horizontal) {
				return secondaryConfiguration.horizontalAxis;
			} 
			return secondaryConfiguration.verticalAxis;
		}
	}
	
	public void SetAxis(bool primary, bool horizontal, Axis axis) {
		if(primary) {
			if(horizontal) {
				configuration.horizontalAxis = axis;
			} else {
				configuration.verticalAxis = axis;
			}
		} else {
			if(horizontal) {
				secondaryConfiguration.horizontalAxis = axis;
			} else {
				secondaryConfiguration.verticalAxis = axis;
			}
		}
		SaveConfiguration();
	}
	
	/// <summary>
	/// Scans 4 joysticks times 8 axes in order and reports the first axis whose magnitude is above
	/// 0.5. For example, Joy2Axis3 at -0.8 sets joystick to 'Joy2Axis3' and val to -0.8. val keeps
	/// the last reading even when the method returns false.
	/// </summary>
	public bool DetectJoystickMovement(ref String joystick, ref float val) {
		for(int i = 0; i < 4; i++) {
			for(int j = 0; j < 8; j++) {
				String name = "Joy" + (i+1) + "Axis" + (j+1);
				val = Input.GetAxis(name);
				if(Mathf.Abs(val) > 0.5f) {
					joystick = name;
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// First casts each index below the number of KeyCode names to a KeyCode and tests it for a
	/// press this frame. Then it tests the 80 joystick button names, then the manual list for held
	/// keys. The first hit wins, and null means nothing was found.
	/// </summary>
	public Key DetectKeyPress() {
		int nbKeys = System.Enum.GetNames(typeof(KeyCode)).Length;
		for(int i = 0; i < nbKeys; i++) {
			KeyCode k = (KeyCode)i;
			if(Input.GetKeyDown(k)) {
				return new Key(k);
			}
		}
		
		for(int i = 0; i < joystickInputNames.Length; i++) {
			if(Input.GetKeyDown(joystickInputNames[i])) {
				return new Key(joystickInputNames[i]);
			}
		}
		
		for(int i = 0; i < keysToCheckForManually.Length; i++) {
			KeyCode k = keysToCheckForManually[i];
			if(Input.GetKey(k)) {
				return new Key(k);
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Writes both serialized sets and the controller id into PlayerPrefs, then refreshes the
	/// on-screen key display.
	/// </summary>
	public void SaveConfiguration() {
		PlayerPrefs.SetString("inputConfiguration", configuration.Serialize());
		PlayerPrefs.SetString("secondaryInputConfiguration", secondaryConfiguration.Serialize());
		
		PlayerPrefs.SetInt("controllerId", controllerId);
		
		CustomInputKeyDisplay.UpdateDisplay();
	}

	/// <summary>
	/// LateUpdate runs after the frame's Update calls, so each axis's lastValue holds this frame's
	/// reading when next frame's GetButtonValue compares against it.
	/// </summary>
	void LateUpdate() {
		if(alwaysDetect) {
			Key k = DetectKeyPress();
			if(k != null) {
				Debug.Log(k.ToString());
			}
			
			String joystickAxis = "";
			float val = 0;
			if(DetectJoystickMovement(ref joystickAxis,ref val)) {
				Debug.Log(joystickAxis + " : " + val);
			}
		}
		
		configuration.horizontalAxis.UpdateLastValue();
		configuration.verticalAxis.UpdateLastValue();
		
		secondaryConfiguration.horizontalAxis.UpdateLastValue();
		secondaryConfiguration.verticalAxis.UpdateLastValue();
	}
	
	public float GetHorizontalAxis() {
		float v = 0;
		if(disableInputs) {
			return v;
		}
		
		// The secondary set is read only when the primary returns exactly 0.
		v = configuration.horizontalAxis.GetValue();
		if(v == 0) {
			v = secondaryConfiguration.horizontalAxis.GetValue();
		}
		
		
		// When both axes are above 0.5 in magnitude, horizontal snaps to plus or minus 1. For
		// example, h = 0.7 and v = -0.6 returns 1. Mathf.Sign(0) is 1, but a zero v never passes
		// the magnitude test.
		float sign = Mathf.Sign(v);
		if(Mathf.Abs(GetVerticalAxis()) > 0.5f && Mathf.Abs(v) > 0.5f) {
			v = sign;
		} 
		return v;
		
	}
	
	public float GetVerticalAxis() {
		float v = 0;
		if(disableInputs) {
			return v;
		}
		v = configuration.verticalAxis.GetValue();
		if(v == 0) {
			v = secondaryConfiguration.verticalAxis.GetValue();
		}
		
		return v;
	}
	
	/// <summary>
	/// A one-shot value: plus or minus 1 only on the frame the axis crosses 0.5 in that direction,
	/// otherwise 0.
	/// </summary>
	public float GetHorizontalAxisButton() {
		float v = 0;
		if(disableInputs) {
			return v;
		}
		v = configuration.horizontalAxis.GetButtonValue();
		if(v == 0) {
			v = secondaryConfiguration.horizontalAxis.GetButtonValue();
		}
		return v;
	}

	public float GetVerticalAxisButton() {
		float v = 0;
		if(disableInputs) {
			return v;
		}
		v = configuration.verticalAxis.GetButtonValue();
		if(v == 0) {
			v = secondaryConfiguration.verticalAxis.GetButtonValue();
		}
		return v;
	}
	
	public bool GetButton(InputNames btn) {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		Key k = configuration.GetKey(btn);
		if(k != null) {
			b = k.IsKeyPressed();
		} 
		if(!b)  {
			k = secondaryConfiguration.GetKey(btn);
			if(k != null) {
				b = k.IsKeyPressed();
			}
		}
		return b;
	}
	
	public bool GetButtonDown(InputNames btn) {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		Key k = configuration.GetKey(btn);
		if(k != null) {
			b = k.IsKeyDown();
		}
		if(!b) {
			k = secondaryConfiguration.GetKey(btn);
			if(k != null) {
				b = k.IsKeyDown();
			}
		}
		return b;
	}
	
	public bool GetButtonUp(InputNames btn) {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		Key k = configuration.GetKey(btn);
		if(k != null) {
			b = k.IsKeyUp();
		}
		if(!b) {
			k = secondaryConfiguration.GetKey(btn);
			if(k != null) {
				b = k.IsKeyUp();
			}
		}
		return b;
	}
	
	/// <summary>
	/// Each of these Generic helpers joins a fixed arrow key's GetKeyDown with the one-shot axis
	/// value. Holding a direction therefore fires once instead of every frame.
	/// </summary>
	public bool GetGenericUp() {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		if(Input.GetKeyDown(KeyCode.UpArrow) || GetVerticalAxisButton() > 0.5f) {
			b = true;
		}
		return b;
	}
	
	public bool GetGenericDown() {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		if(Input.GetKeyDown(KeyCode.DownArrow) || GetVerticalAxisButton() < -0.5f) {
			b = true;
		}
		return b;
	}
	
	public bool GetGenericLeft() {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow) || GetHorizontalAxisButton() < -0.5f) {
			b = true;
		}
		return b;	
	}
	
	public bool GetGenericRight() {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		if(Input.GetKeyDown(KeyCode.RightArrow) || GetHorizontalAxisButton() > 0.5f) {
			b = true;
		}
		return b;	
	}
	
	/// <summary>
	/// Validate is Return or a fresh JUMP press. GetGenericBack below counts Escape or a fresh
	/// PRIMARY_ATTACK press as back.
	/// </summary>
	public bool GetGenericValidate() {
		bool b = false;
		if(disableInputs) {
			return false;
		}
		if(Input.GetKeyDown(KeyCode.Return) || GetButtonDown(InputNames.JUMP)) {
			b = true;
		}
		return b;	
	}
	
	public bool GetGenericBack() {
		bool b = false;
		if(disableInputs) {
			return b;
		}
		if(Input.GetKeyDown(KeyCode.Escape) || GetButtonDown(InputNames.PRIMARY_ATTACK)) {
			b = true;
		}
		return b;	
	}
	
	/// <summary>
	/// Casts the indices 0 to 4 to InputNames and checks whether each action is held. It then adds
	/// the validate and back checks, which also cover Return and Escape.
	/// </summary>
	public bool AnyKey() {
		int nbKeys = System.Enum.GetValues(typeof(CustomInputManager.InputNames)).Length;
		
		for(int i=0;i<nbKeys;i++) {
			if(GetButton((CustomInputManager.InputNames)i)) {
				return true;
			}
		}
		if(GetGenericValidate() || GetGenericBack()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Finds the component on the first call and caches it. If none exists the result stays null,
	/// and the next call searches again.
	/// </summary>
	public static CustomInputManager GetInstance() {
		if(instance == null) {
			instance = (CustomInputManager)FindObjectOfType(typeof(CustomInputManager));
		}
		return instance;
	}
	
	/// <summary>
	/// A name's index in this list equals its controller id: 'Keyboard' is at 0, and joystick name
	/// n-1 is at n.
	/// </summary>
	public String[] GetDevicesNames() {
		ArrayList strs = new ArrayList();
		
		strs.Add("Keyboard");
		String[] arr = Input.GetJoystickNames();
		
		strs.AddRange(arr);
		
		return (String[]) strs.ToArray(typeof(System.String));
	}
	
	/// <summary>
	/// An axis is either a named Unity axis (axisName set) or a pair of keys (axisName null). In
	/// every method a non-null axisName takes priority over the keys.
	/// </summary>
	[Serializable]
	public class Axis {
		public String axisName;
		
		public Key positiveKey = new Key(KeyCode.None);
		public Key negativeKey = new Key(KeyCode.None);
		
		public bool invert;
		
		/// <summary>
		/// The previous frame's value, written by UpdateLastValue.
		/// </summary>
		private float lastValue;
		
		public Axis() {
			positiveKey = new Key(KeyCode.None);
			negativeKey = new Key(KeyCode.None);
			axisName = null;
		}
		
		public Axis(String name) {
			positiveKey = new Key(KeyCode.None);
			negativeKey = new Key(KeyCode.None);
			axisName = name;
		}
		
		public Axis(Key neg, Key pos) {
			positiveKey = pos;
			negativeKey = neg;
			axisName = null;
		}
		
		/// <summary>
		/// For named axes, reads the digits at fixed positions: in 'Joy1Axis2', index 3 gives '1'
		/// and index 8 gives '2'. The sign shown is '-' when pos equals invert. For example, a
		/// non-inverted axis labels its negative side '-'.
		/// </summary>
		public String ToString(bool pos) {
			if(axisName != null) {
				String s = Localization.GetString(420) + " ";
				s += axisName.Substring(3, 1) + " ";
				s += Localization.GetString(421) + " ";
				s += axisName.Substring(8, 1) + " ";
				if((invert && pos) || (!invert && !pos)) {
					s += "-";
				} else {
					s += "+";
				} 
				return s;
			} else {
				if(pos) {
					return positiveKey.ToString();
				} else {
					return negativeKey.ToString();
				}
			}
			
		}
		
		/// <summary>
		/// Both keys held cancel out to 0, and a single key gives plus or minus 1. A named axis
		/// reads Input.GetAxis instead. invert then flips the sign.
		/// </summary>
		public float GetValue() {
			float val = 0;
			
			if(axisName == null) {
				if(positiveKey.IsKeyPressed() && negativeKey.IsKeyPressed()) {
					val = 0;
				} else if(positiveKey.IsKeyPressed()) {
					val = 1;
				} else if(negativeKey.IsKeyPressed()) {
					val = -1;
				}
			} else {
				val = Input.GetAxis(axisName);
			}
			
			if(invert) {
				val = -val;
			}
			
			return val;
		}
		
		public void UpdateLastValue() {
			lastValue = GetValue();
		}
		
		/// <summary>
		/// Returns plus or minus 1 only when the value crosses 0.5 in that direction since
		/// lastValue. For example, last 0.3 and now 0.8 gives 1, while last 0.8 and now 0.9 gives
		/// 0.
		/// </summary>
		public float GetButtonValue() {
			
			float lastVal = lastValue;
			float val = GetValue();
			float res = 0;
			if(val < -0.5f && lastVal >= -0.5f) {
				res = -1;
			} else if(val > 0.5f && lastVal <= 0.5f) {
				res = 1;
			}
			return res;
		}
		
		
		
	}
	
	/// <summary>
	/// A single binding. A non-empty name, such as a joystick button string, takes priority over
	/// keyCode. With neither set, every query returns false.
	/// </summary>
	[Serializable]
	public class Key {
		public KeyCode keyCode = KeyCode.None;
		public String name = null;
		
		public Key() {
			keyCode = KeyCode.None;
			name = null;
		}
		public Key(KeyCode k) {
			name = null;
			keyCode = k;
		}
		public Key(String n) {
			name = n;
			keyCode = KeyCode.None;
		}
		
		/// <summary>
		/// 'joystick 2 button 5' splits into four parts and shows joystick 2, button 5. 'joystick
		/// button 5' splits into three parts and shows joystick 1, button 5. A parse exception is
		/// swallowed and returns the text built so far. A KeyCode is shown as localization id
		/// 111000 plus its numeric value.
		/// </summary>
		public override String ToString() {
			String s = "";
			if(name != null && name != "") {
				try {
					string[] strs = name.Split(' ');
					int i = 2;
					s += Localization.GetString(420) + " ";
					if(strs.Length > 3) {
						s += strs[1] + " ";
						i = 3;
					} else {
						s += "1 ";
					}
					s += Localization.GetString(422) + " ";
					s += strs[i];
				} catch {
					
				}
			} else {
				int kc = (int)keyCode;
				s = Localization.GetString(kc + 111000);
			}
			return s;
		}
		
		public bool IsKeyDown() {
			if(name!=null && name != "") {
				return Input.GetKeyDown(name);
			}
			if(keyCode != KeyCode.None) {
				return Input.GetKeyDown(keyCode);
			}
			return false;
		}
		
		public bool IsKeyUp() {
			if(name!=null && name != "") {
				return Input.GetKeyUp(name);
			}
			if(keyCode != KeyCode.None) {
				return Input.GetKeyUp(keyCode);
			}
			return false;
		}
		
		public bool IsKeyPressed() {
			if(name!=null && name != "") {
				return Input.GetKey(name);
			}
			if(keyCode != KeyCode.None) {
				return Input.GetKey(keyCode);
			}
			return false;
		}
		
	}
	
	[Serializable]
	public class InputConfiguration {
		public Axis horizontalAxis;
		public Axis verticalAxis;
		public Key[] keys;
		
		public InputConfiguration() {
		}
		
		/// <summary>
		/// Sizes keys to the number of InputNames and fills each slot with an unbound key. keys is
		/// null until this runs, so GetKey and SetKey need it first.
		/// </summary>
		public void Setup() {
			int nbKeys = System.Enum.GetNames(typeof(InputNames)).Length;
			keys = new Key[nbKeys];
			for(int i=0;i<keys.Length;i++) {
				keys[i] = new Key(KeyCode.None);
			}
		}
		
		public Key GetKey(InputNames input) {
			int k = (int)input;
			if(k>=0 && k < keys.Length) {
				return keys[k];
			}
			return null;
		}
		
		/// <summary>
		/// Clears, in place, each slot that matches the key: by keyCode when the slot has one,
		/// otherwise by name.
		/// </summary>
		public void InvalidateKey(Key key) {
			for(int i=0;i<keys.Length;i++) {
				Key k = keys[i];
				
				if(k.keyCode != KeyCode.None && k.keyCode == key.keyCode) {
					keys[i].keyCode = KeyCode.None;
					keys[i].name = null;
				} else if(k.keyCode == KeyCode.None && k.name == key.name) {
					keys[i].keyCode = KeyCode.None;
					keys[i].name = null;
				}
				
			}
		}
		
		/// <summary>
		/// Stores the given Key object itself. Inputs outside the array's range are ignored.
		/// </summary>
		public void SetKey(InputNames input, Key key) {
			int k = (int)input;
			if(k>=0 && k < keys.Length) {
				keys[k] = key;
			}	
		}
		
		public void SetHorizontalAxis(String axisName) {
			horizontalAxis = new Axis(axisName);
		}
		
		public void SetHorizontalAxis(Key neg, Key pos) {
			horizontalAxis = new Axis(neg, pos);
		}
		
		public void SetVerticalAxis(String axisName) {
			verticalAxis = new Axis(axisName);
		}
		
		public void SetVerticalAxis(Key neg, Key pos) {
			verticalAxis = new Axis(neg, pos);
		}

		/// <summary>
		/// Converts through Persist. Awake's Unserialize calls read these strings back from
		/// PlayerPrefs.
		/// </summary>
		public String Serialize() {
			return Persist.serializeObjectToString(this);
		}
		
		public static InputConfiguration Unserialize(string serialized) {
			return (InputConfiguration)Persist.deserializeObjectFromString(serialized, typeof(InputConfiguration));
		}
	}
	
}
