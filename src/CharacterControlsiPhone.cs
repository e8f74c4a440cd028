using UnityEngine;

public class CharacterControlsiPhone : CharacterControls
{
	Timer jumpTimer = new Timer();
	Timer jumpPollingTimer = new Timer();
	
	bool jumping;
	bool canJump;
	float verticalSpeedCount;
	
	bool dontMove;
	public LayerMask attackMask;
	public LayerMask grappinMask;
	
	private void Start()
	{
		jumpTimer.SetInterval( 0.1f );
		jumpPollingTimer.SetInterval( 0.1f );
		jumpPollingTimer.Stop();
		
		jumping = false;
		semiScreenSize.x = (float)Screen.width / 2.0f;
		semiScreenSize.y = (float)Screen.height / 2.0f;
		
		canJump = true;
	}
	
	Vector2 semiScreenSize;
	
	float lastHorizontalAxis;
	
	private void Update()
	{
		Vector2 touchPosition = new Vector2( 0, 0 );
		
		horizontalAxis = 0.0f;
		primaryAttack = false;
		secondaryAttack = false;
		anyKey = false;
		
		if ( jumping )
		{
			// jumpInput set by an upward swipe stays held until the jump timer fires, 0.1 s after
			// the finger last moved up, then drops.
			if ( jumpTimer.Update() )
			{
				jumpInput = false;
				jumping = false;
			}
		}
		
		jumpInputDown = false;
		grappinInputDown = false;
		
		if ( grappinInput )
		{
			// using tilt !
			horizontalAxis = -Input.acceleration.y;
		}
		
		
		foreach( Touch t in Input.touches )
		{
			// We suppose that somewhere on the screen a touch is enough to steer enough
			if ( dontMove && !grappinInput && t.phase == TouchPhase.Ended )
			{
				dontMove = false;
			}
			
			
			if ( t.phase == TouchPhase.Began )
			{
				// A tap is the phone's any key.
				anyKey = true;
				
				// Check if we target an enemy to fire shuriken
				Ray ray = Camera.main.ScreenPointToRay( t.position );
				RaycastHit hit;
				if ( Physics.Raycast( ray, out hit, 200.0f, attackMask.value ) )
				{
					primaryAttack = true;
					dontMove = true;
				}
				
				// Grappin !
				if ( t.position.y > Screen.height - semiScreenSize.y / 1.5f )
				{
					grappinInputDown = true;
					// A tap at the top holds the grapple, the next one lets it go.
					grappinInput = !grappinInput;
				}
			}
	
			float speedJump = 0.0f;
			
			if ( !dontMove )
			{
				if ( t.phase != TouchPhase.Ended )
				{
					touchPosition = t.position;
					Vector2 diff = touchPosition;
					diff.x -= semiScreenSize.x;
					diff.x /= semiScreenSize.x;
					horizontalAxis = diff.x;
					
					// Adds a 0.5 dead offset and then clamps to 1: a touch at a quarter screen
					// right of centre gives 0.5 + 0.5 = 1.0, full speed.
					horizontalAxis += Mathf.Sign( horizontalAxis ) * 0.5f;
					
					if ( Mathf.Abs( horizontalAxis ) > 1.0f )
					{
						horizontalAxis = Mathf.Sign( horizontalAxis ) * 1.0f;
					}
				}
				
				
				if ( t.phase != TouchPhase.Ended )
				{
					speedJump = t.deltaPosition.y;	
				
					if ( canJump && speedJump >= 0 )
					{
						if ( speedJump > 0)
						{
							if ( !jumpPollingTimer.IsStarted() )
							{
								jumpPollingTimer.ReStart();
								verticalSpeedCount = 0;
							}
						}
			
			
						if ( jumpPollingTimer.IsStarted() )
						{
							verticalSpeedCount += speedJump;
				
							// Upward swipe distance is summed over a 0.1 s window; 20 or more
							// pixels in that window counts as one jump press, and canJump blocks
							// another until a touch stops moving up.
							if ( jumpPollingTimer.Update() )
							{					
								if ( verticalSpeedCount >= 20.0f )
								{
									jumpInputDown = true;
									canJump = false;
								}
								jumpPollingTimer.Stop();
							}
						}
					}
					else
					{
						jumpPollingTimer.ReStart();
						jumpPollingTimer.Stop();
					}
					
					if ( speedJump > 0.07f )
					{
						jumpInput = true;
						jumping = true;
						jumpTimer.ReStart();
					}
				}
			}
			
			// speedJump stays 0 for blocked or ended touches, so those also re-arm the jump.
			if ( !canJump && speedJump <= 0 )
			{
				canJump = true;
			}
		}
		
		// Smooths steering toward the new value at a rate of 7 per second; at 60 fps each frame
		// moves about 12% of the gap, so releasing a touch does not snap the axis to zero.
		horizontalAxis = Mathf.Lerp( lastHorizontalAxis, horizontalAxis, Time.deltaTime * 7.0f );
		lastHorizontalAxis = horizontalAxis;
	}
}
