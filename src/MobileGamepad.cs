/*
 * Exposes an on-screen touch gamepad as a single instance: buttons indexed by input enum value,
 * plus a joystick whose crossings of ±0.5 become one-frame directional presses. ForceUpdate feeds
 * the current touches to every button and recomputes those presses, so button states only change
 * when it runs.
 */
using UnityEngine;


public class Boundary  {
    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;
}

public class MobileGamepad : MonoBehaviour {
	
	public Joystick joystick;
	
	public MobileGamepadButton[ ] buttons;
	
	/// <summary>
	/// Filled lazily by GetInstance: an existing scene object first, otherwise a new one from the
	/// "MobileGamepad" prefab that survives level loads.
	/// </summary>
	private static MobileGamepad instance = null;
	
	private Vector2 lastJoystickPosition;
	
	public float horizontalButton; // -1.0f or 1.0f if the joystick was pushed that frame - 0.0f otherwise
	public float verticalButton; // -1.0f or 1.0f if the joystick was pushed that frame - 0.0f otherwise
	
	public static MobileGamepad GetInstance()
	{
		if( instance == null )
		{
			instance = (MobileGamepad)GameObject.FindObjectOfType(typeof(MobileGamepad));
			
			if( instance == null )
			{
				GameObject gamepadObject = (GameObject)GameObject.Instantiate(Resources.Load("MobileGamepad"));

				GameObject.DontDestroyOnLoad(gamepadObject);
				
				instance = gamepadObject.GetComponent<MobileGamepad>();
			}
		}
		
		return instance;
	}
	
	void Start( )
	{
		
	}
		
	public bool GetButton( CustomInputManager.InputNames btn )
	{
		// The enum value is the array index; inputs beyond the array read as released.
		int id = (int)btn;
		
		if( id < buttons.Length )
			return buttons[ id ].isActive;
		
		return false;
	}
	
	public bool GetButtonDown( CustomInputManager.InputNames btn )
	{
		int id = (int)btn;
		
		if( id < buttons.Length )
			return buttons[ id ].down;
		
		return false;
	}
	
	public bool GetButtonUp( CustomInputManager.InputNames btn )
	{
		int id = (int)btn;
		
		if( id < buttons.Length )
			return buttons[ id ].up;
		
		return false;
	}
	
	public void ForceUpdate( )
	{	
		Touch[ ] touches = Input.touches;
		
		foreach( Touch touch in touches )
		{		
			foreach( MobileGamepadButton button in buttons )
			{
				button.ProcessTouch( touch );
			}
		}
		
		float lastH = lastJoystickPosition.x;
		float newH = joystick.position.x;
		
		// Set only on the frame the stick crosses the threshold: x going 0.3 then 0.7 gives 1, and
		// a following 0.8 gives 0 because the last value already exceeded 0.5.
		horizontalButton = 0.0f;
		
		if( newH < -0.5f && lastH >= -0.5f )
		{
			horizontalButton = -1.0f;
		}
		else if( newH > 0.5f && lastH <= 0.5f )
		{
			horizontalButton = 1.0f;
		}
		
		float lastV = lastJoystickPosition.y;
		float newV = joystick.position.y;
		
		verticalButton = 0.0f;
		
		if( newV < -0.5f && lastV >= -0.5f )
		{
			verticalButton = -1.0f;
		}
		else if( newV > 0.5f && lastV <= 0.5f )
		{
			verticalButton = 1.0f;
		}
		
		// Stored last so the next call can compare against this frame.
		lastJoystickPosition = joystick.position;
	}
}
