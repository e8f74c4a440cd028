/*
 * A popup owned by a MenuScreen. Awake adds a RendererFader to every child renderer, sets up
 * ScaleTo, and links the yes and no buttons. Appear scales the popup from 0.95 to full size while
 * fading in, then selects the no button. Validating a button, or calling Disappear, plays the
 * reverse animation, reports the answer to the screen's OnConfirmClosed, and deactivates the
 * object. All fades, scaling and timers are set to use real time.
 */
using System.Collections;
using UnityEngine;

public class ScreenPopup : MonoBehaviour {

	public MenuScreen					screen;
	public MenuElementPopupButton		yesButton;
	public MenuElementPopupButton		noButton;
	
	private ArrayList	faders = new ArrayList();
	
	private bool		animating = false;
	private bool		visible = false;
	private bool		answer = false;
	
	void Awake()
	{
		
		faders.Clear();
		
		Renderer[] rens = this.GetComponentsInChildren<Renderer>();
		
		foreach( Renderer r in rens)
		{
			Fader f = r.gameObject.AddComponent<RendererFader>();
			f.fadeTime = 0.12f;
			f.useRealTime = true;
			faders.Add(f);	
		}
		
		
		ScaleTo scaleUpCo = GetComponent<ScaleTo>();
		if(scaleUpCo == null)
			scaleUpCo = gameObject.AddComponent<ScaleTo>();
		
		scaleUpCo.useRealTime = true;
		scaleUpCo.speed = 0.12f;
		scaleUpCo.spring = false;

		scaleUpCo.targetScale = Vector3.one;
		transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
		
		// Links the buttons for left and right navigation and gives each one the value it reports.
		// Without both buttons, no links are set.
		if(yesButton != null && noButton != null)
		{
			yesButton.val = true;
			yesButton.meLeft = noButton;
			yesButton.popup = this;
			
			noButton.val = false;
			noButton.meRight = yesButton;
			noButton.popup = this;
		}
		
	}
	
	public bool IsVisible()
	{
		return visible;
	}
	
	public bool IsAnimating()
	{
		return animating;
	}
	
	public void OnScreenWillBeVisible()
	{
		// Make sure everything is reset
		StopAllCoroutines();
		visible = false;
		animating = false;
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void Appear()
	{
		
		gameObject.SetActiveRecursively(true);
		transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
		animating = true;
		visible = true;
		
		// Begin the scaleup
		GetComponent<ScaleTo>().Go(Vector3.one);
		
		foreach( Fader f in faders)
		{
			StartCoroutine(f.FadeIn());
		}
		StartCoroutine("_Appear");
	}
	
	IEnumerator _Appear()
	{
		// Wait until scaleup is finished
		Timer scaleUpTimer = new Timer();
		scaleUpTimer.realTime = true;
		scaleUpTimer.SetInterval(0.12f);
		scaleUpTimer.ReStart();
		// The 0.12 seconds matches the ScaleTo speed and fader time set in Awake.
		while(!scaleUpTimer.Update()) // when equal to true, the loop exits
			yield return 0;
		
		animating = false;
		
		screen.SetCurrentElement(noButton);
	}
	
	public void OnButtonValidated(bool b)
	{
		answer = b;
		StartCoroutine("_OnButtonValidated");
	}
	
	IEnumerator _OnButtonValidated()
	{
		// Start scaledown on the popup
		GetComponent<ScaleTo>().Go(new Vector3(0.95f, 0.95f, 0.95f));
		
		// Start fading out on all renderer components
		foreach( Fader f in faders)
		{
			StartCoroutine(f.FadeOut());
		}
		
		Timer scaleDownTimer = new Timer();
		scaleDownTimer.realTime = true;
		scaleDownTimer.SetInterval(0.12f);
		scaleDownTimer.ReStart();
		while(!scaleDownTimer.Update())
			yield return 0;
		
		// Push the feedback to the menu screen
		screen.OnConfirmClosed(answer, this);
		
		gameObject.SetActiveRecursively(false);
	}

	public void Disappear()
	{
		StartCoroutine("_OnButtonValidated");
	}
		
}
