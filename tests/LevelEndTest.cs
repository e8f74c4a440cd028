using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelEndTest : GameTest
{
	readonly ITestOutputHelper output;
	public LevelEndTest(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Explore()
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		output.WriteLine("start " + sw.ElapsedMilliseconds);
		player.controller.transform.position = new Vector3(47f, 0.1f, 0f);
		Input.SetKeyHeld(KeyCode.D, true);
		for (int i = 0; i < 30; i++)
		{
			Seconds(0.5f);
			output.WriteLine(i + " " + Application.loadedLevelName + " x=" + player.controller.transform.position.x + " | " + string.Join(" | ", ScreenText()));
			if (i == 2) Input.SetKeyHeld(KeyCode.D, false);
			if (i == 20) Press(KeyCode.Space);
		}
		output.WriteLine("end " + sw.ElapsedMilliseconds);
		foreach (string l in log) output.WriteLine(l);
	}
}
