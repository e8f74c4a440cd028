using UnityEngine;
using Xunit;

public class BatTest : GameTest
{
	// A bat waits until it sees the player, then hovers five units from him at its own height; when
	// its idle time is up it dives at him, and once close it backs off to hovering again.
	[Fact]
	public void BatHoversOffThenDivesAtThePlayer()
	{
		Bat bat = PlayBeside<Bat>(LevelNames.WLD1_LVL7, 3f);
		float x = bat.transform.position.x;
		float y = bat.transform.position.y;
		Seconds(1f);
		Assert.InRange(bat.transform.position.x, x - 2.8f, x - 1.5f);
		Assert.Equal(y, bat.transform.position.y, 1);

		float closest = bat.transform.position.x;
		float lowest = bat.transform.position.y;
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			closest = Mathf.Max(closest, bat.transform.position.x);
			lowest = Mathf.Min(lowest, bat.transform.position.y);
		}
		Assert.True(closest > x - 0.5f);
		Assert.True(lowest < y - 0.1f);
		Assert.True(bat.transform.position.x < closest - 1f);
	}
}
