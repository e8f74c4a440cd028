using System;
using UnityEngine;
using Xunit;

public class DialogTest : GameTest
{
	// The language is the game's own static state: the next tests start in English again.
	public override void Dispose()
	{
		Localization.SetLanguage(Localization.Languages.en);
		base.Dispose();
	}

	// On the ledge beside the elder (his trigger spans x -7 to -4).
	PlayerManager BesideTheElder()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		player.controller.transform.position = new Vector3(-4.6f, Scenes.StoryLedge + 0.1f, 0f);
		Frames(3);
		return player;
	}

	static DialogBubble Bubble()
	{
		return DialogManager.GetInstance().bubble;
	}

	// Waits for the bubble to show a whole line, the "next" mark with it.
	bool LineShown(int frames)
	{
		return RunUntil(() => Bubble().nextIndicator.active, frames);
	}

	// Near the elder the talk prompt shows; the action key opens the bubble and his first line types
	// out letter by letter; each key goes on to the next line; after the last one the bubble closes
	// and the controls and the prompt come back.
	[Fact]
	public void TheElderTalksLineByLineThenGivesControlBack()
	{
		PlayerManager player = BesideTheElder();
		DialogManager dialogs = DialogManager.GetInstance();
		Assert.True(dialogs.canTalk.active);
		Assert.Contains("!", ScreenText());

		Press(KeyCode.Space);
		Assert.False(player.AreControlsEnabled());
		Assert.False(dialogs.canTalk.active);
		Assert.True(RunUntil(() => Bubble().textMesh.text.Length > 2, 40));
		Assert.NotEqual(Localization.GetString(4001), Bubble().textMesh.text);
		Assert.StartsWith(Bubble().textMesh.text, Localization.GetString(4001));
		foreach (int id in new int[] { 4001, 4002, 4003 })
		{
			Assert.True(LineShown(150));
			Assert.Contains(Localization.GetString(id), ScreenText());
			Press(KeyCode.Space);
		}
		Assert.False(dialogs.IsDialogInProgress());
		Assert.True(player.AreControlsEnabled());
		Assert.True(dialogs.canTalk.active);
		Seconds(0.3f);
		Assert.False(Bubble().background.active);
	}

	// While the elder talks: the bubble stands over him, the camera comes closer by the dialog's
	// offset, each line has its colour, a key while a line types shows it whole at once; the camera
	// goes back after.
	[Fact]
	public void WhileTheElderTalks()
	{
		BesideTheElder();
		NPC elder = GameObject.Find("Elder").GetComponent<NPC>();
		DialogManager dialogs = DialogManager.GetInstance();
		Press(KeyCode.Space);
		Assert.Equal(elder.transform.position + elder.dialog.positionOffset, Bubble().transform.position);
		Assert.Equal(elder.dialog.cameraOffset, CameraTraveling.GetInstance().morePositionOffset);
		Assert.True(LineShown(150));
		Assert.Equal(dialogs.availableColors[0], Bubble().textMesh.renderer.material.color);

		Press(KeyCode.Space);
		Frames(3);
		Assert.NotEqual(Localization.GetString(4002), Bubble().textMesh.text);
		Press(KeyCode.Space);
		Assert.Equal(Localization.GetString(4002), Bubble().textMesh.text);
		Assert.True(Bubble().nextIndicator.active);
		Assert.Equal(dialogs.availableColors[1], Bubble().textMesh.renderer.material.color);

		Press(KeyCode.Space);
		Assert.True(LineShown(150));
		Press(KeyCode.Space);
		Assert.Equal(Vector3.zero, CameraTraveling.GetInstance().morePositionOffset);
	}

	// The lines are read in the language chosen when they show.
	[Fact]
	public void TheElderSpeaksTheCurrentLanguage()
	{
		BesideTheElder();
		Localization.SetLanguage(Localization.Languages.fr);
		Press(KeyCode.Space);
		Assert.True(LineShown(150));
		Assert.Equal("Bonjour, voyageur !", Bubble().textMesh.text);
	}

	// A line too wide for the bubble is wrapped at the words; one too long for its height stops at a
	// full page, and a key types the rest on a fresh page.
	[Fact]
	public void ALongLineWrapsAndPages()
	{
		BesideTheElder();
		// A narrow bubble: about twelve letters a row, two rows a page.
		Bubble().bounds = new Rect(-5f, -2f, 5f, 2f);
		Press(KeyCode.Space);
		Assert.True(LineShown(150));
		Assert.Contains("\n", Bubble().textMesh.text);
		Assert.Equal(Localization.GetString(4001), Bubble().textMesh.text.Replace('\n', ' '));

		Press(KeyCode.Space);
		string line = Localization.GetString(4002);
		Assert.True(LineShown(150));
		string page = Bubble().textMesh.text.Trim('\n');
		Assert.Equal(2, page.Split('\n').Length);
		Assert.StartsWith(page.Replace('\n', ' '), line);
		Assert.NotEqual(line, page.Replace('\n', ' '));

		Press(KeyCode.Space);
		Assert.True(LineShown(150));
		Assert.EndsWith(Bubble().textMesh.text, line);
		Assert.DoesNotContain(page, Bubble().textMesh.text);
		Assert.True(DialogManager.GetInstance().IsDialogInProgress());
	}

	// The villager further on speaks by himself as the player comes up to him, only the first time.
	// After the elder's talk (a cutscene's dialog), the villager's end gives the controls back and
	// starts no earlier talk again.
	[Fact]
	public void AnAutoTriggeredNpcSpeaksOnlyOnce()
	{
		PlayerManager player = BesideTheElder();
		Press(KeyCode.Space);
		while (DialogManager.GetInstance().IsDialogInProgress())
		{
			Assert.True(LineShown(150));
			Press(KeyCode.Space);
		}
		Seconds(0.5f);
		NPC villager = GameObject.Find("NPC").GetComponent<NPC>();
		Assert.True(villager.autoTrigger);
		player.controller.transform.position = villager.transform.position + new Vector3(-1.5f, 0.1f, 0f);
		Input.SetKeyHeld(KeyCode.D, true);
		Assert.True(RunUntil(() => DialogManager.GetInstance().IsDialogInProgress(), 30));
		Input.SetKeyHeld(KeyCode.D, false);
		Assert.False(player.AreControlsEnabled());
		Assert.False(villager.autoTrigger);
		while (DialogManager.GetInstance().IsDialogInProgress())
		{
			Assert.True(LineShown(150));
			Press(KeyCode.Space);
		}
		Seconds(0.5f);
		Assert.True(player.AreControlsEnabled());
		Assert.False(DialogManager.GetInstance().IsDialogInProgress());

		player.controller.transform.position = villager.transform.position + new Vector3(-3f, 0.1f, 0f);
		Frames(3);
		player.controller.transform.position = villager.transform.position + new Vector3(0f, 0.1f, 0f);
		Frames(10);
		Assert.False(DialogManager.GetInstance().IsDialogInProgress());
	}

	// After a kill the player says something, a tenth of a second later; kills close together give
	// one quote only.
	[Fact]
	public void ThePlayerQuipsOnceAfterKillsCloseTogether()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		player.gameObject.SendMessage("OnPlayerKilledEnnemy");
		Frames(2);
		player.gameObject.SendMessage("OnPlayerKilledEnnemy");
		Frames(3);
		Assert.Equal(0, Quotes());
		Seconds(0.1f);
		Assert.Equal(1, Quotes());
	}

	// The sources playing one of the player's quotes.
	static int Quotes()
	{
		SoundBank.SoundBankClips quotes = Array.Find(SoundBank._GetBank("Player").clips, c => c.name == "Quotes");
		int playing = 0;
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.isPlaying && Array.IndexOf(quotes.clips, source.clip) >= 0)
			{
				playing++;
			}
		}
		return playing;
	}

	// The action key away from anyone to talk to opens nothing: it is a jump.
	[Fact]
	public void TheActionKeyAwayFromTheElderJustJumps()
	{
		PlayerManager player = BesideTheElder();
		player.controller.transform.position = new Vector3(-1f, 0.1f, 0f);
		Frames(10);
		Assert.False(DialogManager.GetInstance().canTalk.active);
		Assert.False(player.canActivateSomething);
		Press(KeyCode.Space);
		Frames(8);
		Assert.False(DialogManager.GetInstance().IsDialogInProgress());
		Assert.True(player.controller.transform.position.y > 1f);
	}
}
