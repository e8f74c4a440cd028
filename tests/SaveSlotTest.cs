using System.IO;
using UnityEngine;
using Xunit;

public class SaveSlotTest : GameTest
{
	string SavePath(int slot)
	{
		return Path.Combine(appData, "SyleLix", "Wooden Sen'Sey", "save" + slot + ".sav");
	}

	// A used slot, written before the game starts.
	static void Saved(int slot)
	{
		SaveData data = SaveData.Load(slot);
		while (data.IsBusy())
		{
			System.Threading.Thread.Sleep(5);
		}
	}

	// Picks the second slot: new, so the wait popup shows until the save is written, then the
	// story starts; on a new start the slot reads as a used one and opens the game menu.
	[Fact]
	public void ANewSlotIsSavedThenPickedAgainOnTheNextStart()
	{
		StartToSlotSelect();
		MenuPress(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Contains("CREATING A NEW GAME...", ScreenText());
		Assert.True(WaitUntil(() => Application.loadedLevelName == "Game", 10f));
		Assert.Equal(LevelNames.WLD0_STY1, StaticLoader.GetInstance().currentLevel);
		string saved = File.ReadAllText(SavePath(1));
		Assert.DoesNotContain("SaveData", saved);
		Assert.Contains("<slot>1</slot>", new SimpleAES().DecryptString(saved));

		Scenes.Setup();
		StartToSlotSelect();
		Assert.Equal(new string[] { "NEW GAME", "GAME 2", "NEW GAME", "OPTIONS", "QUIT" }, ScreenText().ToArray());
		MenuPress(KeyCode.DownArrow);
		MenuPress(KeyCode.Return);
		Assert.DoesNotContain("CREATING A NEW GAME...", ScreenText());
		Assert.Contains("CONTINUE", ScreenText());
		Assert.Equal(1, StaticLoader.GetInstance().GetSaveData().slot);
	}

	[Fact]
	public void DeletingASlotNeedsTheYesOfThePopup()
	{
		Saved(0);
		StartToSlotSelect();
		MenuPress(KeyCode.Return);
		for (int i = 0; i < 3; i++)
		{
			MenuPress(KeyCode.DownArrow);
		}
		MenuPress(KeyCode.Return);
		Assert.Contains("DELETE THIS GAME? THIS CANNOT BE UNDONE.", ScreenText());
		MenuPress(KeyCode.Return);
		Assert.True(File.Exists(SavePath(0)));
		Assert.Equal("Delete", Focused());

		MenuPress(KeyCode.Return);
		MenuPress(KeyCode.RightArrow);
		MenuPress(KeyCode.Return);
		Seconds(0.2f);
		Assert.False(File.Exists(SavePath(0)));
		Assert.Equal(new string[] { "NEW GAME", "NEW GAME", "NEW GAME", "OPTIONS", "QUIT" }, ScreenText().ToArray());
	}

	[Fact]
	public void AnEmptyOrDamagedSaveFileIsNotTakenForASave()
	{
		Saved(0);
		string good = File.ReadAllText(SavePath(0));
		File.WriteAllText(SavePath(0), "");
		File.WriteAllText(SavePath(1), good.Substring(0, good.Length / 2));
		StartToSlotSelect();
		Assert.Equal(new string[] { "NEW GAME", "NEW GAME", "NEW GAME", "OPTIONS", "QUIT" }, ScreenText().ToArray());
	}

	// A write that fails (the disk full: its new file is /dev/full) keeps the save it was to replace.
	[Fact]
	public void AFailedWriteKeepsTheSaveItWasToReplace()
	{
		Saved(0);
		string good = File.ReadAllText(SavePath(0));
		File.CreateSymbolicLink(SavePath(0) + ".tmp", "/dev/full");
		SaveData data = SaveData.Load(0);
		data.seyCount = 5;
		data.Save();
		Assert.True(WaitUntil(() => !data.IsBusy(), 10f));
		Frames(1);
		Assert.Null(new FileInfo(SavePath(0)).LinkTarget);
		Assert.Equal(good, File.ReadAllText(SavePath(0)));
		Assert.Contains(log, l => l.StartsWith("Error: Error saving : "));
	}

	[Fact]
	public void ASaveCaughtBetweenItsOldAndNewFileIsTakenFromTheOldOne()
	{
		Saved(2);
		File.Move(SavePath(2), SavePath(2) + ".old");
		StartToSlotSelect();
		Assert.Contains("GAME 3", ScreenText());
		Assert.True(File.Exists(SavePath(2)));
	}
}
