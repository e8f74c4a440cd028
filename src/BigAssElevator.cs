/*
 * Moves an elevator platform down through a series of fight stages, driven by a small state
 * machine. Entering the trigger while the elevator waits calls GoToNextFloor, which picks the next
 * stage and starts two eased moves (LOWER1, then LOWER2). After the moves, the stage's fight zone
 * starts, and once that fight has ended the timer sends the elevator to the next floor. After the
 * last stage the exit wall opens and the state becomes ENDED.
 */
using UnityEngine;

public class BigAssElevator : Element {
	private float platformHeight = 2.1f;
	public Stage[] stages;
	public Platform platform;
	private State state;
	/// <summary>
	/// Starts at -1 so the first GoToNextFloor call moves to stage 0.
	/// </summary>
	private int currentStage = -1;
	private Timer timer = new Timer();
	private Vector3 target;
	private Vector3 fromPosition;
	public GameObject beginWall;
	public GameObject endWall;
	
	[System.Serializable]
	public class Stage{
		public FightZone fightZone;
		public Transform underneathPlatform;
	}
	
	void Start(){
		beginWall.SetActiveRecursively(false);
	}
	
	private void OnTriggerEnter(Collider other){
		if(state == State.WAITING_FOR_PLAYER){
			GoToNextFloor();
		}
	}
	
	private void GoToNextFloor(){
		OnUsed();
		// Once the last stage has been used, only the exit wall opens and the elevator stops for
		// good.
		if(currentStage >= (stages.Length - 1)){
			endWall.SetActiveRecursively(false);
			state = State.ENDED;
			return;
		}
		
		beginWall.SetActiveRecursively(true);
		endWall.SetActiveRecursively(true);
		
		currentStage++;
		stage = stages[currentStage];
		state = State.LOWER1;
		timer.SetInterval(3.6f);
		fromPosition = platform.transform.position;
		target = stage.underneathPlatform.transform.position;
		target.z = 0;
		target.x = fromPosition.x;
		// The first leg stops above the stage's own platform by 2.1 per stage number: 2.1 above
		// for stage 0 and 6.3 above for stage 2.
		target.y += platformHeight * (currentStage + 1);
	}
	
	private Stage stage;
	public enum State {
		WAITING_FOR_PLAYER,
		LOWER1,
		LOWER2,
		FIGHTING,
		ENDED
	}
	
	void Update () {
		switch(state){
		case State.WAITING_FOR_PLAYER:
			break;	
		case State.LOWER1:
			if(timer.Update()){
				platform.KinematicMove(target);
				CameraTraveling.GetInstance().Rumble(0.05f, 0.2f);
				state = State.LOWER2;
				// The stage platform is parented to the elevator before the second leg, so it is
				// carried down with the elevator from then on. The second leg aims at that
				// platform's current position and lasts 0.6 seconds times (stage + 1).
				stage.underneathPlatform.transform.parent = platform.transform;
				fromPosition = target;
				target = stage.underneathPlatform.transform.position;
				target.z = 0;
				target.x = fromPosition.x;
				timer.SetInterval(0.6f * (currentStage + 1));
			}else{
				platform.KinematicMove(Vector3.Lerp(fromPosition, target, Mathfx.Hermite(0, 1, timer.GetProgress())));
			}
			break;
		case State.LOWER2:
			if(timer.Update()){
				platform.KinematicMove(target);
				CameraTraveling.GetInstance().Rumble(0.05f, 0.2f);
				state = State.FIGHTING;
				timer.SetInterval(2.5f);
				stage.fightZone.BeginFight();
			}else{
				platform.KinematicMove(Vector3.Lerp(fromPosition, target, Mathfx.Hermite(0, 1, timer.GetProgress())));
			}
			break;
		case State.FIGHTING:
			// The fight must end before the 2.5-second timer is even polled, and only then does
			// the elevator move on.
			if(stage.fightZone.HasEnded()){
				if(timer.Update()){
					GoToNextFloor();
				}
			}
			break;
		case State.ENDED:
			break;
		}
	}
	
	/// <summary>
	/// Only fight zones that report being used are cancelled.
	/// </summary>
	public override void CancelUse(){
		Debug.Log("Cancel elevator use");
		foreach(Stage st in stages){
			if(st.fightZone.WasUsed()){
				st.fightZone.CancelUse();
			}
		}
	}
}
