/*
 * Serializable data for one conversation: ordered lines, each with a localized text id, a color
 * index and animation events, plus bubble scale, position and camera settings.
 */
using UnityEngine;

[System.Serializable]
public class Dialog {
	[System.Serializable]
	public class DialogLine {
		public int textId;
		public int colorIndex = 0;
		public CustomAnimationEvent[] events = new CustomAnimationEvent[0];
	}
	
	public DialogLine[] lines;
	public float scale = 0.45f;
	public Vector3 positionOffset = new Vector3(0, 5, 0);
	public Vector3 cameraOffset = Vector3.zero;
	public Vector3 cameraRotationOffset = Vector3.zero;
	public bool resetCameraOnEnd = true;
	public bool controlPlayer = true;
}
