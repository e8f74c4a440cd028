/*
 * Cycles tutorial states, each a texture on the second material and one control object. Each state
 * shows for waitTimes[state] seconds, and the cycle waits while offscreen.
 */
using UnityEngine;
using System.Collections;

public class TutoHammer : MonoBehaviour {
	
	public Texture2D[] textures;
	public float[] waitTimes;
	
	public GameObject[] controls;
	
	public Renderer targetRenderer;
	
	private int currentState = 0;
	
	void Start () {
		SetState(0);
		StartCoroutine("_Update");
	}
	void Update () {
		if(!targetRenderer.isVisible) return;
	}
	
	IEnumerator _Update()
	{
		while(true)
		{
			// waitTimes and controls need at least as many entries as textures.
			yield return  new WaitForSeconds(waitTimes[currentState]);
			currentState++;
			
			if(currentState >= textures.Length)
				currentState = 0;
			
			SetState(currentState);
				
			while(!targetRenderer.isVisible) yield return 0;
		}
		
	}
	
	void SetState(int s)
	{
		// Désactive tous les controles
		foreach(GameObject go in controls)
		{
			if(go != null)
				go.SetActiveRecursively(false);
		}
		targetRenderer.materials[1].mainTexture = textures[s];
		if(controls[s] != null)
			controls[s].SetActiveRecursively(true);
	}
}
