/*
 * Sweeps a light beam whose alpha follows a curve over a repeating progress from 0 to 1. When the
 * player is inside the trigger while progress is within detectableRange, the beam tells its
 * listener and shows full brightness. Progress is kept across pauses but restarts at
 * initialProgress whenever the beam is switched on.
 */
using UnityEngine;

public class LightBeam : MonoBehaviour {
	public GateSwitchManager listener;
	public Vector2 detectableRange = new Vector2(0, 1);
	public float speed = 0.3f;
	public AnimationCurve alphaCurve;
	public Renderer alphaRenderer;
	private bool playerSeen;
	private float currentProgress;
	public float initialProgress;
	private bool beamActive;
	private bool paused;
	
	private void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			playerSeen = true;
		}
	}
	
	private void OnTriggerExit(Collider other){
		if(other.tag == "Player"){
			playerSeen = false;
		}
	}
	
	public void Pause(bool p){
		paused = p;
	}
	
	private void Start(){
		currentProgress = initialProgress;
		SetActive(false);
	}
	
	/// <summary>
	/// Any SetActive call also clears the pause, and switching the beam off hides it by setting its
	/// alpha to 0.
	/// </summary>
	public void SetActive(bool a){
		beamActive = a;
		paused = false;
		if(!beamActive){
			SetBeamForce(0f);
		}else{
			currentProgress = initialProgress;
		}
	}
	
	private void SetBeamForce(float f){
		Color col = alphaRenderer.material.GetColor("_TintColor");
		col.a = f;
		alphaRenderer.material.SetColor("_TintColor", col);
	}
	
	private void Update(){
		if(!beamActive || paused){
			return;
		}
		
		// At speed 0.3 one sweep takes about 3.3 seconds, and the modulo wraps progress back
		// toward 0.
		currentProgress += Time.deltaTime * speed;
		currentProgress %= 1;
		SetBeamForce(alphaCurve.Evaluate(currentProgress));
		// Both ends of the range are exclusive.
		if(playerSeen && currentProgress > detectableRange.x && currentProgress < detectableRange.y){
			listener.OnSeen(this);
			SetBeamForce(1f);
		}
	}
}
