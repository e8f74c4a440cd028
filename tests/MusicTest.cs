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
		Song menuSong = ((MainMenu)Find<MainMenu>()).menuMusic;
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
}
