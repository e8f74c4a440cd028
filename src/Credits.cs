/*
 * Scrolls an end-credits panel attached to the camera and loads the main menu once the panel has
 * moved far enough. Start launches _Init. _Init waits for the CameraTraveling singleton and
 * reparents under it. It then has Init measure the world size of one screen pixel, and fades in
 * the win or loose faders one after another before setting running. Update does nothing until
 * running is set, so scrolling begins only after the fader sequence has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : ResolutionListener
{
	public Transform scrollParent;
	public bool showWinLooseSentence = true;
	
	public Fader[] winFaders, looseFaders;
	
	public float scrollSpeed = 1;
	/// <summary>
	/// Scroll distance that has built up but is not yet applied, because it is smaller than one
	/// pixel step.
	/// </summary>
	private float pendingDelta;
	/// <summary>
	/// World-space height of one screen pixel on the scroll plane, measured by Init; it stays 1 if
	/// Camera.main is missing or either raycast misses.
	/// </summary>
	private float pixelSize = 1;
	
	/// <summary>
	/// Local Y of scrollParent beyond which the credits end, the main menu is loaded and this
	/// object is destroyed.
	/// </summary>
	private float yLimit = 12.8f;
	
	private bool running;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(_Init());
	}
	
	void OnDrawGizmos()
	{
	   Vector3 top = transform.TransformPoint(new Vector3(-1.43f, 1000, 0));
	   Vector3 bottom = transform.TransformPoint(new Vector3(-1.43f, -1000, 0));

	   Gizmos.color = Color.magenta;
	   Gizmos.DrawLine(top, bottom);
	   
	   top = transform.TransformPoint(new Vector3(1.43f, 1000, 0));
	   bottom = transform.TransformPoint(new Vector3(1.43f, -1000, 0));

	   Gizmos.color = Color.magenta;
	   Gizmos.DrawLine(top, bottom);
	}
	
	private IEnumerator _Init()
	{
		while (CameraTraveling.GetInstance() == null)
		{
			yield return 0;
		}
		
		HUDShowCollectibleCount.GetInstance().HideHUD();
		
		transform.parent = CameraTraveling.GetInstance().transform;
		transform.localPosition = new Vector3(0,0,2);
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		Init();
		
		Fader[] activeFaders;
		
		// Both fader sets are hidden first, so only the set chosen by HasEnoughTotalSeY is shown
		// afterwards.
		if (StaticLoader.GetInstance().HasEnoughTotalSeY())
			activeFaders = winFaders;
		else
			activeFaders = looseFaders;
		
		foreach (Fader current in winFaders)
			current.FadeOutImmediate();
		
		foreach (Fader current in looseFaders)
			current.FadeOutImmediate();
		
		yield return new WaitForSeconds(0.35f);
		
		foreach (Fader current in activeFaders)
		{
			// Waiting on each FadeIn coroutine makes the faders appear one at a time, with 1.25 s
			// between them.
			yield return StartCoroutine(current.FadeIn());
			yield return new WaitForSeconds(1.25f);
		}
		
		yield return new WaitForSeconds(2.5f);
		
		running = true;
	}
	
	public override void OnResolutionChanged() {}
	
	private void Init()
	{
		if (Camera.main == null)
			return;
		
		Plane p = new Plane(-scrollParent.forward, scrollParent.position);
		Vector3 worldSpaceStart, worldSpaceEnd;
		
		// Two rays at mid-width through screen rows 12 and 13, one pixel apart, hit the plane
		// facing scrollParent; the distance between the two hit points is the world size of one
		// pixel.
		Ray r = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, 12, 0));
		float result;
		if (p.Raycast(r, out result))
		{
			worldSpaceStart = r.GetPoint(result);
			r = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, 13, 0));
			if (p.Raycast(r, out result))
			{
				worldSpaceEnd = r.GetPoint(result);
				pixelSize = Vector3.Distance(worldSpaceStart, worldSpaceEnd);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (running)
		{
			pendingDelta += Time.deltaTime * scrollSpeed;
			if (Mathf.Abs(pendingDelta) >= pixelSize)
			{
				// Example: with pixelSize 0.01 and pendingDelta 0.037, the parent moves 3 pixels
				// (0.03) and 0.007 is kept for later frames, so the motion snaps to whole pixels.
				int pixels = Mathf.FloorToInt(pendingDelta / pixelSize);
				pendingDelta -= pixels * pixelSize;
				Vector3 position = scrollParent.position;
				position += scrollParent.up * pixels * pixelSize;
				scrollParent.position = position;
				
				if (scrollParent.localPosition.y > yLimit)
				{
					StaticLoader.GetInstance().GoToMainMenu();
					Destroy(this.gameObject);
				}
			}
		}
	}
}
