using UnityEngine;
using Xunit;

public class MusicTest : GameTest
{
	[Fact]
	public void TheMenuSongLoopsAtItsLoopPointsAndANewSongWaitsForTheFadeOut()
	{
		StartToSlotSelect();
		SoundManager sound = SoundManager.GetInstance();
		GaplessMusicPlayer player = sound.musicPlayer;
		Song menuSong = Find<MainMenu>().menuMusic;
		Assert.True(player.musicSource.isPlaying);
		Assert.Same(menuSong.music, player.musicSource.clip);

		// Past the trigger, playback jumps back to the loop start by the same overshoot.
		player.musicSource.timeSamples = menuSong.loopTriggerSamples + 1000;
		Frames(1);
		int overshoot = player.musicSource.timeSamples - menuSong.loopBeginSamples;
		Assert.InRange(overshoot, 1000, 1000 + 44100 / 10);

		// Another song fades the current one out first, then starts.
		Song next = new GameObject("Next").AddComponent<Song>();
		next.music = AudioClip.CreatePlaceholder("NextMusic", 60f);
		sound.PlayMusic(next);
		Frames(2);
		Assert.Same(menuSong.music, player.musicSource.clip);
		Seconds(player.musicFader.fadeTime + 0.2f);
		Assert.Same(next.music, player.musicSource.clip);
		Assert.True(player.musicSource.isPlaying);
	}

	[Fact]
	public void ThePlayersJumpSoundsWhereHeIs()
	{
		PlayerManager player = PlayAt(-5f);
		Press(KeyCode.Space);
		AudioSource jump = null;
		foreach (AudioSource s in Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (s.clip != null && s.clip.name == "PlayerJump")
			{
				jump = s;
			}
		}
		Assert.Equal(-5f, jump.transform.position.x, 1);
	}

	// A song asked for while the music stops waits for the end of the stop, then plays.
	[Fact]
	public void ASongAskedForWhileTheMusicStopsWaitsForTheStop()
	{
		StartToSlotSelect();
		GaplessMusicPlayer player = SoundManager.GetInstance().musicPlayer;
		AudioClip menuMusic = player.musicSource.clip;
		player.StopMusic();
		Frames(2);
		Song next = new GameObject("Next").AddComponent<Song>();
		next.music = AudioClip.CreatePlaceholder("NextMusic", 60f);
		player.PlayMusic(next);
		Frames(2);
		Assert.Same(menuMusic, player.musicSource.clip);
		Seconds(player.musicFader.fadeTime + 0.2f);
		Assert.Same(next.music, player.musicSource.clip);
		Assert.True(player.musicSource.isPlaying);
	}

	// A sound bank's random pile asked for a shorter list gives indexes of that list only.
	[Fact]
	public void ARandomPileKeepsToTheLengthAskedFor()
	{
		for (int i = 0; i < 10; i++)
		{
			RandomPile pile = new RandomPile();
			pile.GetNextIndex(3);
			pile.GetNextIndex(3);
			Assert.Equal(0, pile.GetNextIndex(1));
			pile.GetNextIndex(5);
			Assert.InRange(pile.GetNextIndex(2), 0, 1);
		}
	}

	// A sound player that plays as its object loads plays its sound then.
	[Fact]
	public void ASoundPlayerOnTriggerPlaysAsItLoads()
	{
		PlayAt(0f);
		GameObject go = new GameObject("Chimes");
		go.active = false;
		SoundBankPlayerOnTrigger chimes = go.AddComponent<SoundBankPlayerOnTrigger>();
		chimes.bankName = "Enemy";
		chimes.randomName = "laugh";
		go.active = true;
		Frames(2);
		bool playing = false;
		foreach (AudioSource s in Object.FindObjectsOfType(typeof(AudioSource)))
		{
			playing |= s.isPlaying && s.clip != null && s.clip.name == "Enemylaugh";
		}
		Assert.True(playing);
	}
}
