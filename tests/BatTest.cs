using UnityEngine;
using Xunit;

public class BatTest : GameTest
{
	// A bat waits until it sees the player, then hovers five units from him at its own height; when
	// its idle time is up it dives at him, and once close it backs off to hovering again.
	[Fact]
	public void BatHoversOffThenDivesAtThePlayer()
	{
		PlayAt(118f);
		Scenes.PlaceArena();
		Bat bat = Scenes.PlaceEnemy<Bat>(new Vector3(115f, 2f, 0f));
		Seconds(1f);
		Assert.InRange(bat.transform.position.x, 112.2f, 113.5f);
		Assert.Equal(2f, bat.transform.position.y, 1);

		float closest = bat.transform.position.x;
		float lowest = bat.transform.position.y;
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			closest = Mathf.Max(closest, bat.transform.position.x);
			lowest = Mathf.Min(lowest, bat.transform.position.y);
		}
		Assert.True(closest > 114.5f);
		Assert.True(lowest < 1.9f);
		Assert.True(bat.transform.position.x < closest - 1f);
	}
}
