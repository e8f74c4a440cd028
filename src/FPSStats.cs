using UnityEngine;

public class FPSStats :  MonoBehaviour {

	
	public FPSStats() {
	
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Recording only happens in debug mode.
		if(!StaticLoader.debugMode) {
			return;
		}
		
	}
	
	public void StartNewLevel(string levelName) {
	}
	
	public void RecordFps(float average, float min, float max, float deviation) {
	}
	
	public void End() {

		if(!StaticLoader.debugMode) {
			return;
		}
	}
}
