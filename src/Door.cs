/*
 * Plays an open or close animation clip with optional sound. Open and Close are coroutines that
 * callers can yield on, and they finish after the clip's length.
 */
using UnityEngine;
using System.Collections;

public class Door : Element {
	public AnimationClip openAnimation;
	public AnimationClip closeAnimation;
	public AudioClip openClip;
	public AudioClip closeClip;
	
	/// <summary>
	/// The private coroutine is started by name, so StopCoroutine can be given the same name. The
	/// caller waits for it to finish.
	/// </summary>
	public IEnumerator Open(){
		yield return StartCoroutine("_Open");	
	}
	
	private IEnumerator _Open(){
		if(openClip != null && audio != null){
			audio.clip = openClip;
			audio.Play();
		}
		animation.clip = openAnimation;
		animation.Play();
		
		yield return new WaitForSeconds(openAnimation.length);
	}
	
	public IEnumerator Close(){
		yield return StartCoroutine("_Close");	
	}
	
	private IEnumerator _Close(){
		if(closeClip != null && audio != null){
			audio.clip = closeClip;
			audio.Play();
		}
		animation.clip = closeAnimation;
		animation.Play();

		yield return new WaitForSeconds(closeAnimation.length);
	}
	
	private void Start(){
		// Playing the open clip, then stopping and sampling it, poses the door at the clip's
		// starting frame without animating.
		animation.clip = openAnimation;
		animation.Play();
		animation.Stop();
		animation.Sample();
	}
}
