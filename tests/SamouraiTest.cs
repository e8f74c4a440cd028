using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SamouraiTest : GameTest
{
	// A samurai strikes in combos: each attack plays the next of its attack clips with its blade's
	// trail showing; after the last one the trail goes out and the combo starts over. (Its zone
	// reaches further right here, so the blows that throw the player back do not make it lose him.)
	[Fact]
	public void SamuraiChainsItsAttackClipsWithItsTrail()
	{
		Samourai samurai = PlayBeside<Samourai>(LevelNames.WLD1_LVL4, 3f);
		samurai.possibleMoves = new AdvancedEnemy.STATUS[] { AdvancedEnemy.STATUS.PREPARE_ATTACK };
		samurai.allowedRect.width += 8f;
		samurai.dangerZones[0].active = false;
		Enemy.StatusConfig attack = samurai.statuses[(int)AdvancedEnemy.STATUS.ATTACK];
		List<string> clips = new List<string>();
		bool trailDuringCombo = true;
		for (int i = 0; i < 600 && clips.Count < 3; i++)
		{
			Frames(1);
			if (System.Array.IndexOf(samurai.attacks, attack.animationClip) >= 0 && (clips.Count == 0 || clips[clips.Count - 1] != attack.animationClip.name))
			{
				clips.Add(attack.animationClip.name);
			}
			if (clips.Count > 0 && clips.Count < 3)
			{
				trailDuringCombo &= !samurai.trail.stop;
			}
		}
		Assert.Equal(new string[] { "attack1", "attack2", "attack3" }, clips.ToArray());
		Assert.True(trailDuringCombo);
		Seconds(0.8f);
		Assert.True(samurai.trail.stop);
	}
}
