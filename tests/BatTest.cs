using UnityEngine;
using Xunit;

public class BatTest : GameTest
{
	// A bat waits until it sees the player, then hovers five units from him at its own height and
	// dives at him when its idle time is up; the player jumping into it gets hurt, and it goes back
	// to hovering.
	[Fact]
	public void BatHoversOffThenDivesAtThePlayer()
	{
		PlayerManager player = PlayAt(118f);
		Scenes.PlaceArena();
		Bat bat = Scenes.PlaceEnemy<Bat>(new Vector3(115f, 2f, 0f));
		Seconds(1f);
		Assert.InRange(bat.transform.position.x, 112.5f, 113.5f);
		Assert.Equal(2f, bat.transform.position.y, 1);

		for (int i = 0; i < 90 && bat.transform.position.x < 117f; i++)
		{
			Frames(1);
		}
		Assert.True(bat.transform.position.x >= 117f);
		Press(KeyCode.Space);
		for (int i = 0; i < 30 && player.health == 4; i++)
		{
			Frames(1);
		}
		Assert.Equal(3, player.health);
		Seconds(0.5f);
		Assert.True(Mathf.Abs(bat.transform.position.x - player.controller.transform.position.x) > 3f);
	}
}
