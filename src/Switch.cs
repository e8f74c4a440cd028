/*
 * A switch is pushed by weapon hits or, if enabled, by player contact. It notifies its listeners,
 * plays push feedback and activates the hidden objectsToPop.
 */
using UnityEngine;

public class Switch : Element {
	public Element[] listeners;

	public bool activateOnPlayerTouch;
	public GameObject[] objectsToPop;
	public AnimationClip pushAnimation;
	public AnimationClip popAnimation;
	public AudioClip pushClip;

	public bool stayActivated = true;

	protected bool activated;

	
	/// <summary>
	/// objectsToPop stay hidden until the switch is first activated.
	/// </summary>
	private void Awake()
	{
		// Desactive tous les objects a popper
		foreach(GameObject go in objectsToPop)
		{
			if(go != null)
				go.SetActiveRecursively(false);
		}	
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "switch.png");
		foreach(Element listener in listeners)
		{
			if(listener == null) continue;
			Gizmos.DrawLine(transform.position, listener.transform.position);
		}
	}
	
	public void ResetSwitch()
	{
		activated = false;
		if(animation != null && popAnimation != null)
		{
			animation.clip = popAnimation;
			animation.Play();
		}		
	}

	void OnTriggerEnter(Collider other)
	{
		if(activateOnPlayerTouch && other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			Debug.Log("Player touched !");
			PushSwitch();
		}
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
		// Counts only contact from above: a dot above 0.8 means the normal is within about 37
		// degrees of the switch's up.
		if(activateOnPlayerTouch && Vector3.Dot(normal, transform.up) > 0.8f)
		{
			PushSwitch();
		}
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		if(IsWeaponEnabled(weapon))
		{
			PushSwitch();
		}
	}

	// Empeche le switch de se relacher !
	
	public virtual void PushSwitch()
	{
		// Si stay Activate = false, juste commuter la valeur du switch
		if(!activated || !stayActivated)
		{
			OnUsed();
			// Update synchrone !
			activated = !activated;
			// Listeners are called after the flag flips, so they read the new state.
			foreach(Element listener in listeners)
			{
				listener.OnSwitchActivated(this);
			}
			UpdateVisualState();
			if(activated)
			{
				// Pop les objects !
				foreach(GameObject go in objectsToPop)
				{
					if(go != null)
						go.SetActiveRecursively(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the state and visuals without OnUsed or notifying listeners.
	/// </summary>
	public virtual void UpdateState(bool state)
	{
		if(activated != state)
		{
			activated = state;
			UpdateVisualState();
		}
	}
	
	public virtual void UpdateVisualState()
	{
		// Only activation has feedback here. The pop animation plays only from ResetSwitch.
		if(activated)
		{
			// Anim
			if(animation != null && pushAnimation != null)
			{
				animation.clip = pushAnimation;
				animation.Play();
			}
			
			// SFX
			if(audio != null && pushClip != null)
			{
				audio.clip = pushClip;
				audio.loop = false;
				audio.Play();
			}
		}
	}
	
	/// <summary>
	/// This override does nothing and does not call the base, so Element's collision handling never
	/// runs for switches.
	/// </summary>
	protected override void OnCollisionEnter(Collision collision)
	{	
	}
}
