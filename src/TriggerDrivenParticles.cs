/*
 * Turns all listed particle emitters off while a collider tagged Player is inside this trigger and
 * back on when it leaves; Start applies the initial on state.
 */
using UnityEngine;

public class TriggerDrivenParticles : MonoBehaviour {
	public ParticleEmitter[] emitters;

	private int enterCount = 0;

	private void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			// Set rather than counted, so any Player exit turns emission back on.
			enterCount = 1;
			UpdateFX();
		}
	}

	private void OnTriggerExit(Collider other) {
		if (other.tag == "Player") {
			enterCount = 0;
			UpdateFX();
		}
	}

	private void UpdateFX() {
		bool emit = true;
		if (enterCount > 0) {
			emit = false;
		}

		foreach(ParticleEmitter pe in emitters) {
			if (pe != null) {
				pe.emit = emit;
			}
		}
	}

	private void Start() {
		UpdateFX ();
	}
}
