/*
 * Runs an arena fight: when the player enters, it closes the zone, plays the start sound and,
 * after a short delay, launches the waves one at a time, ending with a victory sequence. Each Wave
 * spawns one enemy per enemy group at its start, and a replacement from the same group whenever
 * one dies, until that group's count is reached. Enemies report deaths through
 * EnemyKilledInFightZone with their group index. Kills that arrive before the first wave is
 * launched are held in pendingKillCount and credited to the first wave.
 */
using UnityEngine;
using System.Collections;

public class FightZone : Element {
	[System.Serializable]
	public class Wave {
		public WaveType type;
		public WaveEnemies[] enemies;

		public int maxCountOnScreen = 3;
		
		public int killCount;
		int preKillCount; // enemy that have been destoyed when before we re-begin from previously armed manager
		// if prekillcount comes from the previous beginning, wave will not been launched because killcount will
		// not be equal to totalEnemies
		
		int totalEnemies;
		
		FightZone fightZone;
		
		/// <summary>
		/// Caps the carried kills at the wave size, so 5 pending kills on a 3-enemy wave give 3,
		/// and the wave counts as finished.
		/// </summary>
		public void SetPreBeginKillCount(int kc) {
			GetTotalEnemies();
			
			preKillCount = kc;
			if (preKillCount > totalEnemies) {
				preKillCount = totalEnemies;
			}
		}
		
		public void Setup(FightZone f) {
			fightZone = f;
			
			foreach (WaveEnemies we in enemies) {
				we.Setup();
			}
		}
		
		public int GetTotalEnemies() {
			totalEnemies = 0;
			foreach (WaveEnemies we in enemies) {
				totalEnemies += we.count;
			}
			
			return totalEnemies;
		}
		
		public bool IsFinished() {
			// Needs an exact match, which is why carried kills are capped at totalEnemies.
			return (killCount + preKillCount == totalEnemies);
		}

		public void Start() {
			// Folds the carried kills into killCount and clears them so IsFinished does not count
			// them twice.
			killCount = preKillCount;
			preKillCount = 0;
			
			GetTotalEnemies();
			// One coroutine per group: each group starts with a single live enemy, and more come
			// only through OnEnemyKilled.
			for (int i = 0; i < enemies.Length; i++) {
				fightZone.StartCoroutine(Spawn(i));
			}
		}
		
		public void OnEnemyKilled(int enemyId) {
			killCount++;
			fightZone.StartCoroutine(Spawn(enemyId));
		}
		
		public IEnumerator Spawn(int enemyId) {
			
			WaveEnemies we = enemies[enemyId];
			if (we != null) {
				if (we.spawnedCount < we.count) {
					// Counted before the wait below, so a queued spawn already reserves its place
					// in the group.
					we.spawnedCount++;
						
					Transform spawnPoint = we.GetSpawnPoint();
					
					float height = 3;
					float width = 1;
					
					// Three downward probes 1 unit apart start 3 units above the spawn point and
					// reach 6 units, covering the ground around it.
					Ray[] rays = new Ray[3];
					rays[0] = new Ray((spawnPoint.position + (new Vector3(-width, height, 0))), Vector3.down);
					rays[1] = new Ray((spawnPoint.position + (new Vector3(0, height, 0))), Vector3.down);
					rays[2] = new Ray((spawnPoint.position + (new Vector3(width, height, 0))), Vector3.down);
					
					// trying to spawm, but an other enemy is just beneath the spawnpoint.
					// so, try again...
					bool enemyBeneath = false;
					while (true) {
						enemyBeneath = false;
						foreach(Ray ray in rays) {
							RaycastHit hit;
							
							if (Physics.Raycast(ray, out hit, height * 2, 1 << LayerMask.NameToLayer("Ennemy"))) {
								Enemy nmy = hit.rigidbody.gameObject.GetComponent<Enemy>();
								// Seaweed does not block a spawn; the next probe is tested
								// instead.
								if (nmy != null && nmy.GetType() == typeof(Seaweed)) continue;
								
								enemyBeneath = true;
								break;
							}
						}
						if (enemyBeneath) {
							// Wait one frame and probe again, until all three probes are clear.
							yield return 0;
						}
						else {
							break;
						}
					}
					
					GameObject go = (GameObject)Instantiate(we.template.gameObject);
					go.transform.parent = fightZone.transform;
					go.transform.position = spawnPoint.position;
					
					// hm quite hardly dependant..
					Enemy enemy = go.GetComponent<Enemy>();
					enemy.fightZone = fightZone;
					// The index lets this enemy's death report trigger the replacement spawn for
					// its own group.
					enemy.fightZoneIndex = enemyId;
					// The template was switched off in Setup, and so is its copy until here.
					go.SetActiveRecursively(true);
				}
			}
		}

	}
	
	[System.Serializable]
	public class WaveEnemies {
		public bool preSpawned;
		public Enemy template;
		public Transform spawnPoint;
		public int count = 1;
		public int spawnedCount;
		
		public Transform GetSpawnPoint() {
			if (spawnPoint == null) return template.transform;
			return spawnPoint;
		}
		
		public void Setup() {
			if (!preSpawned) {
				// Pre-spawned groups keep the count from their spawn in FightZone.Start, so that
				// spawn counts toward the group's total.
				spawnedCount = 0;
			}
			template.gameObject.SetActiveRecursively(false);
		}
	}
	
	public enum WaveType {
		ONCE,
		CONTINUOUS
	}

  	public GameObject collisionZone;
  
 	public bool showFX = true;
 	public bool useCustomBoundaries = true;
 	public EditableLevel.CameraBoundaries cameraBoundaries;
  	public GameObject beginningFX;
  	public GameObject endFX;

	public Wave[] waves;
	
	int currentWave = -1;
	
	bool activated = false;
	bool firstWaveLaunched;
	
	bool ended;
	
	int totalCount;
	int killCount;
	
	int pendingKillCount;
	
	public bool HasEnded() {
		return ended;
	}
  
	void Start() {
		activated = false;
		firstWaveLaunched = false;
		ended = false;
	    collisionZone.SetActiveRecursively(false);
		
		beginningFX.SetActiveRecursively(false);
	    endFX.SetActiveRecursively(false);
	    
	    totalCount = 0;
	    killCount = 0;
	    foreach (Wave w in waves) {
			w.Setup(this);
			for (int i = 0; i < w.enemies.Length; i++) {
		    	WaveEnemies we = w.enemies[i];
				
				we.template.gameObject.SetActiveRecursively(false);

		    	totalCount += we.count;
			
				// Pre-spawned groups place their first enemy at start, before the fight begins.
				if (we.preSpawned) {
					StartCoroutine(w.Spawn(i));
				}
		    }
	    }
	    
	}

	void OnTriggerEnter(Collider trigger) {
		// ended blocks a second start once the fight has been won.
		if (!activated && !ended && trigger.gameObject.layer == LayerMask.NameToLayer("Player")) {
			BeginFight();
		}
	}
	
	public void BeginFight() {
		OnUsed();
		
		currentWave = -1;
		activated = true;
		
		collisionZone.SetActiveRecursively(true);
		ended = false;
		beginningFX.SetActiveRecursively(false);
	    endFX.SetActiveRecursively(false);
	    
	    killCount = 0;
	    
	    foreach (Wave w in waves) {
	    	// Setup runs again so groups that are not pre-spawned restart their spawn counts.
	    	w.Setup(this);
			for (int i = 0; i < w.enemies.Length; i++) {
			    	WaveEnemies we = w.enemies[i];
					we.template.gameObject.SetActiveRecursively(false);
			}
		}
  		
  		OneShotAudioSource.PlayOneShotAudio(SceneInfo.GetInstance().fightBeginSound, Vector3.zero);
	    
	    if (showFX) {
	    }
		if (useCustomBoundaries) {
    		CameraTraveling.GetInstance().SetCustomBoundaries(cameraBoundaries);
    	}
    	
    	StartCoroutine("_BeginFight");
	}
	
	IEnumerator _BeginFight() {
		yield return new WaitForSeconds(0.7f);
		
		// Kills made before this point, such as those of pre-spawned enemies, come in through
		// pendingKillCount.
		killCount = pendingKillCount;
	    pendingKillCount = 0;
	    
	    // check if current wave was already ended (if player died during last ennemy death)
		if (waves.Length > 0) {
			waves[0].killCount = 0;
			waves[0].SetPreBeginKillCount(killCount);
			
			// there is enough killcount for one or more waves
			if (waves[0].IsFinished()) {
				// Moving currentWave to 0 makes LaunchNextWave below skip wave 0 and start wave 1,
				// or end the fight if there is no wave 1.
				currentWave++;
			}
		}
		
		firstWaveLaunched = true;
		LaunchNextWave();
	}
	
	IEnumerator EndFight() {
		if (showFX) {
			TimeScaleUtils.GetInstance().ScaleTimeFor(0.3f, 0.4f);
		}
		
		OneShotAudioSource.PlayOneShotAudio(SceneInfo.GetInstance().fightEndSound, Vector3.zero);
		
		activated = false;
		firstWaveLaunched = false;
		ended = true;
		
		yield return new WaitForSeconds(1);
		
		if (showFX) {
	    }
	    
	    if (useCustomBoundaries) {
	    	CameraTraveling.GetInstance().DisableCustomBoundaries();
	    }

	    collisionZone.SetActiveRecursively(false);
	}
	
	void LaunchNextWave() {
		currentWave++;
		
		// Also reached at once when waves is empty, so such a zone ends as soon as it begins.
		if (currentWave >= waves.Length) {
			// Current fight is complete : Victory !
			StartCoroutine("EndFight");
		}
		else {
			Wave wave = waves[currentWave];
			wave.Start();
		}
	}
	
	public  void EnemyKilledInFightZone(Enemy deadEnemy, int enemyIndex) {
		// Deaths outside an active, launched fight are only counted here, for _BeginFight to
		// credit.
		if (!activated || !firstWaveLaunched) {
			pendingKillCount++;
			return;
		}
		
		if (currentWave >= 0 && currentWave < waves.Length) {
			killCount++;
			Wave wave = waves[currentWave];
			
			wave.OnEnemyKilled(enemyIndex);
			if (wave.IsFinished()) {
				LaunchNextWave();
			}
		}
	}
		
	public override void CancelUse() {
		Debug.Log("Fight zone : cancel use.");
		// there can ! be already deads ennemies but no way to restore the fightzone
		SceneInfo.GetInstance().killCount -= (killCount + pendingKillCount);
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin) {
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal) {
	}
}
