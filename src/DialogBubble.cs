/*
 * Shows dialog text in a scaled speech bubble and reveals it character by character. ShowDialog
 * and HideDialog play the background's appear and disappear clips in coroutines and keep the ready
 * flag false until each clip's length has passed, which DialogManager polls through IsReady.
 * SetText word-wraps the text to the scaled bounds and starts the reveal. Update then types it,
 * pauses when the box is full, and on any key skips ahead, continues with the remaining text, or
 * reports the end to DialogManager.OnDialogFinished.
 */
using System;
using UnityEngine;
using System.Collections;

public class DialogBubble : MonoBehaviour {
	public GameObject background;
	public GameObject nextIndicator;
	public TextMesh textMesh;
	public AnimationClip bgAppearClip;
	public AnimationClip bgDisappearClip;

	/// <summary>
	/// Text area relative to the bubble's position before scaling; SetupZone multiplies every
	/// component by scale, so with scale 0.45 the default becomes (-45, -9, 45, 9).
	/// </summary>
	public Rect bounds = new Rect(-100, -20, 100, 20);

	/// <summary>
	/// How many wrapped lines a key press reveals at once while text is still typing.
	/// </summary>
	public int lineNumber = 2;
	
	/// <summary>
	/// Characters revealed per second; at 20 and a 0.05 s frame the cursor advances exactly one
	/// character.
	/// </summary>
	private float textSpeed = 20;
	private float scale = 0.5f;

	private Rect scaledBounds;

	private string wrappedText;
	/// <summary>
	/// Kept as a float so fractional progress from short frames accumulates; it is truncated to an
	/// int for every comparison and substring.
	/// </summary>
	private float currentTextCursor;
	private bool paused;
	private bool started;
	private bool finished;
	private bool ready = false;
	
	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		
		Vector3 pos = transform.position;
		
		Vector3 A = new Vector3(pos.x + bounds.x, pos.y + bounds.y, pos.z);
		Vector3 B = new Vector3(pos.x + bounds.x + bounds.width, pos.y + bounds.y, pos.z);
		Vector3 C = new Vector3(pos.x + bounds.x + bounds.width, pos.y + bounds.y + bounds.height, pos.z);
		Vector3 D = new Vector3(pos.x + bounds.x, pos.y + bounds.y + bounds.height, pos.z);
		
		Gizmos.DrawLine(A, B);
		Gizmos.DrawLine(B, C);
		Gizmos.DrawLine(C, D);
		Gizmos.DrawLine(D, A);
	}
	
	private void Start() {
		SetupZone();
		paused = true;
		ready = true;
	}

	public bool IsReady() {
		return ready;
	}

	public void ShowDialog(float sc, string txt, Color color, Vector3 referencePosition) {
		ready = false;
		scale = sc;
		SetupZone();

		nextIndicator.SetActiveRecursively(false);
		transform.position = referencePosition;

		textMesh.renderer.material.color = color;
		textMesh.text = string.Empty;
		textMesh.gameObject.SetActiveRecursively(true);

		background.SetActiveRecursively(false);
		StartCoroutine(_ShowDialog(txt, color));
	}

	private IEnumerator _ShowDialog(string txt, Color color) {
		background.SetActiveRecursively(true);
		background.animation.clip = bgAppearClip;
		background.animation.Play();
		background.animation.Sample();

		// ready stays false until the appear clip has fully played, so DialogManager's show and
		// hide guards reject calls made during the animation.
		yield return new WaitForSeconds(bgAppearClip.length);

		SetText(txt, color);
		ready = true;
	}

	public void HideDialog() {
		ready = false;
		nextIndicator.SetActiveRecursively(false);
		textMesh.text = string.Empty;
		textMesh.gameObject.SetActiveRecursively (false);
		currentTextCursor = 0f;
		paused = true;
		started = false;
		StartCoroutine("_HideDialog");
	}

	private IEnumerator _HideDialog() {
		background.animation.clip = bgDisappearClip;
		background.animation.Play();

		yield return new WaitForSeconds(bgDisappearClip.length);
		background.SetActiveRecursively(false);
		ready = true;
	}

	public void SetText(string text, Color color) {
		WrapText(text);

		textMesh.renderer.material.color = color;
	}

	/// <summary>
	/// Greedy word wrap: each word is tried on the current text by assigning it to the TextMesh and
	/// measuring the rendered width, and a newline goes before the word once that width reaches the
	/// scaled width. The first word is never wrapped, however wide, and null is treated as an empty
	/// string.
	/// </summary>
	private void WrapText(string txt) {
		wrappedText = string.Empty;

		string txtToSplit;
		
		if (txt == null)
			txtToSplit = string.Empty;
		else
			txtToSplit = txt;

		foreach(string word in txtToSplit.Split(' ')) {
			string candidate;
			
			if (wrappedText == string.Empty) {
				candidate = word;
			} else {
				candidate = wrappedText + " " + word;
			}
			
			// The mesh serves only as a measuring tool here; it is cleared after the loop so the
			// reveal starts from nothing.
			textMesh.text = candidate;

			if (wrappedText != string.Empty && textMesh.renderer.bounds.extents.x*2 >= scaledBounds.width) {
				wrappedText = wrappedText + "\n" + word;
			} else {
				wrappedText = candidate;
			}
		}

		textMesh.text = string.Empty;
		currentTextCursor = 0f;
		paused = false;
		started = true;
		finished = false;
		nextIndicator.SetActiveRecursively(false);
	}

	/// <summary>
	/// Anchors the TextMesh at the top-left corner of the scaled zone, keeping its own z; with the
	/// default bounds and scale 0.5 the scaled rect is (-50, -10, 50, 10), so the text sits 50
	/// units left of the bubble at the same height.
	/// </summary>
	private void SetupZone() {
		scaledBounds = bounds;
		scaledBounds.x *= scale;
		scaledBounds.y *= scale;
		scaledBounds.width *= scale;
		scaledBounds.height *= scale;

		transform.localScale = new Vector3(scale, scale, scale);

		Vector3 pos = transform.position;
		pos.z = textMesh.transform.position.z;
		pos.x = transform.position.x + scaledBounds.x;
		pos.y = transform.position.y + scaledBounds.y + scaledBounds.height;
		textMesh.transform.position = pos;
	}

	/// <summary>
	/// Once the cursor has reached the end of the text, the whole wrapped text is shown and the
	/// dialog counts as finished; otherwise it only waits for a key.
	/// </summary>
	private void PauseText() {
		paused = true;
		nextIndicator.SetActiveRecursively(true);
		
		if ((int)currentTextCursor >= wrappedText.Length) {
			finished = true;
			textMesh.text = wrappedText;
		}
	}

	private void Update() {
		// Without a CharacterControls instance neither typing nor input is processed.
		if (CharacterControls.GetInstance() == null) return;

		if (started && !finished && !paused) {
			if ((int)currentTextCursor < wrappedText.Length) {
				currentTextCursor += Time.deltaTime * textSpeed;

				if ((int)currentTextCursor < wrappedText.Length) {
					string currentText = textMesh.text;
					textMesh.text = wrappedText.Substring(0, (int)currentTextCursor);

					// If the longer prefix grows taller than the zone, the previous text is
					// restored and the reveal pauses until a key is pressed.
					if (textMesh.renderer.bounds.extents.y*2 >= scaledBounds.height) {
						textMesh.text = currentText;
						PauseText();
					}
				} else {
					PauseText();
				}
			} else {
				PauseText();
			}
		}

		CharacterControls controller = CharacterControls.GetInstance();
		if (controller.anyKey) {
			if (started && !paused && !finished) {
			    int lastSeparatorPos,
			        linesWritten,
					lastEndOfLine;
				string txt;

				txt = string.Empty;
				lastSeparatorPos = 0;
				lastEndOfLine = 0;
				linesWritten = 0;
				// Skip ahead: collects everything up to the lineNumber-th newline. For
				// "ab\ncd\nef" with lineNumber 2 it shows "ab\ncd" and sets the cursor to 5 + 2 =
				// 7, short of the length 8, so the bubble pauses unfinished.
				bool endOfText = false;

				// set text according to how many lines we want
				do {
					lastEndOfLine = lastSeparatorPos;
					lastSeparatorPos = wrappedText.IndexOf('\n', lastEndOfLine + 1);

					// if the separator is not found, get the remaining text
					if (lastSeparatorPos < 0) {
						// No more newlines: the rest is taken as the last line. For "abc" this
						// gives a cursor of 2 + 2 = 4, so PauseText marks the dialog finished and
						// shows all of it.
						lastSeparatorPos = wrappedText.Length - 1;
						lastEndOfLine = lastSeparatorPos;
						endOfText = true;
					}
					
					// write another line
					if (lastSeparatorPos < wrappedText.Length) {
						txt = wrappedText.Substring(0, lastSeparatorPos);
						lastEndOfLine = lastSeparatorPos;
						linesWritten++;
						if (linesWritten >= lineNumber) {
							endOfText = true;
						}
					}
				} while (!endOfText);

				textMesh.text = txt;
				// The +2 steps past the newline and the continue branch below subtracts 1, so in
				// the example above Substring(6) keeps "ef".
				currentTextCursor = lastEndOfLine + 2;

				PauseText();
			} else if (started && finished) {
				// Clearing anyKey stops the same press from acting again on the text that
				// OnDialogFinished sets next.
				controller.anyKey = false;
				started = false;
				
				nextIndicator.SetActiveRecursively(false);
				DialogManager.GetInstance().OnDialogFinished();
			} else if (started && paused && !finished) {
				// Drops the text already shown and restarts the reveal with what remains, starting
				// just after the last newline displayed.
				wrappedText = wrappedText.Substring((int)currentTextCursor - 1);
				currentTextCursor = 0f;
				nextIndicator.SetActiveRecursively(false);
				paused = false;
			}
		}
	}
}
