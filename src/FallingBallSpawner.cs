/*
 * Spawns balls in batches of spawnCount, one ball each time the frequency timer fires, as children
 * of this object. Between batches it either waits on the pause timer or, with
 * spawnOnBallsDestroyed, waits until every ball it spawned has reported its destruction.
 */
using UnityEngine;

public class FallingBallSpawner : MonoBehaviour {
	public GameObject ballTemplate;
	public Transform ballOrigin;
	public float spawnFrequency = 1;
	public int spawnCount = 2;
	public float spawnPause = 3;
	
	public bool spawnOnBallsDestroyed;
	
	
	// private
	private int currentBallsCount;
	private int ballsToSpawn;
	
	private Timer spawnFrequencyTimer = new Timer();
	private Timer spawnPauseTimer = new Timer();
	

	// Use this for initialization
	void Start () {
		currentBallsCount = 0;
		spawnFrequencyTimer.SetInterval(spawnFrequency);
		spawnPauseTimer.SetInterval(spawnPause);
		StartSpawn();
	}
	
	void OnFallingBallDestroyed() {
		// Clamped at zero so an extra destroy message cannot push the count negative and hold back
		// the next batch.
		currentBallsCount = Mathf.Max(0, currentBallsCount-1);
		if (spawnOnBallsDestroyed && currentBallsCount <= 0) {
			StartSpawn();
		}
	}
	
	void StartSpawn() {
		ballsToSpawn = spawnCount;
		spawnFrequencyTimer.ReStart();
	}

	
	// Update is called once per frame
	void Update () {
		if (ballsToSpawn > 0) {
			if (spawnFrequencyTimer.Update()) {
				SpawnBall();
				ballsToSpawn--;
				// The pause timer starts only after the last ball of a batch is out; in
				// destroy-driven mode the pause timer is never used.
				if (ballsToSpawn <= 0 && !spawnOnBallsDestroyed) {
					spawnPauseTimer.ReStart();
				}
			}
		}
		else if (!spawnOnBallsDestroyed) {
			if (spawnPauseTimer.Update()) {
				StartSpawn();
			}
		}
	}
	
	void SpawnBall() {
		GameObject ball = (GameObject)Instantiate(ballTemplate, ballOrigin.position, Quaternion.identity);
		// Under the spawner, so the ball goes with its level.
		ball.transform.parent = transform;
		ball.GetComponent<FallingBall>().spawner = this.gameObject;
		currentBallsCount++;
	}
}
