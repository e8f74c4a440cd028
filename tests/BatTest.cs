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

	// A bat set to go to a place first (a copy of the level's, given one) flies there.
	[Fact]
	public void BatGivenAPlaceFliesThereFirst()
	{
		Bat first = PlayBeside<Bat>(LevelNames.WLD1_LVL7, -12f);
		first.targetPosition = new GameObject("BatPlace").transform;
		first.targetPosition.position = first.transform.position + new Vector3(-4f, 2f, 0f);
		GameObject bat = (GameObject)Object.Instantiate(first.gameObject, first.transform.position + Vector3.left * 4f, Quaternion.identity);
		Seconds(2f);
		Assert.True(Vector3.Distance(first.targetPosition.position, bat.transform.position) < 1f);
	}
}
