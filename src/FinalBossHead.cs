/*
 * Runs the boss's detached head after death. It idles with random sounds and takes an impulse on
 * each hit. After hitCount hits, unless infinite is set, it plays a short popping sequence, tells
 * the manager the boss has ended and destroys itself.
 */
using System.Collections;
using UnityEngine;
 
public class FinalBossHead : Element
{
	public int hitCount = 10;
	public SoundBankPlayer soundBank;
	public EpicEndBattle manager;
	public bool infinite;
	public GameObject particles;
	IEnumerator Start()
	{
		yield return new WaitForSeconds(2);
		if (soundBank != null)
		{
			soundBank.PlayRandomSound("idle", new Vector2(0.7f, 1.8f), 1);
		}
	}
	
	public override void OnHit (Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		Debug.Log ("Hit boss head");
		// Applies an impulse of strength 2 along the hit direction tilted upward.
		rigidbody.AddForceAtPosition((direction + Vector3.up).normalized * 2, point, ForceMode.Impulse);
		hitCount --;
		if (soundBank != null)
		{
			soundBank.PlaySound(1);
		}
		if (!infinite)
		{
			if (hitCount == 0)
			{
				if (soundBank != null)
				{
					soundBank.StopRandomSound();
				}
				// Only the hit that brings hitCount to zero starts BossEnd; later hits do not.
				StartCoroutine("BossEnd");
			}
		}
	}
	
	/// <summary>
	/// Both waits use scaled time, so they last longer while the time scale is reduced.
	/// </summary>
	IEnumerator BossEnd ()
	{
		CameraTraveling.GetInstance().alternateTarget = transform;
		CameraTraveling.GetInstance().morePositionOffset = new Vector3(0,0,9.0f);
		CameraTraveling.GetInstance().moreRotationOffset = new Vector3(0, 0, 0);
		TimeScaleUtils.GetInstance().ScaleTimeFor(0.4f, 1);
		
		yield return new WaitForSeconds(0.5f);
		foreach(Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = false;
		}
		if (soundBank != null)
		{
			soundBank.PlaySound("pop");
		}
		GameObject go = (GameObject) Instantiate(particles);
		// The particles are parented to the head, so they are destroyed along with it.
		go.transform.parent = transform;
		Vector3 pos = transform.position;
		pos.z -= 1.5f;
		go.transform.position = pos;
		rigidbody.isKinematic = true;
		
		yield return new WaitForSeconds(1.5f);
		manager.OnBossEnded();
		Destroy(gameObject);
		
		
	}
}
