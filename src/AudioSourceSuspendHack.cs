/*
 * When the application pauses, this saves each audio source's position, marks the ones to replay,
 * and stops them all. On resume it seeks the marked sources back to their saved time and replays
 * them, then mutes every source for 0.2 seconds. The pause branch fills sourcesToBeResumed and the
 * resume branch reads it, so a resume does nothing unless a pause that found at least one source
 * came before it.
 */
using UnityEngine;
using System.Collections;
 
public class AudioSourceSuspendHack : MonoBehaviour
{
        /// <summary>
        /// Holds the snapshot from the last pause. It is null when that pause found no sources, and
        /// then the next resume skips both replaying and muting.
        /// </summary>
        AudioSourceInfo[] sourcesToBeResumed;
 
        void OnApplicationPause(bool pause)
        {
                if (pause == true)
                {
                        AudioSource[] sources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
                        if (sources != null && sources.Length > 0)
                        {
                                sourcesToBeResumed = new AudioSourceInfo[sources.Length];
                                for (int i = 0; i < sourcesToBeResumed.Length; i++)
                                {
                                        sourcesToBeResumed[i] = new AudioSourceInfo();
                                        sourcesToBeResumed[i].audioSource = sources[i];
                                        sourcesToBeResumed[i].time = sources[i].time;
                                        // A source whose time is above 0 is marked even when it is
                                        // not playing, so it is replayed on resume. Time is read
                                        // before Stop, so the saved position comes from before
                                        // stopping.
                                        if (sources[i].isPlaying || sources[i].time > 0)
                                        {
                                                sourcesToBeResumed[i].wasPlaying = true;
                                        }
                                        sources[i].Stop();
                                }
                        }
                        else
                        {
                                sourcesToBeResumed = null;
                        }
                }
                else
                {
                        if (sourcesToBeResumed != null && sourcesToBeResumed.Length > 0)
                        {
                                foreach(AudioSourceInfo info in sourcesToBeResumed)
                                {
                                        if (info.wasPlaying == true)
                                        {
                                                // The saved position is set before Play, so playback
                                                // restarts from that point.
                                                info.audioSource.time = info.time;
                                                info.audioSource.Play();
                                        }
                                }
                                // This starts after the Play calls, so the replayed sources are
                                // also muted for their first 0.2 seconds.
                                StartCoroutine(MuteAudio());
                        }
                }
        }
 
        /// <summary>
        /// Mutes every source it finds and waits 0.2 seconds of scaled game time. It then unmutes
        /// only the sources that were unmuted before, so sources the game had muted stay muted.
        /// </summary>
        IEnumerator MuteAudio()
        {
                AudioSource[] sources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
                if (sources != null && sources.Length > 0)
                {
                        // Only the sources muted here are unmuted after; those already muted stay so.
                        ArrayList muted = new ArrayList();
                        foreach (AudioSource src in sources)
                        {
                                if (!src.mute)
                                {
                                        muted.Add(src);
                                }
                                src.mute = true;
                        }
                        yield return new WaitForSeconds(0.2f);
                        foreach (AudioSource src in muted)
                        {
                                src.mute = false;
                        }
                }
        }
 
        /// <summary>
        /// Per-source snapshot. wasPlaying defaults to false, so only sources that passed the
        /// pause-time check are replayed.
        /// </summary>
        class AudioSourceInfo
        {
                public AudioSource audioSource;
                public float time;
                public bool wasPlaying;
        }
}
