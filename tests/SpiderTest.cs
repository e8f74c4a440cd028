using UnityEngine;
using Xunit;

public class SpiderTest : GameTest
{
	// A kamikaze spider that sees the player runs at him; when he comes down on it, it hurts him and
	// dies of it. A plain spider waits a second, then walks its zone.
	[Fact]
	public void KamikazeRunsAtThePlayerAndDiesOnTouchingHim()
	{
		PlayerManager player = PlayAt(119f);
		Scenes.PlaceArena();
		Spider kamikaze = Scenes.PlaceEnemy<Spider>(new Vector3(115f, 0.5f, 0f), s =>
		{
			s.kamikaze = true;
			s.followOnSpot = true;
		});
		kamikaze.dangerZones[0].active = false;
		Spider walker = Scenes.PlaceEnemy<Spider>(new Vector3(104f, 0.5f, 0f));
		Frames(10);
		float waiting = walker.transform.position.x;
		Frames(40);
		Assert.Equal(waiting, walker.transform.position.x, 1);
		Assert.True(kamikaze.transform.position.x > 115.5f);
		Frames(60);
		Assert.True(walker.transform.position.x > waiting + 0.5f);

		player.controller.transform.position = kamikaze.transform.position + new Vector3(0f, 1.5f, 0f);
		for (int i = 0; i < 30 && kamikaze != null; i++)
		{
			Frames(1);
		}
		Assert.True(kamikaze == null);
		Assert.Equal(3, player.health);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
	}
}
