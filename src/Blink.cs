/*
 * Makes the required Fader pulse: Go snaps fully in, then fades out and in (in and out when revert
 * is set), waiting for each fade to finish. Hop clears forever, so both any running loop and the
 * new one it starts stop after their current cycle.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Fader))]
public class Blink :  MonoBehaviour {

	public bool autoStart = true;
	public bool revert;
	
	private bool forever = true;
	
	private Fader fader;
	
	// Use this for initialization
	void Awake () {
		fader = (Fader)GetComponent(typeof(Fader));
	}
	
	void Start() {
		if(autoStart)
			StartCoroutine("Go");
	}
	
	private IEnumerator Go() {
		fader.FadeInImmediate();
		while(true) {
			if(revert) {
				yield return StartCoroutine(fader.FadeIn());
				yield return StartCoroutine(fader.FadeOut());
			} else {
				yield return StartCoroutine(fader.FadeOut());
				yield return StartCoroutine(fader.FadeIn());
			}
			if(!forever)
				break;
		}
	}
	
	public void Hop() {
		forever = false;
		StartCoroutine("Go");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
