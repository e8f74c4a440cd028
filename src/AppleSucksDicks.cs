/*
 * Waits one second after the scene starts, then loads the MainMenu level, giving texture loading
 * time to initialize.
 */
using UnityEngine;
using System.Collections;

public class AppleSucksDicks : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		StartCoroutine("_Start");
	}
	
	IEnumerator _Start()
	{
		yield return new WaitForSeconds(1.0f); // to make sure no strange shit happens while initializing the gl texture loading

		Application.LoadLevel("MainMenu");
	}

	// Update is called once per frame
	void Update () {
	
	}
}
