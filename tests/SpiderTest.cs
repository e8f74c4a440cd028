using UnityEngine;
using Xunit;

public class SpiderTest : GameTest
{
	// A kamikaze spider that sees the player runs at him; when he comes down on it, it hurts him and
	// dies of it. A plain spider waits a second, then walks its zone.
	[Fact]
	public void KamikazeRunsAtThePlayerAndDiesOnTouchingHim()
	{
		PlayerManager player = PlayAt(0f, LevelNames.WLD1_LVL4);
		Spider[] spiders = (Spider[])Object.FindObjectsOfType(typeof(Spider));
		Spider kamikaze = System.Array.Find(spiders, s => s.kamikaze);
		Spider walker = System.Array.Find(spiders, s => !s.kamikaze);
		float x = kamikaze.transform.position.x;
		player.controller.transform.position = new Vector3(x + 4f, 0.1f, 0f);
		kamikaze.dangerZones[0].active = false;
		Frames(10);
		float waiting = walker.transform.position.x;
		Frames(40);
		Assert.Equal(waiting, walker.transform.position.x, 1);
		Assert.True(kamikaze.transform.position.x > x + 0.5f);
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
