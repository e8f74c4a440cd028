/*
 * Changes the resolution at run time and checks the result through screen-space projections. The
 * menu's full-screen fader quad must cover the whole new screen, including when a main camera
 * appears only later, and the HUD targets must stay in the corners of a 4:3 screen.
 */
using UnityEngine;
using Xunit;

public class ScreenLayoutTest : GameTest
{
	[Fact]
	public void TheFullScreenQuadCoversTheNewScreenAfterAResolutionChange()
	{
		StartToSlotSelect();
		FullScreenFader fader = Find<MainMenu>().fsFader;
		// The first entry of Screen.resolutions is taken as the smaller mode, and three frames
		// give the change time to reach the quad.
		Resolution small = Screen.resolutions[0];
		SettingsManager.GetInstance().SetResolution(small.width, small.height, false);
		Frames(3);

		Assert.Equal(small.width, Screen.width);
		AssertCovers(fader, small);
	}

	static void AssertCovers(FullScreenFader fader, Resolution small)
	{
		Vector3[] corners = fader.GetComponent<MeshFilter>().mesh.vertices;
		// Vertices 0 and 2 are the quad's opposite corners. Both must project about a pixel beyond
		// the screen: x between -1.5 and -0.5 on the low side, and between width+0.5 and width+1.5
		// on the high side.
		Vector3 low = Camera.main.WorldToScreenPoint(fader.transform.TransformPoint(corners[0]));
		Vector3 high = Camera.main.WorldToScreenPoint(fader.transform.TransformPoint(corners[2]));
		Assert.InRange(low.x, -1.5f, -0.5f);
		Assert.InRange(low.y, -1.5f, -0.5f);
		Assert.InRange(high.x, small.width + 0.5f, small.width + 1.5f);
		Assert.InRange(high.y, small.height + 0.5f, small.height + 1.5f);
	}

	// A change while no camera is the main one: the quad waits for one, then covers the new screen.
	[Fact]
	public void TheFullScreenQuadWaitsForAMainCamera()
	{
		StartToSlotSelect();
		FullScreenFader fader = Find<MainMenu>().fsFader;
		GameObject view = Camera.main.gameObject;
		// Untagging the camera leaves no main camera while the resolution changes; retagging it
		// lets the quad adjust over the following frames.
		view.tag = "Untagged";
		Resolution small = Screen.resolutions[0];
		SettingsManager.GetInstance().SetResolution(small.width, small.height, false);
		Frames(3);
		view.tag = "MainCamera";
		Frames(3);
		AssertCovers(fader, small);
	}

	[Fact]
	public void TheHudKeepsToTheScreenCornersOnA4By3Screen()
	{
		PlayTestLevel();
		HUDShowCollectibleCount hud = HUDShowCollectibleCount.GetInstance();
		SettingsManager.GetInstance().SetResolution(640, 480, false);
		Frames(3);
		Vector3 sey = Camera.main.WorldToScreenPoint(hud.riceTarget.position);
		Vector3 ammo = Camera.main.WorldToScreenPoint(hud.ammoTarget.position);
		// On 640x480, each target must lie within 100 pixels of its top corner: the rice target on
		// the left and the ammo target on the right.
		Assert.InRange(sey.x, 0f, 100f);
		Assert.InRange(sey.y, 380f, 480f);
		Assert.InRange(ammo.x, 540f, 640f);
		Assert.InRange(ammo.y, 380f, 480f);
	}
}
