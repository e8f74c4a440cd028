/*
 * Waits disappearTime seconds, then fades the object's materials to transparent over
 * disappearFadeTime and destroys it; particle objects instead stop emitting, detach from their
 * parent and are set to autodestruct.
 */
using UnityEngine;
using System.Collections;

// this is to disappear an object

public class Disappear :  MonoBehaviour {

	public bool autoStart = false;
	
	private static string shaderName = "Transparent/Diffuse";
	
	public float disappearTime = 1;
	public float disappearFadeTime = .3f;
	
	public bool applyShader = true;
	
	private Timer timer = new Timer();
	

	// Use this for initialization
	void Start () {
	}
	
	public void WaitAndFade() {
		// A coroutine cannot run on an inactive object, so the call does nothing there.
		if(gameObject.active)
			StartCoroutine("_WaitAndFade");
	}
		
	private IEnumerator _WaitAndFade() {
		bool particle=false;
		if(renderer.GetType() == typeof(ParticleRenderer)) {	// applyShader doesnt work on particles, so we have to do something different
			applyShader = false;
			particle = true;
		}
		
		if(applyShader) {
			for(int i=0; i<renderer.materials.Length; ++i) {
				Material m = renderer.materials[i];
				// Swaps each material to a transparent shader and sets alpha to 1 so the later
				// fade starts fully opaque.
				m.shader = Shader.Find(shaderName);
				Color c = m.GetColor("_Color");
				c.a = 1;
				m.SetColor("_Color", c);
				renderer.materials[i] = m;
			}
		}
		
		timer.SetInterval(disappearTime);
		while(!timer.Update()) {
			yield return 0;
		}

		
		if(particle) {
			ParticleAnimator pa = GetComponent<ParticleAnimator>();
			ParticleEmitter pe = GetComponent<ParticleEmitter>();
			if(pa != null && pe != null) {
				pa.autodestruct = true;
				pe.emit = false;
				transform.parent = null;
			}
		}

		
		timer.SetInterval(disappearFadeTime);
		timer.ReStart();
		while(!timer.Update()) {
			if(!particle) {
				foreach(Material m in renderer.materials) {
					Color c = m.GetColor("_Color");
					// Alpha follows 1 minus the timer's progress: with a 0.3 second fade, about
					// 0.15 seconds in, alpha is near 0.5.
					c.a = 1-timer.GetProgress();
					m.SetColor("_Color", c);
				}
			}
			yield return 0;
		}
		
		// wait a little more if particle
		while(particle) {
			// particle never changes after the check above, so particle objects wait here and
			// never reach the Destroy below.
			yield return 0;
		}
		
		Destroy(gameObject);
	}
	
	public void WaitAndFade(float waitTime, float fadeTime) {
		// Stores the times in the fields, so later parameterless calls reuse them.
		disappearTime = waitTime;
		disappearFadeTime = fadeTime;
		WaitAndFade();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
