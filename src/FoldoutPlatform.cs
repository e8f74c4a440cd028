/*
 * Extends a row of platforms one after another and folds them back. Without triggers it swings
 * back and forth on a one-second timer. With triggers it extends while something is inside the
 * trigger and folds back once it leaves. Update eases a single progress value and SetProgress
 * shares it out among the platforms.
 */
using UnityEngine;

public class FoldoutPlatform : Element {
	public Platform[] platforms;
	public Vector3 delta = new Vector3(0, 3.8f, 0);
	public bool useTriggers;
	private float progress;
	private Vector3[] platformOriginalPositions;
	private bool forward;
	private bool backwards;
	private bool playerInside;
	private Timer foldoutTimer = new Timer();
	
	/// <summary>
	/// Any collider entering or leaving sets the flag, with no tag check.
	/// </summary>
	void OnTriggerEnter(Collider other){
		playerInside = true;
	}
	
	void OnTriggerExit(Collider other){
		playerInside = false;
	}
	
	private void Start(){
		foldoutTimer.SetInterval(1);
		platformOriginalPositions = new Vector3[platforms.Length];
		for(int i = 0 ; i < platformOriginalPositions.Length; ++i){
			platformOriginalPositions[i] = platforms[i].transform.position;
		}
		progress = 0;
		SetProgress();
		if(useTriggers){
			forward = false;
		}else{
			forward = true;
		}
		backwards = false;
	}
	
	private void Update(){
		if(backwards || forward){
			if(foldoutTimer.Update()){
				if(forward){
					progress = 1;
				}else{
					progress = 0;
				}
				
				// Without triggers both flags flip at each end, so the motion reverses at once.
				// With triggers it stops until the next trigger check.
				if(!useTriggers){
					forward = !forward;
					backwards = !backwards;
				}else{
					forward = false;
					backwards = false;
				}
			}else{
				progress = Mathfx.Hermite(0, 1, foldoutTimer.GetProgress());
				if(backwards){
					progress = 1-progress;
				}
			}
						
			SetProgress();
			return;
		}
		
		if(useTriggers){
			// Retracting starts only from fully extended, and extending only from fully retracted,
			// so a move is never reversed halfway.
			if(progress >= 1 && !playerInside && !backwards){
				backwards = true;	
			}else if(progress <= 0 && playerInside && !forward){
				forward = true;
			}
		}
	}
	
	/// <summary>
	/// Each platform owns a 1/n slice of progress and is offset by i times delta plus its own eased
	/// delta. Platforms whose slice has not begun ride along with the overall offset. With 3
	/// platforms at 0.5: platform 0 has finished its slice, platform 1 is halfway through, and
	/// platform 2 sits at 1.5 times delta, matching where its slice will start.
	/// </summary>
	private void SetProgress(){
		float platformDelta = 1f / platforms.Length;
		Vector3 finalDelta = Vector3.Lerp(Vector3.zero, (float)platforms.Length * delta, progress);
		for(int i = 0; i < platforms.Length; ++i){
			float subProgress = (progress - i * platformDelta) / platformDelta;
			
			subProgress = Mathf.Clamp01(subProgress);
			
			Vector3 pos = platformOriginalPositions[i];
			if(subProgress <= 0){
				pos += finalDelta;
			}else{
				pos = Vector3.Lerp(platformOriginalPositions[i], platformOriginalPositions[i] + delta, Mathfx.Hermite(0, 1, subProgress));
				pos += (float)i * delta;
			}
			platforms[i].transform.position = pos;
		}
	}
}
