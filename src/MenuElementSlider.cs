/*
 * A stepped slider built at startup from copies of a template, lit from the left up to
 * currentStep. Left and right move currentStep one step within 0..steps and call Apply, which
 * redraws the steps and brackets and then calls OnValueChanged for subclasses to store the value.
 */
using UnityEngine;

public class MenuElementSlider : MenuElement
{
	public GameObject template;
	GameObject[] stepObjects;
	public Texture2D textureOn;
	public Texture2D textureOff;
	public int steps = 10;
	protected int currentStep = 0;
	float stepObjectSize = 4.8f;

	public GameObject leftBracket;
	public GameObject rightBracket;

	void Awake() {
		stepObjects = new GameObject[steps];
		
		// Lay the copies side by side centred on the parent: with 10 steps of 4.8, x runs from
		// -21.6 to 21.6.
		float x = -(steps * stepObjectSize)/2f + stepObjectSize/2f;
		for(int i=0;i<stepObjects.Length;i++) {
			GameObject o = (GameObject) Instantiate(template);
			TransformUtils.SetParentAndResetLocalTransform(o.transform, template.transform.parent);
			o.renderer.material.mainTexture = textureOff;
			o.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
			x+=stepObjectSize;
			stepObjects[i] = o;
		}
		
		// The template is removed once copied, so only the generated steps remain.
		Destroy(template);

		Pulse p = leftBracket.AddComponent<Pulse>();
		p.repeat=false;
		p.autoStart=false;
		p.pulseFactor=1.2f;
		p.time = 0.12f;
		p.changeColor=true;
		p.activeColor = selectedColor;
		p.useRealTime = true;
		
		p = rightBracket.AddComponent<Pulse>();
		p.repeat=false;
		p.autoStart=false;
		p.pulseFactor=1.2f;
		p.time = 0.12f;
		p.changeColor=true;
		p.activeColor = selectedColor;
		p.useRealTime = true;
	}

	void Update () {
		if(isActive) {
			CustomInputManager manager = CustomInputManager.GetInstance();

			// currentStep can reach steps itself, meaning every object is lit, so there are steps
			// + 1 positions.
			if(manager.GetGenericRight() && currentStep<steps) {
				currentStep++;
				if(currentStep<steps) {
					rightBracket.GetComponent<Pulse>().PulseNow();
					rightBracket.renderer.material.color = selectedColor;
				}
				Apply();
			} else if(manager.GetGenericLeft() && currentStep>0) {
				currentStep--;
				if(currentStep>0) {
					leftBracket.GetComponent<Pulse>().PulseNow();
					leftBracket.renderer.material.color = selectedColor;
				}
				Apply();
			}
		}
	}

	protected void Apply() {
		for(int i=0;i<stepObjects.Length;i++) {
			Texture2D t = textureOn;
			// Objects below currentStep use textureOn: at step 3, objects 0 to 2 are lit.
			if(i>=currentStep) {
				t = textureOff;
			}
			stepObjects[i].renderer.material.mainTexture = t;
		}

		if(currentStep<=0) {
			leftBracket.SetActiveRecursively(false);
		} else {
			leftBracket.SetActiveRecursively(true);
		}
		
		if(currentStep>=steps) {
			rightBracket.SetActiveRecursively(false);
		} else {
			rightBracket.SetActiveRecursively(true);
		}

		OnValueChanged();
	}

	protected virtual void OnValueChanged() {
		Debug.Log("OnValueChanged : "+currentStep);
	}
}
