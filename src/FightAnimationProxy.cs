using UnityEngine;

public class FightAnimationProxy : MonoBehaviour
{
	public GameObject messagesTarget;
	
	void Start()
	{
	
	}
	
	/// <summary>
	/// Forwards clip events from the animated child to the object that owns the hit logic; does
	/// nothing without a target.
	/// </summary>
	private void AnimationHit(int parameter)
	{
		if ( messagesTarget == null )
		{
			return;
		}

		//parameter is an index specifying the axe number (8 = 2 directional axes * 4 for the hammer ! )
		// Relay animation event to hit manager
		messagesTarget.SendMessage( "AnimationHit", parameter );
	}
}
