/*
 * Holds one frame of player input as public fields that a derived control class fills and other
 * code reads. ForceUpdate does nothing here, and subclasses override it to refresh the fields.
 */
using UnityEngine;

public class CharacterControls : MonoBehaviour
{
	// Singleton instance
	static CharacterControls instance;
	public float horizontalAxis;
	public bool upInput;
	public bool downInput;
	public bool hammerInput;
	public bool jumpInputDown;
	public bool jumpInput;
	public bool grappinInputDown;
	public bool grappinInput;
	public bool primaryAttack;
	public bool secondaryAttack;
	public bool pauseInputDown;
	public bool anyKey;
	
	//-----------------------------------------------------------------------------
	///<summary>
	///	Retrieves the controls instance
	///</summary>
	///<returns>
	///	Instance
	///</returns>
	//-----------------------------------------------------------------------------
	public static CharacterControls GetInstance()
	{
		if ( instance == null )
		{
			// The instance is searched once and cached, and the search also finds subclasses. With
			// none in the scene it stays null, and the next call searches again.
			instance = ( CharacterControls )FindObjectOfType( typeof( CharacterControls ) );
		}
		return instance;
	}
	
	
	//-----------------------------------------------------------------------------
	///<summary>
	///	Force update
	///</summary>
	//-----------------------------------------------------------------------------
	public virtual void ForceUpdate()
	{
		
	}
}
