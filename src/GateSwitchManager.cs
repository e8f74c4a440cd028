/*
 * Runs a stealth puzzle in which each switch activation opens the next door in order. The light
 * beams start sweeping after the first door opens, and a beam that sees the player closes every
 * opened door in reverse order and resets the switches. Both sequences pause the beams, hold
 * player controls and point the camera at the doors. doorCount records how many doors are open.
 */
using UnityEngine;
using System.Collections;

public class GateSwitchManager : Element {
	public AudioClip alarmSound;
	public Switch[] switches;
	public Door[] doors;
	public LightBeam[] lightBeams;
	public Transform doorCameraTarget;
	private int doorCount;
	
	private void Start(){
		ResetSwitchesAndDoors();
	}
	
	/// <summary>
	/// OnSeen is called every frame the player stays in a beam's window. The coroutine sets
	/// doorCount to 0 before its first yield, so later calls return at the guard.
	/// </summary>
	public void OnSeen(LightBeam sender){
		if(doorCount <= 0){
			return;
		}
		
		PlayerManager.GetInstance().DisableControls();
		StartCoroutine("_CloseAllDoors");
		if(alarmSound != null){
			OneShotAudioSource.PlayOneShotAudio(alarmSound, sender.transform.position);
		}
	}

	private void ResetSwitchesAndDoors(){
		doorCount = 0;
		foreach(LightBeam lb in lightBeams){
			lb.SetActive(false);
			lb.listener = this;
		}
	}
	
	public override void OnSwitchActivated(Switch s){
		if(doorCount >= doors.Length){
			return;
		}
		
		PlayerManager.GetInstance().DisableControls();
		StartCoroutine("_OpenDoor");
	}
	
	private IEnumerator _OpenDoor(){
		Timer timer = new Timer();
		Door door = doors[doorCount];
		
		foreach(LightBeam lb in lightBeams){
			lb.Pause(true);
		}
		
		yield return StartCoroutine(timer.WaitForEnd(0.6f));
		
		CameraTraveling.GetInstance().targetTransform = doorCameraTarget;
		yield return StartCoroutine(timer.WaitForEnd(0.3f));
		yield return StartCoroutine(door.Open());
				
		
		foreach(LightBeam lb in lightBeams){
			lb.Pause(false);
			// Beams are switched on only after the first door opens, because doorCount is still 0
			// at this point.
			if(doorCount == 0){
				lb.SetActive(true);
			}
		}
		
		PlayerManager.GetInstance().EnableControls();
		CameraTraveling.GetInstance().targetTransform = null;
		
		++doorCount;
		
		// Opening the last door marks the manager as used and plays the scene's success sound.
		if(doorCount >= doors.Length){
			OnUsed();
			OneShotAudioSource.PlayOneShotAudio(SceneInfo.GetInstance().youDidItSound, transform.position);
		}
	}
	
	private IEnumerator _CloseAllDoors(){
		// currentDoor is the last door opened, and closing goes back down to door 0.
		int currentDoor = doorCount - 1;
		doorCount = 0;
		
		Timer timer = new Timer();
		foreach(LightBeam lb in lightBeams){
			lb.Pause(true);
		}
		
		yield return StartCoroutine(timer.WaitForEnd(0.6f));
		
		CameraTraveling.GetInstance().targetTransform = doorCameraTarget;
		yield return StartCoroutine(timer.WaitForEnd(0.3f));
		
		for(int i = currentDoor; i >= 0; --i){
			yield return StartCoroutine(doors[i].Close());
		}
		yield return StartCoroutine(timer.WaitForEnd(0.3f));
		foreach(LightBeam lb in lightBeams){
			lb.SetActive(false);
		}
		foreach(Switch sw in switches){
			sw.ResetSwitch();
		}
		PlayerManager.GetInstance().EnableControls();
		CameraTraveling.GetInstance().targetTransform = null;
	}
	
	private void Update(){
	}
}
