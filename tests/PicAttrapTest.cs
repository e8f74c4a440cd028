using UnityEngine;
using Xunit;

public class PicAttrapTest : GameTest
{
	// A trap flies over towards the player at its own height, then dives at him and opens its clamp
	// part way into its attack, shut again when the attack ends. Out of reach of his axe and jump,
	// it is beaten by the grapple thrown up at it, and its SeY waits on the floor under its place.
	[Fact]
	public void TrapFollowsOverThePlayerThenDivesAndClampsAndIsBeatenByTheGrapple()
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

		PlayerManager player = PlayerManager.GetInstance();
		Axe grapple = player.axeManager.axes[1];
		GameObject drop = trap.drops[0].drop;
		for (int i = 0; i < 10 && trap != null; i++)
		{
			Input.SetKeyHeld(KeyCode.Mouse1, true);
			RunUntil(() => grapple.state == AxeState.Returning, 40);
			Input.SetKeyHeld(KeyCode.Mouse1, false);
			RunUntil(() => grapple.state == AxeState.Idle, 60);
		}
		Assert.True(trap == null);
		Assert.True(drop.active);
		Assert.InRange(drop.transform.position.y, 0f, 2.4f);
		int sey = SceneInfo.GetInstance().seyCount;
		KeyCode toward = drop.transform.position.x > player.controller.transform.position.x ? KeyCode.D : KeyCode.A;
		Input.SetKeyHeld(toward, true);
		Assert.True(RunUntil(() => SceneInfo.GetInstance().seyCount > sey, 300));
		Input.SetKeyHeld(toward, false);
	}

	// A trap set to go to a place first (a copy of the level's, given one) flies there.
	[Fact]
	public void TrapGivenAPlaceFliesThereFirst()
	{
		PicAttrap first = PlayBeside<PicAttrap>(LevelNames.WLD1_LVL7, -12f);
		first.targetPosition = new GameObject("TrapPlace").transform;
		first.targetPosition.position = first.transform.position + new Vector3(-4f, -2f, 0f);
		GameObject trap = (GameObject)Object.Instantiate(first.gameObject, first.transform.position + Vector3.left * 4f, Quaternion.identity);
		Seconds(2f);
		Assert.True(Vector3.Distance(first.targetPosition.position, trap.transform.position) < 1f);
	}
}
