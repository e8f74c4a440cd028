// The start: what each scene holds for the options and the screen. The MainMenu and Game scenes
// each hold a SettingsManager, which applies the saved options to the scene as it wakes (the
// Game scene's with its directional light). The HUD's corners follow the screen's corners when the
// resolution changes. With debug mode on, the scenes hold the FPS and build displays GUIDebug shows
// and hides, and the Game scene's light gets the presets L steps through.
using UnityEngine;

public static partial class Scenes
{
	static SettingsManager BuildSettings(Transform parent)
	{
		SettingsManager settings = Build.Make<SettingsManager>("SettingsManager", parent);
		if (StaticLoader.debugMode)
		{
			GameObject go = Build.Obj("DisplayDebug", parent);
			DisplayDebug debug = go.AddComponent<DisplayDebug>();
			debug.graphicFPS = DebugText("GraphicFPS", go.transform, TextAnchor.UpperLeft, new Vector2(4f, -4f));
			debug.physicFPS = DebugText("PhysicFPS", go.transform, TextAnchor.UpperLeft, new Vector2(4f, -24f));
			DebugText("BuildInfos", parent, TextAnchor.LowerRight, new Vector2(-4f, 4f)).gameObject.AddComponent<DisplayBuildInfos>();
		}
		return settings;
	}

	// A text in a screen corner (viewport position), placed by its GUITextPlacer.
	static GUIText DebugText(string name, Transform parent, TextAnchor corner, Vector2 margins)
	{
		GUIText text = Build.Make<GUIText>(name, parent);
		text.transform.localPosition = corner == TextAnchor.UpperLeft ? new Vector3(0f, 1f, 0f) : new Vector3(1f, 0f, 0f);
		GUITextPlacer placer = text.gameObject.AddComponent<GUITextPlacer>();
		placer.anchor = corner;
		placer.margins = margins;
		return text;
	}

	// The Game scene's directional light; in debug mode L blends it through three presets.
	static Light BuildSun(Transform root)
	{
		Light sun = Build.Make<Light>("DirectionalLight", root);
		sun.type = LightType.Directional;
		sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
		if (StaticLoader.debugMode)
		{
			LightChanger changer = sun.gameObject.AddComponent<LightChanger>();
			changer.targetLight = sun;
			changer.colors = new Color[] { Color.white, new Color(1f, 0.7f, 0.4f), new Color(0.4f, 0.5f, 1f) };
			changer.intensities = new float[] { 0.5f, 0.4f, 0.2f };
			changer.orientations = new Transform[changer.colors.Length];
			for (int i = 0; i < changer.orientations.Length; i++)
			{
				changer.orientations[i] = Build.Obj("LightPreset" + i, root).transform;
				changer.orientations[i].rotation = Quaternion.Euler(50f - 20f * i, -30f + 40f * i, 0f);
			}
		}
		return sun;
	}

	// The HUD was laid out for a 16:9 screen: its pieces go under anchors that sit at the screen's
	// corners there, and AlignToScreenCorner moves the anchors to the corners of any screen.
	static void AnchorHud(Transform hud, TextAnchor corner, params Transform[] pieces)
	{
		float height = (float)System.Math.Tan(System.Math.PI / 6.0);
		float x = corner == TextAnchor.UpperLeft ? -height * 16f / 9f : corner == TextAnchor.UpperRight ? height * 16f / 9f : 0f;
		GameObject anchor = Build.Obj(corner.ToString(), hud, new Vector3(x, height, 0f));
		anchor.AddComponent<AlignToScreenCorner>().anchor = corner;
		foreach (Transform piece in pieces)
		{
			piece.parent = anchor.transform;
		}
	}

	// The level's title and name, centred on their spots.
	static partial void AddLayout(LevelNames level, EditableLevel root)
	{
		foreach (GUIText text in root.GetComponentsInChildren<GUIText>())
		{
			text.gameObject.AddComponent<GUITextPlacer>().anchor = TextAnchor.MiddleCenter;
		}
	}
}
