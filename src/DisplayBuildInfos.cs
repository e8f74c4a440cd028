using UnityEngine;

[RequireComponent (typeof(GUIText))]
public class DisplayBuildInfos : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Shows the version string in the required GUIText.
		guiText.text = BuildInfo.version;
	}
}
