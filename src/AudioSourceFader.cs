/*
 * Drives the AudioSource volume as a Fader target: the value Fader passes to SetProgress becomes
 * the volume directly, and the faded checks compare it with range.y and range.x.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceFader : Fader
{
	private AudioSource _audioSource;
	
	private void Awake()
	{
		_audioSource = audio;
	}

	public AudioSource GetAudioSource()
	{
		return _audioSource;
	}
	
	public override void SetProgress( float progress )
	{
		_audioSource.volume = progress;
		// Exactly zero stops playback, and a later nonzero volume does not restart it here.
		if( progress == 0 )
			_audioSource.Stop();
	}
	
	public override bool IsFadedIn()
	{
		if( _audioSource.volume >= this.range.y )
			return true;
		return false;
	}
	
	public override bool IsFadedOut()
	{
		if( _audioSource.volume <= this.range.x )
			return true;
		return false;
	}
}
