/*
 * Opens and closes a door by playing animations and moving its colliders between layers. Each
 * command is passed on to chainedDoor 0.3 s later, so a chain of doors opens or closes in a
 * cascade, one step every 0.3 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EpicEndBattleDoors : MonoBehaviour
{
	private enum STATE
	{
		OPEN,
		CLOSED
	}
	
	private STATE currentState = STATE.CLOSED;
	
	public EpicEndBattleDoors chainedDoor;
	public AnimationClip openAnimation, closeAnimation, idleAnimation;
	public Animation targetAnimation;
	
	public int enemiesOnlyLayer, passTroughLayer, closedLayer;
	
	public Collider[] colliders;
	
	
	/// <summary>
	/// The open animation plays only from CLOSED, but the layer is set on every call, so Open can
	/// also switch an open door between enemy-only and pass-through.
	/// </summary>
	public void Open(bool enemiesOnly)
	{
		if (currentState == STATE.CLOSED)
		{
			targetAnimation.CrossFade(openAnimation.name);
		}
		
		if (enemiesOnly)
			SetCollidersLayer(enemiesOnlyLayer);
		else
			SetCollidersLayer(passTroughLayer);
		
		currentState = STATE.OPEN;
		
		if (chainedDoor != null)
		{
			StartCoroutine(WaitAndOpen(enemiesOnly));
			}
	}
	
	private IEnumerator WaitAndOpen(bool enemiesOnly)
	{
		yield return new WaitForSeconds(0.3f);
		chainedDoor.Open(enemiesOnly);
	}
	
	public void Close()
	{
		if (currentState == STATE.OPEN)
		{
			targetAnimation.CrossFade(closeAnimation.name);
			targetAnimation.CrossFadeQueued(idleAnimation.name);
		}
		
		// The close animation plays only when the door was open, and the idle clip is queued after
		// it.
		SetCollidersLayer(closedLayer);
		
		currentState = STATE.CLOSED;
		
		if (chainedDoor != null)
		{
			StartCoroutine(WaitAndClose());
			}
	}
	
	private IEnumerator WaitAndClose()
	{
		yield return new WaitForSeconds(0.3f);
		chainedDoor.Close();
	}
	
	private void SetCollidersLayer(int layer)
	{
		foreach (Collider current in colliders)
		{
			current.gameObject.layer = layer;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
