/*
 * A pickup that plays an optional appear clip and then an idle clip, and only becomes collectible
 * once that sequence finishes. A Player who touches it earlier is remembered and collected at that
 * point. Collecting marks the element used and adds its count to a scene, player, fight or lives
 * total chosen by collectibleType. It then plays a sound, removes the collider, and either flies
 * the object to the scene's collectible target, hands it to the player manager for display, or
 * destroys it with an optional particle burst. CancelUse takes back the coin, Sey and custom
 * totals.
 */
using UnityEngine;
using System.Collections;

public class Collectible : Element
{
	public enum CollectibleType
	{
		None = 0,
		Coin,
		Sey,
		Health,
		Scroll,
		SecondaryWeapon,
		Custom,
		Life
	}
	
	/// <summary>
	/// Amount added by Pickup and subtracted by CancelUse; the Custom case ignores it and moves
	/// customCollectible by exactly one.
	/// </summary>
	public int count = 1;
	
	public CollectibleType collectibleType;
	
	public Weapons ammunitionType;
	
	public AnimationClip appearClip;
	public AnimationClip idleClip;
	public AnimationClip disappearClip;
	
	public bool important;
	public ParticleEmitter disappearFX;
	
	public AudioClip clip;
	
	public bool goToCamera = true;
	
	/// <summary>
	/// Start position with z forced to 0; Go interpolates from here, not from wherever the object
	/// currently is.
	/// </summary>
	Vector3 originalPosition;
	
	bool canBePicked;
	
	/// <summary>
	/// Set when a Player touches the item before canBePicked is true, so PlayAppearAnimation can
	/// finish the pickup for wasPickedBy once the appear clip ends.
	/// </summary>
	bool wasPicked;
	Collider wasPickedBy;
	
	public bool forceOrientation;
	
	private Transform _transform;
	
	void OnDrawGizmos()
	{
		if (collider == null)
			return;
		
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(collider.bounds.center, collider.bounds.size);
	}
	
	void Start()
	{
		_transform = transform;
		originalPosition = _transform.position;
		originalPosition.z = 0;
		_transform.position = originalPosition;
	}
	
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		Debug.Log("plop");
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
		Debug.Log("Collectible hit");
	}
	
	void OnEnable()
	{
		// Re-enabling locks pickup again until the appear sequence has run.
		canBePicked = false;
		StartCoroutine("PlayAppearAnimation");
	}
	
	IEnumerator PlayAppearAnimation()
	{
		if (appearClip != null)
		{
			animation.Play(appearClip.name);
			yield return new WaitForSeconds(appearClip.length);
		}
		
		if (idleClip != null)
		{
			animation.Play(idleClip.name);
		}
		
		canBePicked = true;
		
		if (wasPicked)
		{
			Pickup(wasPickedBy);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (!canBePicked)
		{
			if (other.transform.tag == "Player")
			{
				wasPicked = true;
				wasPickedBy = other;
			}
			
			return;
		}
		
		if (other.transform.tag == "Player")
		{
			Pickup(other);
		}
	}
	
	public override void CancelUse()
	{
		switch (collectibleType)
		{
		case CollectibleType.None:
			break;
		case CollectibleType.Coin:
			SceneInfo.GetInstance().coinCount-=count;
			break;
		case CollectibleType.Sey:
			SceneInfo.GetInstance().seyCount-=count;
			break;
		case CollectibleType.Custom:
			SceneInfo.GetInstance().customCollectible--;
			break;
		default:
			Debug.LogWarning("Could not determine pickup type.");
			break;
		}
	}
	
	void Pickup(Collider other)
	{
		OnUsed();
		
		switch (collectibleType)
		{
		case CollectibleType.None:
			break;
		case CollectibleType.Coin:
			SceneInfo.GetInstance().coinCount+=count;
			break;
		case CollectibleType.Health:
			// Health is capped at 4: with health 3 and count 2, the sum 5 is clamped back to 4.
			PlayerManager.GetInstance().health+=count;
			
			if (PlayerManager.GetInstance().health>4)
			{
				PlayerManager.GetInstance().health=4;
			}
			
			HUDShowCollectibleCount.GetInstance().PickupHealth(_transform.position, count);
			break;
		case CollectibleType.Sey:
			SceneInfo.GetInstance().seyCount+=count;
			HUDShowCollectibleCount.GetInstance().PickupSeY(_transform.position, count);
			SocialManager.Instance.OnAchievementProgress(Achievements.LOT_OF_SEY,count);
			break;
		case CollectibleType.Scroll:
			
			break;
		case CollectibleType.SecondaryWeapon:
			
			FightManager.GetInstance().AddSecondaryAmmunition(ammunitionType, count);
			
			HUDShowCollectibleCount.GetInstance().PickupAmmo(_transform.position, count);
			break;
		case CollectibleType.Custom:
			SceneInfo.GetInstance().customCollectible++;
			break;
		case CollectibleType.Life:
			SceneInfo.GetInstance().lives+=count;
			HUDShowCollectibleCount.GetInstance().PickupOneup(_transform.position, count);
			break;
		default:
			Debug.LogWarning("Could not determine pickup type.");
			break;
		}
		
		OneShotAudioSource.PlayOneShotAudio(clip,_transform.position);
		
		Destroy(collider);
		
		if (goToCamera)
		{
			StartCoroutine("Go");
		}
		else
		{
			if (important)
			{
				Destroy(collider);
				PlayerManager.GetInstance().DisplayImportantCollectible(this);
			}
			else
			{
				if (disappearFX != null)
				{
					// Detached so that destroying this object below doesn't destroy the emitter
					// with it.
					disappearFX.transform.parent = null;
					disappearFX.Emit(1);
				}
				
				Destroy(gameObject);
			}
		}
		
	}
	
	IEnumerator Go()
	{
		// The target position is read every frame, so a moving target is followed; the trip lasts
		// the 0.5 s timer interval, and the object is destroyed at the end.
		Transform target = SceneInfo.GetInstance().collectibleTarget;
		Timer timer = new Timer();
		timer.SetInterval(0.5f);
		timer.ReStart();
		
		while (!timer.Update())
		{
			yield return 0;
			
			_transform.position = Vector3.Lerp(originalPosition,
				target.position,
				timer.GetProgress());
		}
		
		Destroy(gameObject);
	}
	
	void LateUpdate()
	{
		if (forceOrientation)
		{
			// LateUpdate runs after animation each frame, so this identity rotation overrides any
			// rotation animated that frame.
			_transform.rotation = Quaternion.identity;
		}
	}
}
