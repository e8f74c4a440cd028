/*
 * Plays the clip only when a player exists and is within 10 units of this object.
 */
using UnityEngine;

public class Lvl7Shling : MonoBehaviour {
	public AudioClip shlingSound;
 
	public void Shling(){
		if(shlingSound != null && PlayerManager.GetInstance() != null){
			if(Vector3.Distance(PlayerManager.GetInstance().playerRoot.transform.position, transform.position) < 10f){
				OneShotAudioSource.PlayOneShotAudio(shlingSound, transform.position);
			}
		}
	}
}
