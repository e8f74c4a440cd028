using System.Collections;
using UnityEngine;


public class FightManager : MonoBehaviour
{
	[System.Serializable]
	public class SecondaryWeaponStatus
	{
		public Weapons type;
		
		public SecondaryWeapon template;

		public int ammunition = 20;
		
		public float lastLaunchTime = 0.0f;
		
		public float frequency = 0.15f;
	
		public bool infiniteAmmunition = false;
	}
	
	public SecondaryWeaponStatus[] secondaryWeapons;
	
	public SoundBankPlayer soundBank;
	
	static FightManager instance;
	
	public AxeManager axeManager;
	
	// Masks to determine "targetable" objects (ohh so much faster than searching tags !)
	public LayerMask ennemyMask;
	public LayerMask playerMask;
	
	public string[] comboAnimations;
	public float[] comboAnimationSpeed;
	
	public string[] grappinComboAnimations;
	public float[] grappinComboAnimationSpeed;
	
	private string[] currentComboAnimations;
	private float[] currentComboAnimationSpeed;
	
	public CharacterControls controls;
	
	public Transform secondaryLaunchOrigin;
	
	private SecondaryWeaponStatus currentSecondaryWeapon;
	
	public Animation playerAnimation;
	
	public HitTargetManager targetManager;
	
	private bool comboRunning;
	
	private bool attachedToGrappin;
	
	// Set when the running combo must be interrupted (player died)
	private bool stopCombo;
	
	
	//-----------------------------------------------------------------------------
	///<summary>
	///	Retrieves the fight manager instance
	///</summary>
	///<returns>
	///	Instance
	///</returns>
	//-----------------------------------------------------------------------------
	public static FightManager GetInstance()
	{
		if ( instance == null )
		{
			instance = ( FightManager )FindObjectOfType( typeof( FightManager ) );
		}
		return instance;
	}
	
	
	// Change animations according to grappin status
	public void OnAttachedToGrappin( bool attached )
	{
		attachedToGrappin = attached;
		if ( attachedToGrappin )
		{
			currentComboAnimations = grappinComboAnimations;
			currentComboAnimationSpeed = grappinComboAnimationSpeed;
		}
		else
		{
			currentComboAnimations = comboAnimations;
			currentComboAnimationSpeed = comboAnimationSpeed;
		}
	}
	
	
	/// <summary>
	/// Plays combo steps in order; each step waits at least 0.55 s and moves on only if primary
	/// attack was pressed during it.
	/// </summary>
	private IEnumerator StartCombo()
	{
		// Captured at start so switching grappling state mid-combo ends it instead of playing the
		// other animation set.
		bool grappin = attachedToGrappin;
		
		int comboIndex = 0;
		
		Timer animationEndTimer = new Timer();
		
		while ( comboIndex < currentComboAnimations.Length )
		{
			// Each time we go back to a childAttack 0, we play first sound of game
			if ( comboIndex == 0 )
			{
				soundBank.PlaySound( "Attack" );
			}
			else if ( comboIndex == 1 )
			{
				soundBank.PlaySound( "Attack2" );
			}
			else
			{
				soundBank.PlaySound( "Attack3" );
			}
			
			string animName = currentComboAnimations[ comboIndex ];
			
			playerAnimation[ animName ].layer = 1;
	
			playerAnimation[ animName ].speed = currentComboAnimationSpeed[ comboIndex ];
	
			playerAnimation[ animName ].wrapMode = WrapMode.Once;
			
			// Avoid pops..
		    playerAnimation.Stop( animName );
			playerAnimation.CrossFade( animName, 0.1f );
			
			// Use animation length to correction some jump discontinuities in animations..
			float animationLength = playerAnimation[ animName ].length / currentComboAnimationSpeed[ comboIndex ];

			// Wait for the end of the animation
			float animationDelay = 0.55f;
			
			animationEndTimer.SetInterval( animationDelay );
			animationEndTimer.ReStart();
			
			bool playerHasFired = false;
			
			while ( !animationEndTimer.Update() )
			{
				// This code will be called every time end of waiting time is not reached
				yield return 0;
				
				if ( controls.primaryAttack )
				{
					playerHasFired = true;
	            }
				
				// If controller is attached to grappin : make sure we don't use a wrong combo (grappin start with no input)
				if ( stopCombo || grappin != attachedToGrappin )
				{
					break;
				}
				
				// With a press queued, the next step starts at 75% of the scaled clip length, not
				// waiting for the full delay.
				if ( playerHasFired && animationEndTimer.GetElapsedTime() > 0.75f * animationLength )
				{
					break;
				}
			}
			
			// No press during the step, death, or a grappling change ends the combo.
			if ( stopCombo || grappin != attachedToGrappin || !playerHasFired )
			{
				// We wanted to do a combo but key wasn't pressed : stop.
				break;
			}
			 
			comboIndex ++;
		}
		
		// Both flags are reset here so a later Fight call can start a new combo.
		comboRunning = false;
		stopCombo = false;
	}
	
	
	/// <summary>
	/// Ignored while a combo runs; the hammer attack does not mark a combo as running.
	/// </summary>
	public void Fight( bool hammer )
	{
		if ( !comboRunning )
		{
			stopCombo = false;
			
			if ( hammer )
			{
				axeManager.HammerTime();
			}
			else
			{
				// No need to reference coroutine, it is not interruptible
				comboRunning = true;
				StartCoroutine( "StartCombo" );
			}
		}
		
	}
	
	
	public bool IsAttacking()
	{
		return comboRunning;
	}
	
	
	private SecondaryWeaponStatus GetSecondaryWeaponStatus( Weapons type )
	{
		foreach ( SecondaryWeaponStatus w in secondaryWeapons )
		{
			if ( w.type == type )
			{
				return w;
			}
		}
		return null;
	}
	
	
	private void SetSecondaryWeapon( Weapons type )
	{
		currentSecondaryWeapon = GetSecondaryWeaponStatus( type );
	}
	
	
	public int GetSecondaryAmmo( Weapons type )
	{
		foreach ( SecondaryWeaponStatus w in secondaryWeapons )
		{
			if ( w.type == type )
			{
				return w.ammunition;
			}
		}
		return 0;
	}
	
	
	// Resets counters for remaining uses of secondary weapons
	public void ResetSecondaryWeapon( int shuriken_number, int bomb_number )
	{
		foreach ( SecondaryWeaponStatus w in secondaryWeapons )
		{
			if ( w.type == Weapons.SHURIKEN )
			{
				w.ammunition = shuriken_number;
			}
			else if ( w.type == Weapons.CONTACT_BOMB )
			{
				w.ammunition = bomb_number;
			}
			else
			{
				w.ammunition = 0;
			}
			
			if ( w.infiniteAmmunition )
			{
				w.infiniteAmmunition = false;
			}
			
			
			w.lastLaunchTime = 0f;
		}
		
		// bomb first if so
		if ( bomb_number > 0 )
		{
			SetSecondaryWeapon( Weapons.CONTACT_BOMB );
		}
		else
		{
			SetSecondaryWeapon( Weapons.SHURIKEN );
		}
	}
	
	
	// Checkpoint restore : restores shuriken and bomb counts, keeps a weapon with infinite ammunition selected
	public void RestoreSecondaryWeapon( int shuriken_number, int bomb_number )
	{
		bool foundInfiniteAlternative = false;
		Weapons infiniteWeaponType = Weapons.SHURIKEN;
		
		foreach ( SecondaryWeaponStatus w in secondaryWeapons )
		{
			if ( w.type == Weapons.SHURIKEN )
			{
				w.ammunition = shuriken_number;
			}
			else if ( w.type == Weapons.CONTACT_BOMB )
			{
				w.ammunition = bomb_number;
			}
			else if ( w.infiniteAmmunition )
			{
				foundInfiniteAlternative = true;
				
				infiniteWeaponType = w.type;
			}
			
			w.lastLaunchTime = 0f;
		}
		
		// An infinite weapon other than shuriken or bomb takes priority over the counts.
		if ( foundInfiniteAlternative )
		{
			SetSecondaryWeapon( infiniteWeaponType );
		}
		// bomb first if so
		else if ( bomb_number > 0 )
		{
			SetSecondaryWeapon( Weapons.CONTACT_BOMB );
		}
		else
		{
			SetSecondaryWeapon( Weapons.SHURIKEN );
		}
	}
	
	
	public Weapons GetCurrentSecondaryWeaponType()
	{
		if ( currentSecondaryWeapon != null )
		{
			return currentSecondaryWeapon.type;
		}
		
		return Weapons.NONE;
	}
	
	
	public bool IsSecondaryAmmunitionInfinite()
	{
		if ( currentSecondaryWeapon != null )
		{
			return currentSecondaryWeapon.infiniteAmmunition;
		}
		
		return false;
	}
	
	
	public int GetCurrentSecondaryAmmunition()
	{
		if ( currentSecondaryWeapon != null )
		{
			return currentSecondaryWeapon.ammunition;
		}
		
		return 0;
	}
	
	
	// Default quantity
	public void AddSecondaryAmmunition( Weapons type, int count )
	{
		AddSecondaryAmmunition( type, count, false );
	}
	
	
	// Quantity defined (no default ammunition for this weapon, [lets suppose bomb]) : only set up
	public void AddSecondaryAmmunition( Weapons type, int count, bool infinite )
	{
		// Weapons enum order sets priority: a pickup of equal or higher value is selected, and any
		// pickup while no weapon is selected yet.
		if ( currentSecondaryWeapon == null || type >= currentSecondaryWeapon.type )
		{
			SetSecondaryWeapon( type );
		}
		
		SecondaryWeaponStatus status = GetSecondaryWeaponStatus( type );
		if ( status != null )
		{
			status.ammunition += count;
			// Each pickup overwrites the infinite flag, so a plain pickup turns infinite
			// ammunition off.
			status.infiniteAmmunition = infinite;
		}
	}
	
	
	public bool SecondaryFight()
	{
		// Falls back to shuriken when no weapon is selected; returns false if that type is not
		// configured.
		if ( currentSecondaryWeapon == null )
		{
			SetSecondaryWeapon( Weapons.SHURIKEN );
			
			if ( currentSecondaryWeapon == null )
			{
				Debug.LogWarning( "Could not find usable secondary weapon." );
				return false;
			}
		}
		
		// Fires only with ammunition left and when more than frequency seconds have passed since
		// the last launch.
		if ( currentSecondaryWeapon.ammunition > 0 && Time.time - currentSecondaryWeapon.lastLaunchTime > currentSecondaryWeapon.frequency )
		{
			Vector3 shootVector = secondaryLaunchOrigin.position;
			// The template itself is moved and set before cloning, so the clone copies that
			// position and direction.
			currentSecondaryWeapon.template.transform.position = shootVector;
			
			currentSecondaryWeapon.template.launchDirection = Mathf.Sign( secondaryLaunchOrigin.right.x );
			
			Instantiate( currentSecondaryWeapon.template );
			currentSecondaryWeapon.lastLaunchTime = Time.time;
			
			// Ready to be updated
			
			if ( currentSecondaryWeapon.infiniteAmmunition )
			{
				// Infinite weapons are refilled on each shot so the count never reaches zero.
				currentSecondaryWeapon.ammunition = 2000;
			}
			else
			{
				currentSecondaryWeapon.ammunition --;
			}
			
			// An emptied non-shuriken weapon falls back to shuriken.
			if ( currentSecondaryWeapon.ammunition <= 0 && currentSecondaryWeapon.type != Weapons.SHURIKEN )
			{
				SetSecondaryWeapon( Weapons.SHURIKEN );
			}
			
			return true;
		}
		
		return false;
	}
	
	
	public void OnPlayerDied()
	{
		// Force next animation !
		comboRunning = false;
		stopCombo = true;
	}
	
	
	/// <summary>
	/// parameter indexes axeManager.axes; hits are only processed while that axe is Idle (in hand).
	/// </summary>
	private void AnimationHit(int parameter)
	{
		// CHeck that hit can be active
		Axe axe = axeManager.axes[parameter];
		if ( axe.state != AxeState.Idle )
		{
			return;
		}
		
		// parameter define the event id
		// Retrieve direction using parameter
		RaycastHit hit;
		
		Ray ray = axe.GetRay();
		
		// Start by checking if we hit more than one guy
		Element element1 = null;
		Element element2 = null;
		Element element3 = null;
		
		// Avoid hitting 2 times the same target
		ArrayList previousHits = new ArrayList();
		
		if ( Physics.Raycast( ray, out hit, axe.axeHeight, playerMask.value ) )
		{
			// Compute the hit direction using difference in distances multiplied with vector
			Vector3 direction = ray.direction;
			direction.Normalize();
			
			GameObject otherGo;
			
			// If hit collider owns a rigidbody : we force animation on rigidbody (on such case, rigidbody for axes are not separated)
	        if ( hit.rigidbody != null )
			{
				otherGo = hit.rigidbody.gameObject;
			}
			else
			{
				otherGo = hit.transform.gameObject;
			}
			
			element1 = targetManager.HitElement( otherGo, direction, hit.point, 2, Weapons.AXE, WeaponHitOrigin.PLAYER );
			
			if ( element1 != null )
			{
				previousHits.Add( element1 );
			}
			
			// Handle kill sound
			if ( element1 is Enemy )
			{
				Enemy enemy = ( Enemy )element1;
				if ( enemy.health <= 0 )
				{
					gameObject.SendMessage( "OnPlayerKilledEnnemy", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		
		// Cast 3 rays (base + right + left)
		Ray ray2 = ray;
		Ray ray3 = ray;
		
		float spreadAngle = 15.0f;
		
		// Two more rays, 15 degrees either side of the first, widen the hit arc in the XY plane.
		Quaternion spreadQuaternion = Quaternion.AngleAxis( spreadAngle, Vector3.back );
		
		ray2.direction = spreadQuaternion * ray2.direction;
		
		spreadQuaternion = Quaternion.AngleAxis( -spreadAngle, Vector3.back );
		ray3.direction = spreadQuaternion * ray3.direction;
		
		if ( Physics.Raycast( ray2, out hit, axe.axeHeight, playerMask.value ) )
		{
			// Compute the hit direction using difference in distances multiplied with vector
			Vector3 direction = ray2.direction;
			direction.Normalize();
			
			GameObject otherGo;
			
			// If hit collider owns a rigidbody : we force animation on rigidbody (on such case, rigidbody for axes are not separated)
	        if ( hit.rigidbody != null )
			{
				otherGo = hit.rigidbody.gameObject;
			}
			else
			{
				otherGo = hit.transform.gameObject;
			}
			
			element2 = targetManager.HitElement( otherGo, direction, hit.point, 2, Weapons.AXE, WeaponHitOrigin.PLAYER, previousHits );
			
			if ( element2 != null )
			{
				previousHits.Add( element2 );
			}
			
			// Handle kill sound
			if ( element2 is Enemy )
			{
				Enemy enemy = ( Enemy )element2;
				if ( enemy.health <= 0 )
				{
					gameObject.SendMessage( "OnPlayerKilledEnnemy", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		
		if ( Physics.Raycast( ray3, out hit, axe.axeHeight, playerMask.value ) )
		{
			// Compute the hit direction using difference in distances multiplied with vector
			Vector3 direction = ray3.direction;
			direction.Normalize();
			
			GameObject otherGo;
			
			// If hit collider owns a rigidbody : we force animation on rigidbody (on such case, rigidbody for axes are not separated)
	        if ( hit.rigidbody != null )
			{
				otherGo = hit.rigidbody.gameObject;
			}
			else
			{
				otherGo = hit.transform.gameObject;
			}
			
			// The third result is not added to previousHits because no later ray uses that list.
			element3 = targetManager.HitElement( otherGo, direction, hit.point, 2, Weapons.AXE, WeaponHitOrigin.PLAYER, previousHits );
			
			// Handle kill sound
			if ( element3 is Enemy )
			{
				Enemy enemy = ( Enemy )element3;
				if ( enemy.health <= 0 )
				{
					gameObject.SendMessage( "OnPlayerKilledEnnemy", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		
		Debug.DrawLine( ray.origin, ray.GetPoint( axe.axeHeight ), Color.white );
		Debug.DrawLine( ray2.origin, ray2.GetPoint( axe.axeHeight ), Color.white );
		Debug.DrawLine( ray3.origin, ray3.GetPoint( axe.axeHeight ), Color.white );
	}
	
	
	void Start()
	{
		// Initialize currentCombo
		OnAttachedToGrappin( false );
	}
	
	
	// Update is called once per frame
	void Update()
	{
	}
}
