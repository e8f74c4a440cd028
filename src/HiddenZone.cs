/*
 * Hides the listed renderers while colliders stay in its triggers and shows them again once the
 * triggers are empty, with each change waiting on the 0.1 second timer. Each renderer gets a
 * RendererFader with a 0.5 second fade time.
 */
using UnityEngine;

public class HiddenZone : Element {
	public Collider[] triggers;
	public Renderer[] renderers;

	private int triggeredCount;
	private bool fadedIn = true;
	private Timer timer = new Timer();
	
	// Use this for initialization
	void Start () {
		foreach (Collider trigger in triggers) {
			trigger.isTrigger = true;
			trigger.gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
			TriggerProxy tp = trigger.gameObject.AddComponent<TriggerProxy>();
			tp.target = this.gameObject;
		}
		
		foreach (Renderer renderer in renderers) {
			Fader fader = renderer.gameObject.AddComponent<RendererFader>();
			fader.fadeTime = 0.5f;
		}
		
		triggeredCount = 0;
		fadedIn = true;
		
		timer.SetInterval(0.1f);
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage,  Weapons weapon, WeaponHitOrigin hitOrigin) {
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
	}
	
	void FixedUpdate() {
		if (triggeredCount <= 0 && !fadedIn) {
			if (timer.Update()) {
				FadeIn();
				fadedIn = true;
			}
		}
		else if (triggeredCount > 0 && fadedIn) {
			if (timer.Update()) {
				FadeOut();
				fadedIn = false;
			}
		}
		else {
			// Restarting while the state matches makes each change wait for a full interval of the
			// opposite state.
			timer.ReStart();
		}
		
		// Trigger stays are counted afresh each physics step, so the count drops to zero as soon
		// as nothing remains inside.
		triggeredCount = 0;
	}

	void OnTriggerStay(Collider other) {
		triggeredCount++;
	}
	
	void FadeIn() {
		foreach (Renderer renderer in renderers) {
			StartCoroutine(renderer.GetComponent<Fader>().WaitAndFadeIn());
		}
	}
	
	void FadeOut() {
		foreach (Renderer renderer in renderers) {
			StartCoroutine(renderer.GetComponent<Fader>().WaitAndFadeOut());
		}
	}
}
