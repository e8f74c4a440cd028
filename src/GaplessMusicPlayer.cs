/*
 * Plays Song assets on one AudioSource and loops each song seamlessly by jumping back from a loop
 * trigger sample to a loop begin sample in Update. Switching songs fades the music out through
 * SoundManager, waits the fader's fade time, stops the source, restores the level, and then starts
 * the queued song. DoDebug draws an IMGUI panel for trying out the test songs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaplessMusicPlayer : MonoBehaviour
{
    public AudioSource musicSource;
	public AudioSourceFader musicFader;
	
	public Song[] testSongs;

    private Song currentSong;
	private bool stoppingMusic;
	private Song nextSong;

	public void DoDebug()
	{
        float labelWidth = 300;
        if (currentSong != null)
        {
            GUILayout.BeginVertical("box");
            GUILayout.BeginHorizontal();
            GUILayout.Label("Current song : " + currentSong.name + " (" + musicSource.time + ")", GUILayout.MaxWidth(labelWidth), GUILayout.MinWidth(labelWidth));

            if (GUILayout.Button("Skip to loop point"))
            {
                // Jumps to 8 seconds before loopTrigger so the loop point can be heard quickly.
                musicSource.time = currentSong.loopTrigger - 8;
            }

            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        GUILayout.Space(20);
        labelWidth = 150;

		if (GUILayout.Button("Stop"))
		{
			StopMusic();
		}
		
		foreach (Song song in testSongs)
		{
			GUILayout.BeginHorizontal("box");
			GUILayout.Label(song.name, GUILayout.MaxWidth(labelWidth), GUILayout.MinWidth(labelWidth));
            
            if (GUILayout.Button("Play"))
			{
				PlayMusic(song);
			}
			
			GUILayout.EndHorizontal();
		}
	}

    #region Play / Stop / Restart Music

    public void PlayMusic(Song song)
    {
        if (currentSong == song)
            return;
		
		// While a fade-out is running, a new request just replaces nextSong; while a song is
		// playing, a fade-out starts and the new song waits for it to finish.
		if (stoppingMusic)
		{
			nextSong = song;
			return;
		}
		else if(currentSong != null)
		{
			nextSong = song;
			StartCoroutine("_StopMusic");
			return;
		}

        currentSong = song;

        if (song == null || song.music == null)
        {
            musicSource.Stop();
            return;
        }

        musicSource.clip = song.music;
        musicSource.Play();
    }
	
	private IEnumerator _StopMusic()
	{
		stoppingMusic = true;

		SoundManager.GetInstance().SetMusicPercent(0, false);
		yield return new WaitForSeconds(musicFader.fadeTime);
		
		musicSource.Stop();

		SoundManager.GetInstance().SetMusicPercent(1, false);
        currentSong = null;
		stoppingMusic = false;
		
		// The queued song plays after stoppingMusic and currentSong are cleared, so PlayMusic
		// takes its direct path.
		if (nextSong != null)
		{
			PlayMusic(nextSong);
			nextSong = null;
		}
	}
	
	public void StopMusic()
	{
		StartCoroutine("_StopMusic");
	}

    #endregion

    #region Unity

    void Update()
    {
        if (currentSong != null)
        {
            // Any overshoot past the trigger is carried over: with the trigger at 1,000,000 and
            // the loop begin at 200,000, a position of 1,000,300 becomes 200,300.
            if (musicSource.timeSamples > currentSong.loopTriggerSamples)
            {
                musicSource.timeSamples = currentSong.loopBeginSamples + (musicSource.timeSamples - currentSong.loopTriggerSamples);
            }
        }
    }

    void Start()
    {
        // The level is then set by the source's own volume rather than by the global listener
        // volume.
        musicSource.ignoreListenerVolume = true;
    }

    #endregion
}
