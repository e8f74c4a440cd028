using UnityEngine;

/// <summary>
/// Base for components that position a screen element by anchor and margins; Place runs once on
/// Start.
/// </summary>
public class GUIElementPlacer : MonoBehaviour {
	
	public TextAnchor anchor;
	public Vector2 margins;
	
	public virtual void Place () {
		
	}
	
	void Start() {
		Place ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
