/*
 * Aims the inherited Follow target at PlayerManager's playerRoot, when a PlayerManager exists.
 */
using UnityEngine;

public class FollowGraphicRoot : Follow {
	protected override void GetTarget()
	{
		PlayerManager p = PlayerManager.GetInstance();
		if (p != null)
		{
			target = p.playerRoot.transform;
		}
	}
}
