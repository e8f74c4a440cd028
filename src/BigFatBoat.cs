/*
 * Runs a boss boat as a looping state machine: Update moves the boat and fires for the current
 * STATUS, and DoAction sets up the timers, position and cannons of each new state before recording
 * it. The loop runs APPEARING_BG, TRAVELING_BG, DISAPPEARING_BG, TRAVELLING_FG and back to
 * APPEARING_BG. OnTriggerEnter starts the loop once through Go. OnHit can cut into any state and
 * switch to DYING.
 */
using UnityEngine;

public class BigFatBoat : Element {
	
	public BigFatBoatCannon[] cannons;
	
	public ProgressBar lifeBar;
	
	public int maxHealth = 2;
	private int health;
	
	public Cutscene endCutscene;
	
	// Position du bateau
	public Transform boatTransform;
	
	public GameObject deathParticles;
	
	/// <summary>
	/// Paces each phase: DoAction sets its interval, Update ends the phase when timer.Update()
	/// returns true, and its GetProgress drives the eased moves. fireTimer separately paces shots.
	/// </summary>
	Timer timer = new Timer();
	Timer fireTimer = new Timer();
	public enum STATUS {NONE=0, IDLE, APPEARING_BG, TRAVELING_BG, DISAPPEARING_BG, TRAVELLING_FG, DYING, DEAD};
	
	private STATUS currentStatus = STATUS.NONE;
	
	// Targets
	public Transform appearTarget;			// Position lorsqu'il tire a l'arriere plan
	public Transform appearOrigin;			// Position a la premiere approche
	public Transform outOfViewTarget;		// Position où il va...
	public Transform fgTarget1;				// Position du fg1
	public Transform fgTarget2;				// Position du fg2
	public Transform[] canonOrigins;		// Les points d'origine des cannons
	/// <summary>
	/// Picks which entry of canonOrigins each far shot starts from, with an index below
	/// canonOrigins.Length.
	/// </summary>
	RandomPile canonOriginsRamdom = new RandomPile();
	
	// Parallaxing
	public Animation bgAnimation;			// Animation contenant le travelling
	public Transform bgTarget;
	
	/// <summary>
	/// Start point of the current eased move, captured when a phase begins so the Lerp has a fixed
	/// start.
	/// </summary>
	private Vector3 origin = Vector3.zero;
	
	// Projectiles
	public BigFatBoatProjectile farProjectile;
	public Projectile upProjectile;
	
	public Transform upLaunchOrigin;
	public ParticleEmitter smokeParticles;
	
	public GameObject farProjectileLaunchFX;
	
	/// <summary>
	/// Makes only the first background pass mark the boss as used and show the life bar; Go sets it
	/// back to true.
	/// </summary>
	private bool firstAppearing = true;
	void Start () {
		farProjectile.gameObject.SetActiveRecursively(false);
		upProjectile.gameObject.SetActiveRecursively(false);
		
		health = maxHealth;
		deathParticles.SetActiveRecursively(false);
		
		farProjectileLaunchFX.SetActiveRecursively(false);
	}
	void DoAction(STATUS st)
	{
		switch(st)
		{
			case STATUS.APPEARING_BG:
				boatTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
				timer.SetInterval(6);
				
				boatTransform.position = appearOrigin.position;
				origin = boatTransform.position;
				
				break;
				
			case STATUS.TRAVELING_BG:
				foreach(BigFatBoatCannon cannon in cannons)
				{
					cannon.StartCannon();
				}
				
				// Disable maintenant plus de collider et en début que le boss est battable
				if(firstAppearing)
				{
					firstAppearing = false;
					OnUsed();
					// The bar is emptied, placed, then filled, so it appears showing full health
					// when the fight begins.
					lifeBar.SetProgress(0);
					lifeBar.Place();
					lifeBar.SetProgress(1);
				}
				fireTimer.SetInterval(0.6f);
				boatTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
				timer.SetInterval(bgAnimation.clip.length);
				bgAnimation.Play();
				break;
				
			case STATUS.DISAPPEARING_BG:
				boatTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
				timer.SetInterval(6);
				origin = boatTransform.position;
				// Arrete les cannons !
				foreach(BigFatBoatCannon cannon in cannons)
				{
					cannon.DisableCannon();
				}
				break;
				
			case STATUS.TRAVELLING_FG:
				timer.SetInterval(10);
				fireTimer.SetInterval(0.15f);
				// A random progress between 0 and 0.9 shifts the timing of the first 0.15 s
				// foreground shot on each pass.
				fireTimer.SetProgress(Random.Range(0f, 0.9f));
				boatTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
				boatTransform.position = fgTarget1.position;
				
				// Premier decalage du tir
				tfgCurrent = 0;
				// Random.Range with ints excludes the upper bound, so this is 5 to 12: the index
				// of the one foreground shot that is skipped.
				tfgFirstMiss = Random.Range(5, 13);
				break;
			
			case STATUS.DYING:
				deathParticles.SetActiveRecursively(true);
				endCutscene.StartCutscene();
				foreach(BigFatBoatCannon cannon in cannons)
				{
					cannon.DisableCannon();
				}
				smokeParticles.emit = true;
				break;
			
			default:
				break;
				
		}
		
		currentStatus = st;
	}
	
	void FireFarProjectile()
	{	
		// This local is the chosen muzzle transform and hides the origin field used for the eased
		// moves.
		Transform origin = canonOrigins[canonOriginsRamdom.GetNextIndex(canonOrigins.Length)];
		
		GameObject go = Instantiate(farProjectile.gameObject) as GameObject;
		TransformUtils.SetParentAndResetLocalTransform(go.transform, this.transform);
		// The templates were switched off in Start, and so are their copies until here.
		go.SetActiveRecursively(true);
		
		go.GetComponent<BigFatBoatProjectile>().Launch(origin.position, origin.forward);
		
		go = Instantiate(farProjectileLaunchFX) as GameObject;
		go.transform.parent = boatTransform;
		// Parented to the hull so the flash follows the boat, and set 1 unit toward -z from the
		// muzzle.
		go.transform.position = origin.position + new Vector3(0, 0, -1f);
		go.SetActiveRecursively(true);
	}
	
	public void OnHit()
	{
		// Hits count only while the player is alive and the boss is not yet dying.
		if(PlayerManager.GetInstance().IsPlayerDead()
			|| health <= 0
			|| currentStatus == STATUS.DYING
			|| currentStatus == STATUS.DEAD)
			return;
		
		health--;
		// With maxHealth 2, the first hit sets the bar to 0.5 and the second sets it to 0 and
		// starts DYING.
		lifeBar.SetProgress((float)health / maxHealth);
		if(health <= 0)
		{
			// DIE
			DoAction(STATUS.DYING);
		}
	}
	
	void Go()
	{
		// Sets the state directly instead of calling DoAction, so the first approach eases over 3
		// s from where the boat already stands, not from appearOrigin.
		currentStatus = STATUS.APPEARING_BG;
		origin = boatTransform.position;
		
		timer.SetInterval(3);
		
		firstAppearing = true;
	}
	// Start !
	void OnTriggerEnter(Collider other)
	{
		// Turning the trigger off lets the fight start only once.
		collider.enabled = false;
		Go();
	}
		
	int tfgFirstMiss, tfgCurrent;
	
	void Update () {
		switch(currentStatus)
		{
			case STATUS.NONE:
				break;
			
			case STATUS.APPEARING_BG:
				
				if(timer.Update())
				{
					// Snaps to the exact target, because the last eased frame may stop short of
					// progress 1.
					boatTransform.position = appearTarget.position;
					DoAction(STATUS.TRAVELING_BG);
				}
				else
				{
					boatTransform.position = Vector3.Lerp(origin, appearTarget.position, Mathfx.Hermite(0, 1, timer.GetProgress()));
				}
				
				break;
			
			case STATUS.TRAVELING_BG:
				
				
				if(fireTimer.Update())
				{
					FireFarProjectile();
				}
				
				// Moves 5 * deltaTime of the remaining distance each frame, about 8% at 60 fps, so
				// the boat trails bgTarget smoothly.
				boatTransform.position = Vector3.Lerp(boatTransform.position, bgTarget.position, Time.deltaTime * 5);
				if(timer.Update())
				{
					DoAction(STATUS.DISAPPEARING_BG);
				}
				
				break;
				
			case STATUS.DISAPPEARING_BG:
				
				if(timer.Update())
				{
					boatTransform.position = outOfViewTarget.position;
					DoAction(STATUS.TRAVELLING_FG);
				}
				else
				{
					boatTransform.position = Vector3.Lerp(origin, outOfViewTarget.position, Mathfx.Hermite(0, 1, timer.GetProgress()));
				}
				
				break;
			
			case STATUS.TRAVELLING_FG:
				if(timer.Update())
				{
					// This snap is replaced at once, because APPEARING_BG moves the boat to
					// appearOrigin.
					boatTransform.position = fgTarget2.position;
					DoAction(STATUS.APPEARING_BG);
				}
				else
				{
					boatTransform.position = Vector3.Lerp(fgTarget1.position, fgTarget2.position, Mathfx.Hermite(0, 1, timer.GetProgress()));
					
					// The && short-circuit keeps fireTimer still for the first 28% of the 10 s
					// pass (2.8 s). After that it fires every 0.15 s.
					if(timer.GetProgress() > 0.28f && fireTimer.Update())
					{
						// Skips exactly one tick: with tfgFirstMiss 7, tick 7 launches nothing,
						// and ticks 0 to 6 and 8 onward fire.
						if(tfgCurrent < tfgFirstMiss || tfgCurrent >= tfgFirstMiss + 1)
						{
							// Launch à la hauteur du boat !
							GameObject go = Instantiate(upProjectile.gameObject) as GameObject;
							go.transform.parent = this.transform;
							go.SetActiveRecursively(true);
							Vector3 upOrig = upLaunchOrigin.position;
							// Flattens the launch point onto the z = 0 plane.
							upOrig.z = 0;
							go.GetComponent<Projectile>().Launch(null, upOrig, upLaunchOrigin.forward);
						}
						
						tfgCurrent++;
					}
				}
				
				break;
			
			case STATUS.DYING:
				// Tombe le bateau en rotation
				boatTransform.position += new Vector3(0.5f, -1, 0) * Time.deltaTime * 10; // Déplacement relatif
				boatTransform.RotateAround(Vector3.forward, -0.03f * Time.deltaTime);
				break;
				
			default:
				break;
		}
	}
	
	/// <summary>
	/// Only removes the life bar. currentStatus is left unchanged.
	/// </summary>
	public override void CancelUse ()
	{
		Debug.Log("Big fat boat : cancel use.");
		Destroy(lifeBar.gameObject);
	}
}
