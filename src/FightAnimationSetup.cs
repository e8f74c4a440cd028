using UnityEngine;

public class FightAnimationSetup : MonoBehaviour 
{
	//Animation ref
	private Animation _animation;
	/// <summary>
	/// Static because clip events live on shared clips; adding them twice would fire each hit
	/// twice.
	/// </summary>
	private static bool animationsSetup = false;
	/// <summary>
	/// The clip the events were added to, so that only a clip loaded anew clears the flag.
	/// </summary>
	private static AnimationClip setupClip = null;
	
	void Awake () 
	{
		// Awake runs before any Start, so with several instances the flag is cleared first and the
		// first Start still adds the events only once. Clips that have the events keep the flag.
		if ( setupClip != animation[ "atk" ].clip )
		{
			animationsSetup = false;
		}
	}
	
	
	void Start () 
	{
		// Only setup once
		if ( animationsSetup )
		{
			return;
		}
		
		animationsSetup = true;
		
		//First get the animation component reference
		_animation = animation;
		setupClip = _animation[ "atk" ].clip;
		
		// Add events declaratively !
		// This follows the rule : event n = 0 (horizontal axe) ; event n = 1 : vertical axe
		
		
		// 1 animation per player left-right attack animation
		AddFightEvent( "atk", 0.175f, 0 ); // ATK
		AddFightEvent( "atk2", 0.22f, 1 ); // ATK2
		AddFightEvent( "atk3", 0.2f, 0 ); // ATK3
		AddFightEvent( "atk3", 0.2f, 1 ); // ATK3
		AddFightEvent( "turnatk", 0.36f, 0);
		AddFightEvent( "turnatk", 0.765f, 0);
		AddFightEvent( "turnatk", 0.36f, 1);
		AddFightEvent( "turnatk", 0.765f, 1);
		
		AddFightEvent( "turnatk2", 0.38f, 0);
		AddFightEvent( "turnatk2", 0.49f, 0);
		AddFightEvent( "turnatk2", 0.6f, 0);
		AddFightEvent( "turnatk2", 0.74f, 0);
		AddFightEvent( "turnatk2", 0.38f, 1);
		AddFightEvent( "turnatk2", 0.49f, 1);
		AddFightEvent( "turnatk2", 0.6f, 1);
		AddFightEvent( "turnatk2", 0.74f, 1);
	}
	
	/// <summary>
	/// Throws if the clip name is missing from the Animation component.
	/// </summary>
	private void AddFightEvent( string animName, float time, int parameter )
	{
		AnimationClip clip = _animation[ animName ].clip;
		AnimationEvent newEvent = new AnimationEvent();
		newEvent.functionName = "AnimationHit";
		
		
		// For the default combo, a single animation can be use, but different axes set.
		newEvent.intParameter = parameter;
		
		newEvent.time = time;
		// DontRequireReceiver keeps the clip from logging errors on objects without an
		// AnimationHit handler.
		newEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
		
		clip.AddEvent( newEvent );
	}
}
