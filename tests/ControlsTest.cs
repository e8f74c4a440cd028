/*
 * Drives the controls screen, reached from Options, to check remapping of keys and pad axes. The
 * checks cover the wait prompt, the row's label, the key texture, the stored configuration, taking
 * a key from another action, restoring the defaults and switching between keyboard and pad. It
 * also checks that a stored pad configuration shorter than the current action list still loads.
 */
using UnityEngine;
using Xunit;

public class ControlsTest : GameTest
{
	void StartToControls()
	{
		StartToSlotSelect();
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
	}

	// The binding shown on the focused row's right.
	static string Binding()
	{
		// Searches key rows first, then axis rows, for the object whose name equals the focused
		// element's name and returns its label. Returns null if neither matches.
		foreach (MenuElementInputKey key in Object.FindObjectsOfType(typeof(MenuElementInputKey)))
		{
			if (key.name == Focused())
			{
				return key.text.text;
			}
		}
		foreach (MenuElementInputAxis axis in Object.FindObjectsOfType(typeof(MenuElementInputAxis)))
		{
			if (axis.name == Focused())
			{
				return axis.text.text;
			}
		}
		return null;
	}

	static CustomInputManager Inputs()
	{
		return CustomInputManager.GetInstance();
	}

	// A pad configuration kept from a version with fewer actions: those it lacks are unbound, so a
	// key still skips the intro.
	[Fact]
	public void APadConfigurationWithFewerActionsStillLetsAKeySkipTheIntro()
	{
		Load("Game");
		Frames(1);
		// Resize keeps the first three bindings and drops the rest. Serializing that and
		// rebuilding the scenes makes the next start read the shortened pad setting.
		CustomInputManager.InputConfiguration pad = Inputs().secondaryConfiguration;
		System.Array.Resize(ref pad.keys, 3);
		PlayerPrefs.SetString("secondaryInputConfiguration", pad.Serialize());
		Scenes.Setup();
		StartToSlotSelect();
		Assert.Contains("OPTIONS", ScreenText());
	}

	[Fact]
	public void AKeyIsRemappedShownAndKept()
	{
		StartToControls();
		Assert.Contains("Keyboard", ScreenText());
		MenuPress(KeyCode.DownArrow);
		Assert.Equal("JUMP", Focused());
		Assert.Equal("Space", Binding());
		// Enter on a row opens the wait for input; the next key pressed becomes the binding and
		// closes the prompt.
		MenuPress(KeyCode.Return);
		Assert.Contains("PRESS A KEY OR A BUTTON...", ScreenText());
		MenuPress(KeyCode.K);
		Assert.DoesNotContain("PRESS A KEY OR A BUTTON...", ScreenText());
		Assert.Equal("K", Binding());
		Assert.Equal("K", Find<CustomInputKeyDisplayPlane>().renderer.materials[0].mainTexture.name);
		Assert.Equal(KeyCode.K, Inputs().GetKeyForInput(true, CustomInputManager.InputNames.JUMP).keyCode);
		Assert.Contains("<keyCode>K</keyCode>", PlayerPrefs.GetString("inputConfiguration"));

		// With jump now on K, K also confirms in the menu and opens the prompt on the row below.
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.K);
		Assert.Contains("PRESS A KEY OR A BUTTON...", ScreenText());
	}

	[Fact]
	public void AKeyAlreadyBoundToAnotherActionIsTakenFromIt()
	{
		StartToControls();
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		// Escape was pause's key. Binding it to jump leaves pause on KeyCode.None, so no two
		// actions share a key.
		MenuPress(KeyCode.Escape);
		Assert.Equal("JUMP", Focused());
		Assert.Equal("Escape", Binding());
		Assert.Equal(KeyCode.None, Inputs().GetKeyForInput(true, CustomInputManager.InputNames.PAUSE).keyCode);
		for (int i = 0; i < 4; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		Assert.Equal("PAUSE", Focused());
		Assert.Equal("None", Binding());
	}

	[Fact]
	public void DefaultsUndoTheRemappingAtOnce()
	{
		StartToControls();
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.K);
		// Nine presses down from JUMP reach the last row, and right moves across to the Defaults
		// button.
		for (int i = 0; i < 9; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.RightArrow);
		Assert.Equal("Defaults", Focused());
		MenuPress(KeyCode.Return);
		Assert.Equal(KeyCode.Space, Inputs().GetKeyForInput(true, CustomInputManager.InputNames.JUMP).keyCode);
		Assert.Contains("<keyCode>Space</keyCode>", PlayerPrefs.GetString("inputConfiguration"));
		Assert.Contains("Space", ScreenText());
		// No K remains on screen, so the reset shows at once without leaving the screen.
		Assert.DoesNotContain("K", ScreenText());
	}

	[Fact]
	public void WithAPadItsBindingsShowAndTheKeyboardCanBeChosen()
	{
		// With a pad connected, the screen opens on the pad's bindings. Left on the device row
		// switches to the keyboard and stores controllerId 0.
		Input.SetJoystickNames(new string[] { "Xbox 360 Controller" });
		StartToControls();
		Assert.Contains("Xbox 360 Controller", ScreenText());
		MenuPress(KeyCode.DownArrow);
		Assert.Equal("Joystick 1 Button 0", Binding());

		MenuPress(KeyCode.UpArrow);
		MenuPress(KeyCode.LeftArrow);
		Assert.Contains("Keyboard", ScreenText());
		Assert.Equal(0, PlayerPrefs.GetInt("controllerId"));
		MenuPress(KeyCode.DownArrow);
		Assert.Equal("Space", Binding());
	}

	[Fact]
	public void MovingAStickBindsThePadAxis()
	{
		// Each text command is expected to return null. This one connects a pad; further down,
		// stick axis 3 is held at -1 for 0.4 seconds and then released.
		Assert.Null(Program.Run("pad Pad"));
		StartToControls();
		for (int i = 0; i < 6; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		Assert.Equal("Left", Focused());
		MenuPress(KeyCode.Return);
		Assert.Null(Program.Run("stick 1 3 -1"));
		Seconds(0.4f);
		Assert.Null(Program.Run("stick 1 3 0"));
		// Holding the stick negative binds the Left row to the minus side of axis 3, and the row
		// below gets the plus side of the same axis.
		Assert.Equal("Joystick 1 Axis 3 -", Binding());
		Assert.Equal("Joy1Axis3", Inputs().GetAxis(false, true).axisName);
		MenuPress(KeyCode.DownArrow);
		Assert.Equal("Joystick 1 Axis 3 +", Binding());
	}
}
