using UnityEngine;

public class ClearMemory : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Frees unreferenced assets, then forces a managed garbage collection when the scene
		// starts.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}	
	
	void OnGUI () {
    	if (GUILayout.Button ("GO")) {
    		// The button loads the scene named "Draw".
    		Application.LoadLevel("Draw");
    	}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
