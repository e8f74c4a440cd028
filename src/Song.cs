using UnityEngine;

public class Song : MonoBehaviour {

	public AudioClip music;
	/// <summary>
	/// The loop points are kept both in seconds and in samples; the defaults are set separately and
	/// must be kept in step by hand.
	/// </summary>
	public float loopBegin = 3.789f;
	public int loopBeginSamples = 167132;//Where you want your loop to start 
	public float loopTrigger = 92.388f;
	public int loopTriggerSamples = 4074320;//When you want to trigger your loop. 
}
