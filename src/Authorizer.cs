/*
 * Runs a single network check as a coroutine and reports the result through polling methods.
 * Callers start CheckForAuthorization, then poll IsFinished and IsAuthorized. Both flags stay
 * false until the request completes, and any request error leaves the result unauthorized.
 */
using System;
using System.Collections;
using UnityEngine;

public class Authorizer : MonoBehaviour {
	
	private bool checkFinished	= false;
	private bool authorized 	= false;

	private static Authorizer instance;
	
	/// <summary>
	/// Found in the scene on first access and cached after that. Returns null while no Authorizer
	/// exists.
	/// </summary>
	public static Authorizer Instance
	{
		get{
			if(instance == null)
				instance = (Authorizer)UnityEngine.Object.FindObjectOfType(typeof(Authorizer));
			return instance;
		}
	}
	
	public bool IsOutdated()
	{
		return false;		
	}
	
	public IEnumerator CheckForAuthorization()
	{
		WWW wwwObject = new WWW("http://" + "upload" + "." + "sylelix" + ".example" + "/" + "0.9.2");
		
		yield return wwwObject;
		
		authorized = false;
		if(wwwObject.error == null)
		{
			if(wwwObject.text == "1")
			{
				// Boom :D
				authorized = true;
			}
		}
		
		checkFinished = true;
	}
	
	public bool IsFinished()
	{
		return checkFinished;	
	}
	
	public bool IsAuthorized()
	{
		return (checkFinished && authorized);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
