/*
 * Runs conversations: holds the current Dialog, shows its lines one at a time in the DialogBubble
 * and manages player controls, HUD, camera offsets and the talk icon around it. A dialog is either
 * stored for later through SetActiveNPC or SetDialog, or shown at once through ForceNPCTrigger or
 * StartDialog. The bubble calls OnDialogFinished after each line, which shows the next line or
 * hides the interface. After the bubble's hide animation, the optional listener receives
 * OnDialogFinished.
 */
using System;
using UnityEngine;
using System.Collections;

public class DialogManager : MonoBehaviour {
	public HUDShowCollectibleCount hud;
	public DialogBubble bubble;
	public GameObject canTalk;
	public Color[] availableColors;

	private static DialogManager instance;
	private bool screenShown;
	private int currentTextIndex;
	private Dialog currentDialog;
	private Transform dialogOrigin;
	private GameObject listener;
	private Dialog.DialogLine currentDialogLine;
	private bool showCanTalk;

	/// <summary>
	/// Falls back to a scene search when called before Awake has stored the instance.
	/// </summary>
	public static DialogManager GetInstance() {
		if (instance == null) {
			instance = (DialogManager)FindObjectOfType(typeof(DialogManager));
		}
		
		return instance;
	}

	private void Awake() {
		instance = this;
	}

	public bool IsDialogInProgress() {
		return screenShown;
	}

	/// <summary>
	/// Clears any listener, so a dialog started here sends no event or OnDialogFinished messages.
	/// </summary>
	public void ForceNPCTrigger(NPC npc) {
		listener = null;
		currentDialog = npc.dialog;
		Vector3 position = npc.transform.position;
		position.y += 1;
		position.z = canTalk.transform.position.z;
		canTalk.transform.position = position;
		
		canTalk.SetActiveRecursively(false);
		
		PlayerManager.GetInstance().canAttack = false;

		SetDialog(npc.dialog, npc.transform);
		ShowDialogInterface();
	}

	public void ShowCanTalk(Transform tr, bool show) {
		Vector3 position = tr.position;
		position.y += 1;
		position.z = canTalk.transform.position.z;
		canTalk.transform.position = position;

		canTalk.SetActiveRecursively(show);
		showCanTalk = show;
	}

	/// <summary>
	/// Only stores the dialog and shows the talk icon one unit above the NPC; nothing opens until
	/// another call shows the interface.
	/// </summary>
	public void SetActiveNPC(NPC npc) {
		Vector3 position = npc.transform.position;
		position.y += 1;
		position.z = canTalk.transform.position.z;
		canTalk.transform.position = position;
		
		canTalk.SetActiveRecursively(true);
		
		PlayerManager.GetInstance().canAttack = false;

		SetDialog(npc.dialog, npc.transform);
	}

	public void SetDialog(Dialog dialog, Transform origin) {
		dialogOrigin = origin;
		currentDialog = dialog;
	}

	public void StartDialog(Dialog dialog, Transform origin) {
		StartDialog(dialog, origin, null);
	}

	public void StartDialog(Dialog dialog, Transform origin, GameObject lstener) {
		listener = lstener;

		SetDialog (dialog, origin);
		ShowDialogInterface();
	}

	/// <summary>
	/// Even if the hide guard skips hiding, the icon is hidden and attacking is re-enabled.
	/// </summary>
	public void UnsetActiveNPC() {
		HideDialogInterface ();
		
		canTalk.SetActiveRecursively(false);
		
		PlayerManager.GetInstance().canAttack = true;
	}
	
	private void Start() {
	}

	/// <summary>
	/// Ignored, not queued, while a dialog is shown or the bubble is still animating. GetNextText
	/// must run before the bubble call because it sets currentDialogLine, whose color index selects
	/// from availableColors.
	/// </summary>
	private void ShowDialogInterface() {
		if (!screenShown && bubble.IsReady()) {
			hud.FadeHUDOut();
			
			if (currentDialog == null || currentDialog.controlPlayer) {
				PlayerManager.GetInstance().DisableControls();
			}
			
			currentTextIndex = 0;
			screenShown = true;
			string txt = GetNextText(); 

			bubble.ShowDialog(currentDialog.scale, txt, availableColors[currentDialogLine.colorIndex], dialogOrigin.position + currentDialog.positionOffset);

			CameraTraveling.GetInstance().morePositionOffset = currentDialog.cameraOffset;
			CameraTraveling.GetInstance().moreRotationOffset = currentDialog.cameraRotationOffset;
			
			canTalk.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Same guard as showing: a hide request during a bubble animation is dropped.
	/// </summary>
	private void HideDialogInterface() {
		if (screenShown && bubble.IsReady()) {
			if (currentDialog == null || currentDialog.controlPlayer) {
				PlayerManager.GetInstance().EnableControls();
			}

			screenShown = false;
			
			bubble.HideDialog();
			
			if (currentDialog == null || currentDialog.resetCameraOnEnd) {
				CameraTraveling.GetInstance().morePositionOffset = Vector3.zero;
				CameraTraveling.GetInstance().moreRotationOffset = Vector3.zero;
			}
			
			if (showCanTalk) {
				canTalk.SetActiveRecursively(true);
			}
			
			// Waits for the disappear clip before the HUD fades back in and the listener is told
			// the dialog ended.
			StartCoroutine("WaitForBubbleReady");
		}
	}

	private IEnumerator WaitForBubbleReady() {
		while (!bubble.IsReady()) {
			yield return 0;
		}

		if (currentDialog == null || currentDialog.resetCameraOnEnd) {
			hud.FadeHUDIn();
		}

		if (listener != null) {
			listener.SendMessage("OnDialogFinished");
		}
	}

	/// <summary>
	/// Called by the bubble after the last page of a line; GetNextText returns an empty string once
	/// every line has been used, which ends the dialog.
	/// </summary>
	public void OnDialogFinished() {
		string txt = GetNextText();
		if (txt != string.Empty) {
			bubble.SetText(txt, availableColors[currentDialogLine.colorIndex]);
		} else {
			HideDialogInterface();
		}
	}

	/// <summary>
	/// Advances currentTextIndex only while lines remain; past the end it returns an empty string
	/// and leaves currentDialogLine null.
	/// </summary>
	private string GetNextText() {
		string txt = string.Empty;
		currentDialogLine = null;

		if (currentTextIndex < currentDialog.lines.Length) {
			currentDialogLine = currentDialog.lines[currentTextIndex];
			txt = Localization.GetString(currentDialogLine.textId);

			if (listener != null && currentDialogLine.events != null) {
				foreach(CustomAnimationEvent ev in currentDialogLine.events) {
					if (ev.type == CustomAnimationEvent.Type.PLAYER_PLAY_LOOP ||
					    ev.type == CustomAnimationEvent.Type.PLAYER_PLAY_ONCE) {
						// Player animation events also set the controller's dontAnimate flag
						// before being forwarded.
						PlayerManager.GetInstance().controller.dontAnimate = true;
					}
					// Events are sent serialized, and DontRequireReceiver lets a listener without
					// a handler receive them without an error.
					listener.SendMessage("OnCustomAnimationEvent",
					                     ev.Serialize(),
					                     SendMessageOptions.DontRequireReceiver);
				}
			}

			currentTextIndex++;
		}
		
		return txt;
	}
}
