using System.Collections;
using UnityEngine;

/// <summary>
/// Where the player comes back after a death once he has walked through its trigger. The elements
/// that name this checkpoint report their use by their index in elements; uses since the last
/// checkpoint was passed are cancelled on respawn, and become final when a checkpoint is passed.
/// </summary>
public class CheckPoint : MonoBehaviour
{
	/// <summary>
	/// The elements that report to this checkpoint; an element's checkpointId is its index here.
	/// </summary>
	public Element[] elements = new Element[0];
	
	private bool activated = false;
	
	// Indices of the elements used since the last checkpoint was passed.
	private ArrayList usedElements = new ArrayList();
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			// The sound plays only the first time through.
			if (!activated)
			{
				activated = true;
				OneShotAudioSource.PlayOneShotAudio(SceneInfo.GetInstance().checkpointSound, transform.position);
			}
			SceneInfo.GetInstance().OnCheckpointPassed(this);
		}
	}
	
	public bool WasActivated()
	{
		return activated;
	}
	
	/// <summary>
	/// Called by Element.OnUsed with the element's checkpointId.
	/// </summary>
	public void OnElementUsed(int checkpointId)
	{
		usedElements.Add(checkpointId);
	}
	
	/// <summary>
	/// A checkpoint was passed: the uses so far are kept for good.
	/// </summary>
	public void CommitUsedElements()
	{
		usedElements.Clear();
	}
	
	/// <summary>
	/// The player respawns: every use since the last checkpoint is cancelled, once.
	/// </summary>
	public void RespawnElements()
	{
		foreach (int id in usedElements)
		{
			elements[id].CancelUse();
		}
		usedElements.Clear();
	}
}
