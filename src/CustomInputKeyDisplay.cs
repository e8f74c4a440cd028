/*
 * Shows an icon for the key, button or axis direction bound to an input, loading it from Resources
 * under Input/<controller type>/ and falling back to a GENERIC folder when nothing specific
 * exists. UpdateTexture clears the overlay text, takes the axis or the button path, and hands the
 * chosen texture to SetTexture, which subclasses override; the plane variant puts it on one
 * material. A keyboard key with no image of its own gets a generic key image with its single
 * character written into the overlay text. UpdateDisplay refreshes every instance in the scene at
 * once.
 */
using UnityEngine;

public class CustomInputKeyDisplay : MonoBehaviour {

	/// <summary>
	/// Read only when isAxis is false.
	/// </summary>
	public CustomInputManager.InputNames inputName;
	
	/// <summary>
	/// isAxis selects the axis path, isHorizontal picks which axis is asked for, and isPositive
	/// picks the direction, which an inverted axis flips.
	/// </summary>
	public bool isAxis = false;
	public bool isHorizontal = false;
	public bool isPositive = false;

	public TextMesh overlayText;

	/// <summary>
	/// Root of every image path, joined as resourcePath + folder + "/" + name, e.g.
	/// "Input/KEYBOARD/A" for KeyCode.A.
	/// </summary>
	static string resourcePath = "Input/";

	public static void UpdateDisplay()
	{
		// Unity returns only active objects here, so inactive displays keep their old icon until
		// they run UpdateTexture themselves.
		CustomInputKeyDisplay[] keys = (CustomInputKeyDisplay[]) FindObjectsOfType(typeof(CustomInputKeyDisplay));

		foreach( CustomInputKeyDisplay key in keys )
		{
			key.UpdateTexture();
		}
	}

	protected Texture2D GetInputImageForButton(CustomInputManager.InputNames button)
	{
		CustomInputManager.ControllerType controllerType = CustomInputManager.GetInstance().GetControllerType();
		bool isUsingKeyboard = (controllerType == CustomInputManager.ControllerType.KEYBOARD);
		CustomInputManager.Key key = CustomInputManager.GetInstance().GetKeyForInput(isUsingKeyboard, button);

		Texture2D tex = null;

		// A key code takes priority; otherwise the part of the key name from "button" on,
		// lowercased, names the image in the controller type's folder, e.g. "joystick button 3"
		// gives "button 3".
		if( key != null && key.keyCode != KeyCode.None )
		{
			tex = LoadTextureFromResourcesForKeyCode( key.keyCode );
		}
		else if( key != null && key.name != null && key.name != string.Empty )
		{
			int index = key.name.IndexOf("button");
			string button_id = key.name.Substring(index);
			button_id = button_id.ToLower();

			
			tex = LoadTextureFromResources( controllerType.ToString() , button_id );
		}

		// Any miss ends on the generic image named after the input's enum value.
		if( tex == null )
		{
			tex = GetGenericTexture(button );
		}

		return tex;
	}

	Texture2D LoadTextureFromResourcesForKeyCode( KeyCode keyCode )
	{
		// Tries an image named after the upper-case KeyCode name first.
		Texture2D tex = LoadTextureFromResources( CustomInputManager.ControllerType.KEYBOARD.ToString() , keyCode.ToString().ToUpper());

		if( tex == null )
		{
			string keyText = keyCode.ToString().ToUpper();

			// Key names longer than one character are replaced by the localized string with id
			// 1000 plus the key code value; only a one-character result gets the generic key image
			// and overlay, otherwise null goes back to the caller's fallback.
			if (keyText == null || keyText.Length != 1) {
				keyText = Localization.GetString (1000 + (int)keyCode);
			}
			if (keyText != null && keyText.Length == 1)
			{
				tex = LoadTextureFromResources (CustomInputManager.ControllerType.KEYBOARD.ToString (), "GENERIC_KEY");
				overlayText.text = keyText;
			}
		}

		return tex;
	}

	protected Texture2D GetInputImageForAxis()
	{
		CustomInputManager.ControllerType controllerType = CustomInputManager.GetInstance().GetControllerType();
		bool isUsingKeyboard = (controllerType == CustomInputManager.ControllerType.KEYBOARD);

		Texture2D tex = null;

		CustomInputManager.Axis axis = CustomInputManager.GetInstance().GetAxis( isUsingKeyboard, isHorizontal );
		bool positiveAxis = isPositive;

		// For an inverted axis, a positive request shows the negative image and the reverse.
		if( axis.invert )
		{
			positiveAxis = !positiveAxis;
		}

		// A non-empty axis name means a gamepad axis; the characters at offsets 3 and 8 must be
		// single digits or int.Parse throws, and axis 2 in the positive direction becomes
		// "Axis2Positive".
		if( axis.axisName != null && axis.axisName != string.Empty )
		{
			int joystick = int.Parse(axis.axisName.Substring(3, 1));
			int gamepadAxis = int.Parse(axis.axisName.Substring(8, 1));

			Debug.Log( "Joystick " + joystick + ", axis " + gamepadAxis );

			string axisName = "Axis" + gamepadAxis;

			if( positiveAxis )
			{
				axisName += "Positive";
			}
			else
			{
				axisName += "Negative";
			}

			tex = LoadTextureFromResources( controllerType.ToString() , axisName );

		}
		else if( positiveAxis )
		{
			tex = LoadTextureFromResourcesForKeyCode( axis.positiveKey.keyCode);
		}
		else
		{
			tex = LoadTextureFromResourcesForKeyCode( axis.negativeKey.keyCode);
		}

		if( tex == null )
		{
			tex = GetGenericTextureForAxis();
		}

		return tex;
	}

	Texture2D GetGenericTexture( CustomInputManager.InputNames button)
	{
		return LoadTextureFromResources( "GENERIC" , button.ToString());
	}

	/// <summary>
	/// Uses isPositive as set, not the inverted direction, so the generic arrow always matches the
	/// requested side.
	/// </summary>
	Texture2D GetGenericTextureForAxis()
	{
		string textureName = string.Empty;

		if( isHorizontal )
		{
			if( isPositive )
				textureName = "RIGHT";
			else
				textureName = "LEFT";
		}
		else
		{
			if( isPositive )
				textureName = "UP";
			else
				textureName = "DOWN";
		}

		return LoadTextureFromResources( "GENERIC" , textureName );
	}

	Texture2D LoadTextureFromResources( string folder , string name)
	{
		Debug.Log( "Loading texture " + name + " in folder " + folder );
		// Resources.Load returns null when no asset exists at the path, which is what drives every
		// fallback above.
		return (Texture2D) Resources.Load(resourcePath + folder + "/" + name , typeof(Texture2D));
	}

	// Use this for initialization
	void Start () {

		StaticLoader.GetInstance();

		UpdateTexture();
	}
	
	public void UpdateTexture () {

		// Cleared first so a character from the previous icon doesn't stay over a new, non-generic
		// image.
		overlayText.text = string.Empty;

		if( isAxis )
		{
			SetTexture(GetInputImageForAxis());
		}
		else
		{
			SetTexture(GetInputImageForButton(inputName));
		}

	}

	/// <summary>
	/// Does nothing here; subclasses decide where the texture is shown.
	/// </summary>
	protected virtual void SetTexture(Texture2D tex)
	{

	}
}

public class CustomInputKeyDisplayPlane : CustomInputKeyDisplay
{
	/// <summary>
	/// Index into the renderer's materials that receives the icon.
	/// </summary>
	public int materialIndex;

	protected override void SetTexture(Texture2D tex)
	{
		Material mat = renderer.materials[materialIndex];
		mat.mainTexture = tex;
		renderer.materials[materialIndex] = mat;
	}
}
