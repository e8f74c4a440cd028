using System;
using UnityEngine;

/// <summary>
/// Per-scene singleton holding score, checkpoint state and hit effects.
/// </summary>
public class SceneInfo : MonoBehaviour {
    public Renderer[] timerRenderers;
	public Transform playerTransform;
	
	// How many lives the player has left
	public int lives = 1;
	
	// How many coins the player has collected
	public int coins = 0;
	
	public Transform collectibleTarget;			// HUD Where it should go when collected

    // Particules
    public GameObject bloodParticles;
    public GameObject bloodHit;
    public GameObject mechanicalParticles;
    
    
    public AudioClip splashClip;
    public AudioClip chainClip;
    
    // Stats
    public CheckPoint lastCheckpoint;
    public GameObject deathAnimation;
    

    // Stats extendend =
    public int seyCount = 0;			// How many seys the player collected
    public int killCount = 0;			// How many ennemies the player killed
    public int coinCount = 0;			// How many coins the player got
    public float levelTime = 0;			// The level time
    
    public int customCollectible;

    public AudioClip seyClip;

    public AudioClip fightBeginSound;
    public AudioClip fightEndSound;

    public AudioClip checkpointSound;
    public AudioClip levelEndSound;
    public AudioClip youDidItSound;
    
    // Checkpoint data
    int checkpointShurikenCount;
    int checkpointBombCount;
    
    public HitEffectInfo[] hitEffects;
    public HitEffectInfo[] weaponHitEffects;
    public GameObject defaultHitParticles;
    public AudioClip[] defaultHitSFX;
    
    static SceneInfo instance;
    public static int defaultLivesNumber = 4;
    
    public static bool updateLevelTime = true;

    public void ShowTimer(bool show)
    {
        foreach (Renderer r in timerRenderers)
        {
            r.enabled = show;
        }
    } 
    
    /**
     * Returns the singleton instance
     */
    public static SceneInfo GetInstance() 
    {
        if(instance == null) 
            instance = GameObject.FindObjectOfType(typeof(SceneInfo)) as SceneInfo;
        return instance;		
    }
    
    /**
      * Resets the info
      */
    public void ResetInfo() 
    {
        // Lives are left untouched so a reset inside a run keeps them.
        coins = 0;
        seyCount = 0;
        killCount = 0;
        seyCount = 0;
		killCount = 0;
		coinCount = 0;
		levelTime = 0;
		lastCheckpoint = null;
    }
    
    /*
     * Registers a checkpoint
     */ 
    public void OnCheckpointPassed(CheckPoint cp) {
        // Passing the same checkpoint again would overwrite the ammo snapshot, so it is ignored.
        if(cp == lastCheckpoint)
            return;
        
        // First notify all other checkpoints that we must forgot their past
        foreach (CheckPoint c in LevelLoader.GetInstance().GetCurrentLevel().checkpoints) {
            c.CommitUsedElements();
        }
        
        lastCheckpoint = cp;
        // Ammo is snapshotted here and restored on respawn by RestoreCheckpoints.
        checkpointShurikenCount = FightManager.GetInstance().GetSecondaryAmmo(Weapons.SHURIKEN);
        checkpointBombCount = FightManager.GetInstance().GetSecondaryAmmo(Weapons.CONTACT_BOMB);
    }

    /**
     * Restores anything that needs ot be restored to respawn
     * after player death ( Moving platforms for now )
     */
    public void RestoreCheckpoints() {
        foreach (CheckPoint c in LevelLoader.GetInstance().GetCurrentLevel().checkpoints) {
            c.RespawnElements();
        }

        FightManager.GetInstance().RestoreSecondaryWeapon(checkpointShurikenCount, checkpointBombCount);
    }
    
    public void GenerateHitFX(ElementMaterial mat, Vector3 position, Vector3 normal)
    {
		GenerateHitFX(mat, position, normal, Weapons.NONE);
	}

	public void GenerateHitFX(ElementMaterial mat, Vector3 position, Vector3 normal, Weapons weapon)
	{
		ElementMaterial matWanted = mat;
		// Stone only gives its own effect for axe or grappling hits; anything else uses the wood
		// effect.
		if(mat == ElementMaterial.Stone && weapon != Weapons.AXE && weapon != Weapons.GRAPPIN)
			matWanted = ElementMaterial.Wood;
			
    	int index = (int) matWanted;
    	// Effects are indexed by enum value; values past the array's end simply produce nothing.
    	if(index < hitEffects.Length)
    	{
    		hitEffects[index].Generate(position, normal);
    	}
    	
    	// FX sur l'arme
    	index = (int) weapon;
    	if(index < weaponHitEffects.Length)
    	{
    		// Weapon effects face the opposite way from the surface effect.
    		weaponHitEffects[index].Generate(position, -normal);
    	}
    }
	void Start() {
        // Place the collectible target at the top left corner of the view
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(0, Camera.main.pixelHeight, 0));
		
		collectibleTarget.position = ray.GetPoint(1);
		
		deathAnimation.SetActiveRecursively(false);

		
        // Start reclaims the instance and applies the default life count before resetting.
        instance = this;
		lives = defaultLivesNumber;
		ResetInfo();
	}
	
	
	/// <summary>
	/// Editor reset: sizes hitEffects to one entry per material, named after the enum, filling
	/// empty slots with defaults.
	/// </summary>
	void Reset()
	{
        int count = Enum.GetNames(typeof(ElementMaterial)).Length;
        if (hitEffects == null || hitEffects.Length != count) {
			hitEffects = new HitEffectInfo[count];
        }
        for (int i = 0; i < hitEffects.Length; i++) {
            if (hitEffects[i] == null)
                hitEffects[i] = new HitEffectInfo();
                
            hitEffects[i].name = Enum.GetName(typeof(ElementMaterial), i);
            if(hitEffects[i].particles == null)
            {
            	hitEffects[i].particles = defaultHitParticles;
            }
            if(hitEffects[i].SFX == null || hitEffects[i].SFX.Length <= 0)
            {
            	// Each entry gets its own array so later edits do not share the default one.
            	hitEffects[i].SFX = new AudioClip[defaultHitSFX.Length];
            	
            	// Copy !
            	for(int j = 0; j < defaultHitSFX.Length; j++)
            	{
            		hitEffects[i].SFX[j] = defaultHitSFX[j];
            	}
            }
        }
	}

	// Cache the transform
	Transform tempTransform;

    /**
     * Gets a temporary transform that is child of the level and at identity
     * Used by platforms to create their targets
     */
    public Transform GetTempTransform() 
    {
		// Created once, under the current level, so it is destroyed with that level.
		if(tempTransform == null)
		{
			GameObject go = new GameObject("TemporaryTransform");
			go.transform.parent = LevelLoader.GetInstance().GetCurrentLevel().transform;
	        go.transform.localPosition = Vector3.zero;
	        go.transform.localRotation = Quaternion.identity;
	        go.transform.localScale = Vector3.one;

	        tempTransform = go.transform;
		}
        return tempTransform;
    }
	
	
	void Update() {
		// Sets the level running time
		if(updateLevelTime)
			levelTime += Time.deltaTime;
	}
	
	[Serializable]
	public class HitEffectInfo
	{
		public string name;
		public RandomPile SFXRandom = new RandomPile();
		public AudioClip[] SFX;
		public GameObject particles;
		public bool rumbleCamera;
		
		public void Generate(Vector3 position, Vector3 normal)
		{
            if (SFX != null && SFX.Length > 0) {
                // SFX
                OneShotAudioSource.PlayOneShotAudio(SFX[SFXRandom.GetNextIndex(SFX.Length)], position);
            }
            
			if(particles != null)
			{
				GameObject go = Instantiate(particles) as GameObject;
				go.transform.position = position;
				go.transform.up = -normal;
			}			
			
			if(rumbleCamera)
				CameraTraveling.GetInstance().Rumble();
		}
	}
}
