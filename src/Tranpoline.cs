/*
 * A platform that bounces the player upward when landed on, after a short delay, with a throw
 * animation that then crossfades back to idle.
 */
using UnityEngine;
using System.Collections;

public class Tranpoline : Platform {
	public Animation tranpolineAnimation;
	
	public AnimationClip idleClip;
	public AnimationClip throwingClip;
	
	private bool isThrowing = false;
	public Vector2 tranpolineThrowDirection = new Vector2(0, 15);
	public float tranpolineThrowDelay = 0.1f;
	
	public override void OnPlayerHits (PlatformerController player, ControllerColliderHit hit)
	{
		if(!isThrowing)
		{
			// On tape sur le fond
			if(hit.normal.y > 0.5f)
			{
				// Blocks new throws until 0.1 s after the throw, so a hit during the delay is
				// ignored.
				isThrowing = true;
				StartCoroutine(WaitAndThrow(player));
				
				// Anim
				if(tranpolineAnimation != null && throwingClip != null)
				{
					tranpolineAnimation.CrossFade(throwingClip.name, 0.08f);
					if(idleClip != null)
					{
						tranpolineAnimation.CrossFadeQueued(idleClip.name, 0.3f);
					}
				}
			}
		}
	}
	
	IEnumerator WaitAndThrow(PlatformerController player)
	{
		yield return new WaitForSeconds(tranpolineThrowDelay);
		// With the default (0, 15), this throws straight up.
		player.Throw(new Vector3(tranpolineThrowDirection.x, tranpolineThrowDirection.y, 0));
		yield return new WaitForSeconds(0.1f);
		isThrowing = false;
	}
}
