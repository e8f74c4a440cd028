using UnityEngine;
using Xunit;

public class CollectibleTest : GameTest
{
	static bool TrailRunning()
	{
		foreach (GUITrail t in Object.FindObjectsOfType(typeof(GUITrail)))
		{
			if (t.IsRunning())
			{
				return true;
			}
		}
		return false;
	}

	// Walking right over the two SeY: each counts, flies to the camera and is gone,
	// a trail runs to the HUD's SeY counter, which shows 2 and pulses when the trail gets there.
	[Fact]
	public void SeyWalkedOverCountsAndTrailsToTheCounter()
	{
		PlayAt(1f);
		HUDShowCollectibleCount hud = HUDShowCollectibleCount.GetInstance();
		GameObject sey = GameObject.Find("SeY1");
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => SceneInfo.GetInstance().seyCount == 2, 120));
		Input.SetKeyHeld(KeyCode.D, false);
		Frames(1);
		Assert.Equal("2", hud.riceCountText.text);
		Assert.True(TrailRunning());
		Assert.True(RunUntil(() => hud.ricePulse.isPulsing(), 60));
		Assert.True(RunUntil(() => !TrailRunning(), 60));
		Assert.True(sey == null);
	}

	// The coin, the 1-up and the shurikens: each changes its own count, and the HUD shows the lives
	// and the ammunition.
	[Fact]
	public void EachPickupChangesItsOwnCount()
	{
		PlayerManager player = PlayAt(13f);
		HUDShowCollectibleCount hud = HUDShowCollectibleCount.GetInstance();
		Transform body = player.controller.transform;
		body.position = new Vector3(14f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(1, SceneInfo.GetInstance().coinCount);

		body.position = new Vector3(18f, 2.5f, 0f);
		Frames(2);
		Assert.Equal(5, SceneInfo.GetInstance().lives);
		Assert.Equal("5", hud.livesCountText.text);
		Assert.True(RunUntil(() => hud.oneupPulse.isPulsing(), 60));

		body.position = new Vector3(29f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(5, player.fightManager.GetCurrentSecondaryAmmunition());
		Assert.True(hud.secondaryAmmoText.gameObject.active);
		Assert.Equal("5", hud.secondaryAmmoText.text);
		Assert.Equal(0, SceneInfo.GetInstance().seyCount);
	}

	// A hit leaves one health icon half full and pulses the icons red; the health pickup fills it
	// back and, when its trail reaches them, pulses them white.
	[Fact]
	public void HealthIconsShowTheHealthLeft()
	{
		PlayerManager player = PlayTestLevel();
		HUDShowCollectibleCount hud = HUDShowCollectibleCount.GetInstance();
		Seconds(0.5f);
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => player.health == 3, 120));
		Input.SetKeyHeld(KeyCode.A, false);
		Frames(1);
		Pulse[] icons = HealthIcons(hud);
		Assert.Same(hud.fullLifeTexture, icons[0].renderer.material.mainTexture);
		Assert.Same(hud.semiLifeTexture, icons[1].renderer.material.mainTexture);
		Assert.True(icons[1].isPulsing());
		Assert.Equal(Color.red, icons[1].activeColor);

		Seconds(1.5f);
		player.controller.transform.position = new Vector3(-5f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(4, player.health);
		Assert.Same(hud.fullLifeTexture, icons[1].renderer.material.mainTexture);
		Assert.True(RunUntil(() => icons[1].isPulsing(), 60));
		Assert.Equal(Color.white, icons[1].activeColor);
	}

	// Taken at full health, a health pickup is used up but health stays at its maximum.
	[Fact]
	public void HealthTakenAtFullHealthStaysAtTheMaximum()
	{
		PlayerManager player = PlayAt(26f);
		player.controller.transform.position = new Vector3(27f, 0.1f, 0f);
		Frames(2);
		Assert.Equal(4, player.health);
		Seconds(1f);
		Assert.Null(GameObject.Find("Health"));
	}

	// While a dialog has the HUD faded out, a hit does not flash the hidden health icons.
	[Fact]
	public void HiddenHudStaysHiddenWhenHealthChanges()
	{
		PlayerManager player = PlayTestLevel();
		HUDShowCollectibleCount hud = HUDShowCollectibleCount.GetInstance();
		Seconds(1f);
		Dialog dialog = new Dialog();
		dialog.lines = new Dialog.DialogLine[] { new Dialog.DialogLine() };
		dialog.lines[0].textId = 4001;
		dialog.controlPlayer = false;
		DialogManager.GetInstance().StartDialog(dialog, player.controller.transform);
		Seconds(1f);
		Assert.True(hud.faders[0].IsFadedOut());
		Input.SetKeyHeld(KeyCode.A, true);
		Assert.True(RunUntil(() => player.health == 3, 120));
		Input.SetKeyHeld(KeyCode.A, false);
		Frames(1);
		foreach (Pulse icon in HealthIcons(hud))
		{
			Assert.False(icon.isPulsing());
			Assert.Equal(0f, icon.renderer.material.color.a);
		}
	}

	// The level's own item: counted on screen, and shown above the player a while.
	[Fact]
	public void LevelItemIsCountedAndShownAboveThePlayer()
	{
		PlayerManager player = PlayAt(45f);
		GameObject item = GameObject.Find("LevelItem");
		GUIText count = GameObject.Find("LevelItemCount").guiText;
		Assert.Equal("0", count.text);
		player.controller.transform.position = new Vector3(46f, 1.5f, 0f);
		Frames(2);
		Assert.Equal(1, SceneInfo.GetInstance().customCollectible);
		Assert.Equal("1", count.text);
		Assert.Same(player.importantCollectibleParent, item.transform.parent);
		Seconds(2.1f);
		Assert.True(item == null);
	}

	// A SeY fountain keeps dropping SeY; each one taken counts.
	[Fact]
	public void SeyFountainKeepsDroppingSey()
	{
		PlayerManager player = PlayAt(1f);
		Scenes.SeyFountain(LevelLoader.GetInstance().GetCurrentLevel().transform, new Vector3(3f, 2.6f, 0f), 0.5f);
		Seconds(1.1f);
		Transform copies = SceneInfo.GetInstance().GetTempTransform();
		Assert.Equal(3, copies.GetComponentsInChildren<Collectible>().Length);
		player.controller.transform.position = new Vector3(3f, 1.5f, 0f);
		Frames(2);
		Assert.Equal(3, SceneInfo.GetInstance().seyCount);
		Seconds(0.6f);
		Assert.Equal(1, copies.GetComponentsInChildren<Collectible>().Length);
	}

	static Pulse[] HealthIcons(HUDShowCollectibleCount hud)
	{
		System.Collections.Generic.List<Pulse> icons = new System.Collections.Generic.List<Pulse>();
		foreach (Transform t in hud.lifeIconTemplate.transform.parent)
		{
			if (t.name == hud.lifeIconTemplate.name + "(Clone)")
			{
				icons.Add(t.GetComponent<Pulse>());
			}
		}
		return icons.ToArray();
	}
}
