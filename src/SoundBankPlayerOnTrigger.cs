using UnityEngine;

// this was developped to play a sound when you get close

public class SoundBankPlayerOnTrigger  :  SoundBankPlayer {

	public bool alwaysPlay;
	public Vector2 timeRange = new Vector2(.3f, 1.8f);
	
	public string randomName = "idle";

	// Use this for initialization
	protected override void Start () {
		// The base Start finds the bank first. Plays once on load, then schedules idle repeats
		// after the clip length; alwaysPlay is not read here.
		base.Start();
		PlayRandomSound(randomName, timeRange, PlaySound(randomName));
	}

	void OnTriggerEnter(Collider other) {
		PlayRandomSound(randomName, timeRange, PlaySound(randomName));
	}
	
	void OnTriggerExit(Collider other) {
		// Leaving the trigger only stops scheduling, and a sound already playing finishes.
		StopRandomSound();
	}
}
