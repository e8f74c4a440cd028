using UnityEngine;
using Xunit;

public class ReactorTest : GameTest
{
	// A reactor idles a while, then patrols with its flames, and their danger zone, burning behind
	// it: on the left while it goes right, on the right while it comes back; none while it turns.
	[Fact]
	public void FlamesBurnBehindTheReactor()
	{
		Reactor reactor = PlayBeside<Reactor>(LevelNames.WLD1_LVL5, -12f);
		Seconds(reactor.idleTime + 0.5f);
		Assert.True(reactor.leftDZ.active);
		Assert.True(reactor.leftParticles[0].emit);
		Assert.False(reactor.rightDZ.active);

		bool bothOut = false;
		for (int i = 0; i < 400 && !(bothOut && reactor.rightDZ.active); i++)
		{
			Frames(1);
			bothOut |= !reactor.leftDZ.active && !reactor.rightDZ.active;
		}
		Assert.True(bothOut);
		Assert.True(reactor.rightDZ.active);
		Assert.True(reactor.rightParticles[0].emit);
		Assert.False(reactor.leftDZ.active);
		Assert.False(reactor.leftParticles[0].emit);
	}
}
