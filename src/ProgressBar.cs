/*
 * Shows a progress bar parented to the camera whose width eases toward each new value over 0.3
 * seconds. Each SetProgress call restarts that animation and triggers the optional pulse and
 * blink. The texture offset scrolls every frame, and the bar fades out once an animation ends at
 * zero.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	
	public Pulse pulse;
	public Blink blink;
	public Transform bar;
	public Renderer barRederer;
	public Fader[] faders;
	
	public float distanceToCamera = 2;
	
	public float maximumScale = 5.0f;
		
	float progress;
	float lastProgress;
	
	public void MakeVisible(bool v) {
		foreach (Fader f in faders) {
			if (v) {
				StartCoroutine(f.FadeIn());
			}
			else {
				StartCoroutine(f.FadeOut());	
			}
		}
	}
	
	public void Place() {
		// Parents the bar to the camera at distanceToCamera so it stays in view, then fades it in.
		transform.parent = CameraTraveling.GetInstance().cameraTransform;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		transform.localPosition = new Vector3(0, 0, distanceToCamera);
		MakeVisible(true);
	}
	
	Timer timer = new Timer();
	
	void Start() {
		timer.SetInterval (0.3f);
	}
	
	public void SetProgress(float p) {
		// During an animation the start value becomes the width shown right now, so a new value
		// continues from there without jumping. With an eased fraction of 0.5, going from 0.2
		// toward 0.6 gives a start value of 0.4.
		if (!animating) {
			lastProgress = progress;
		}
		else {
			lastProgress = lastProgress + (progress - lastProgress) * Mathfx.Hermite(0, 1, timer.GetProgress());
		}
		progress = Mathf.Clamp01(p);
		UpdateBar ();
	}
	
	bool animating = false;
	
	void Update() {
		if (animating) {
			Vector3 v = bar.localScale;
			if (timer.Update ()) {
				// When the timer ends the width is set exactly to maximumScale times progress;
				// with the default 5 and progress 0.4 that is 2.
				v.x = maximumScale * progress;
				if (progress <= 0) {
					MakeVisible (false);
				}
				animating = false;
			}
			else {
				v.x = Mathf.Lerp (lastProgress, progress, Mathfx.Hermite (0, 1, timer.GetProgress ())) * maximumScale;
			}
			bar.localScale = v;
			// Texture scale matches the bar's x scale so the texture repeats along the bar instead
			// of stretching.
			barRederer.material.mainTextureScale = new Vector2(v.x, 1);
		}
		Vector2 diffuse = barRederer.material.mainTextureOffset;
        diffuse.x += Time.deltaTime;
		// Wrapped into 0 to 1 so the offset stays small while it scrolls one texture width per
		// second.
		diffuse.x = diffuse.x % 1;
		barRederer.material.mainTextureOffset = diffuse;
	}
	
	void UpdateBar() {
		animating = true;
		timer.ReStart ();
		if (pulse != null) {
			pulse.PulseNow();
		}
		if (blink != null) {
			blink.Hop();
		}
	}
}
