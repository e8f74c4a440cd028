using UnityEngine;
using Xunit;

public class ScreenLayoutTest : GameTest
{
	[Fact]
	public void TheFullScreenQuadCoversTheNewScreenAfterAResolutionChange()
	{
		StartToSlotSelect();
		FullScreenFader fader = ((MainMenu)Find<MainMenu>()).fsFader;
		Resolution small = Screen.resolutions[0];
		SettingsManager.GetInstance().SetResolution(small.width, small.height, false);
		Frames(3);

		Assert.Equal(small.width, Screen.width);
		Vector3[] corners = fader.GetComponent<MeshFilter>().mesh.vertices;
		Vector3 low = Camera.main.WorldToScreenPoint(fader.transform.TransformPoint(corners[0]));
		Vector3 high = Camera.main.WorldToScreenPoint(fader.transform.TransformPoint(corners[2]));
		Assert.InRange(low.x, -1.5f, -0.5f);
		Assert.InRange(low.y, -1.5f, -0.5f);
		Assert.InRange(high.x, small.width + 0.5f, small.width + 1.5f);
		Assert.InRange(high.y, small.height + 0.5f, small.height + 1.5f);
	}
}
