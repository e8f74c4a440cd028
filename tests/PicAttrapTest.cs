using UnityEngine;
using Xunit;

public class PicAttrapTest : GameTest
{
	// A trap flies over towards the player at its own height, then dives at him and opens its clamp
	// part way into its attack, shut again when the attack ends.
	[Fact]
	public void TrapFollowsOverThePlayerThenDivesAndClamps()
	{
		PicAttrap trap = PlayBeside<PicAttrap>(LevelNames.WLD1_LVL7, 6f);
		float x = trap.transform.position.x;
		float y = trap.transform.position.y;
		Seconds(1.2f);
		Assert.True(trap.transform.position.x > x + 1f);
		Assert.Equal(y, trap.transform.position.y, 2);
		Assert.False(trap.clampDZ.active);

		float openedAt = 0f;
		for (int i = 0; i < 90 && openedAt == 0f; i++)
		{
			Frames(1);
			openedAt = trap.clampDZ.active ? Time.time : 0f;
		}
		Assert.True(openedAt > 0f);
		for (int i = 0; i < 60 && trap.clampDZ.active; i++)
		{
			Frames(1);
		}
		Assert.False(trap.clampDZ.active);
		Assert.True(trap.transform.position.y < y - 0.5f);
		Assert.InRange(Time.time - openedAt, 0.6f, 0.75f);
	}
}
