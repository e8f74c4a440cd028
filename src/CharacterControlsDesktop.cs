/*
 * Fills the inherited input fields from CustomInputManager only when ForceUpdate is called, so the
 * fields keep their last values until the next call. Thresholds on the vertical axis set the up,
 * down and hammer flags, and buttons are read either as pressed this frame or as held.
 */
using UnityEngine;

public class CharacterControlsDesktop : CharacterControls
{
	public LayerMask attackMask;
	public LayerMask grappinMask;
	
	private void Start()
	{
		// Reference
		StaticLoader.GetInstance();
	}
	
	
	//-----------------------------------------------------------------------------
	///<summary>
	///	Force update
	///</summary>
	//-----------------------------------------------------------------------------
	public override void ForceUpdate() 
	{
		UpdateDesktop();
	}
	
	
	private void UpdateDesktop()
	{
		CustomInputManager imng = CustomInputManager.GetInstance();
		
		float vertical = imng.GetVerticalAxis();
		// The thresholds differ: at -0.5 only hammerInput is set, at -0.8 both downInput and
		// hammerInput are set, and up needs a value above 0.95.
		if ( vertical > 0.95f )
		{
			upInput = true;
		}
		else
		{
			upInput = false;
		}
		if ( vertical < -0.78f )
		{
			downInput = true;
		}
		else
		{
			downInput = false;
		}
		
		if ( vertical < -0.3f )
		{
			hammerInput = true;
		}
		else
		{
			hammerInput = false;
		}
		horizontalAxis = imng.GetHorizontalAxis();
		jumpInputDown = imng.GetButtonDown( CustomInputManager.InputNames.JUMP );
		jumpInput = imng.GetButton( CustomInputManager.InputNames.JUMP );
		primaryAttack = imng.GetButtonDown( CustomInputManager.InputNames.PRIMARY_ATTACK );
		secondaryAttack = imng.GetButtonDown( CustomInputManager.InputNames.SECONDARY_ATTACK );
		grappinInput = imng.GetButton( CustomInputManager.InputNames.GRAPPIN );
		grappinInputDown = imng.GetButtonDown( CustomInputManager.InputNames.GRAPPIN );
		pauseInputDown = imng.GetButtonDown( CustomInputManager.InputNames.PAUSE );
		
		// Only fresh presses set anyKey; held buttons, pause and the axes don't.
		if ( jumpInputDown || primaryAttack || secondaryAttack || grappinInputDown )
		{
			anyKey = true;
		}
		else
		{
			anyKey = false;
		}
	}
}
