/*
 * A left/right chooser over a string array that subclasses fill in OnWillBeVisible. Update moves
 * currentChoice within 0..choices.Length - 1, redraws through UpdateChoice and then calls the
 * OnNextChoice, OnPreviousChoice or OnValidated hooks, which subclasses override.
 */
using UnityEngine;

public class MenuElementScroll : MenuElement
{
	public Renderer leftRenderer;
	public Renderer rightRenderer;
	public TextMesh textMesh;

	protected string[] choices;
	protected int currentChoice = 0;

	public GameObject leftBracket;
	public GameObject rightBracket;

	/// <summary>
	/// Both brackets get the same one-shot pulse that flashes selectedColor over 0.12 s, with
	/// useRealTime set.
	/// </summary>
	void Awake() {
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

			// Right takes priority over left, and left over validate; a move past either end is
			// ignored.
			if(manager.GetGenericRight() && currentChoice<choices.Length-1) {
				currentChoice++;
				// Only pulse if the bracket stays visible; reaching the last choice hides it in
				// UpdateChoice.
				if(currentChoice<choices.Length-1) {
					rightBracket.GetComponent<Pulse>().PulseNow();
					rightBracket.renderer.material.color = selectedColor;
				}
				UpdateChoice();
				OnNextChoice();
			} else if(manager.GetGenericLeft() && currentChoice>0) {
				currentChoice--;
				if(currentChoice>0) {
					leftBracket.GetComponent<Pulse>().PulseNow();
					leftBracket.renderer.material.color = selectedColor;
				}
				UpdateChoice();
				OnPreviousChoice();
			} else if(manager.GetGenericValidate()) {
				OnValidated();
			}
		}
	}

	/// <summary>
	/// Brackets show only where another choice exists: with three choices, index 0 hides the left
	/// one and index 2 the right one.
	/// </summary>
	protected virtual void UpdateChoice() {
		if(currentChoice<=0) {
			leftBracket.SetActiveRecursively(false);
		} else {
			leftBracket.SetActiveRecursively(true);
		}

		if(currentChoice>=choices.Length-1) {
			rightBracket.SetActiveRecursively(false);
		} else {
			rightBracket.SetActiveRecursively(true);
		}

		textMesh.text = choices[currentChoice];
	}

	protected virtual void OnNextChoice() {
		Debug.Log("OnNextChoice");
	}

	protected virtual void OnPreviousChoice() {
		Debug.Log("OnPreviousChoice");
	}

	protected virtual void OnValidated() {
	}
}
