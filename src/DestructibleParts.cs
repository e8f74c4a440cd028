/*
 * A breakable object that shows one state per enabled hit, swapping the target renderer's texture
 * or mesh and playing a sound and particles. On reaching its last state it explodes: the intact
 * objects are destroyed, hidden debris parts are shown and blown outward, end-state objects
 * appear, and the object is optionally removed a second later. Init runs on Awake and on each
 * OnEnable to hide parts and end state and reapply state 0. The Bake methods recursively give mesh
 * children a Z-frozen Rigidbody and a collider. A body that keeps moving for half a second also
 * marks the element used.
 */
using UnityEngine;
using System.Collections;

public class DestructibleParts : Element
{
	[System.Serializable]
	public class State
	{
		public ParticleEmitter[] particles;
		public Texture2D texture;
		public Mesh mesh;
		public AudioClip sound;
	}
	
	public GameObject[] complete;
	public GameObject[] endState;
	public GameObject[] parts;
	
	public State[] states;
	public bool destroyOnEnd = true;
	
	public Renderer targetRenderer;
	
	int destructibleState;
	
	void Awake()
	{
		Init();
	}
	
	void OnEnable()
	{
		Init();
	}
	
	public float debrisFadeTime = 3;
	
	public bool destroyRigidbody;
	
	protected bool wasHitOnFrame;
	
	public bool bakedPhysicPosition;
	
	float moveTime = 0;
	
	public void BakeDestructibleParts<T> (Transform tr, float mass, float angularDrag) where T : Collider
	{
		Rigidbody body = tr.GetComponent<Rigidbody>();
		
		if (body!=null)
		{
			DestroyImmediate(body);
		}
		
		if (tr.GetComponent<MeshFilter>() != null)
		{
			body = tr.gameObject.AddComponent<Rigidbody>();
			body.mass = mass;
			body.angularDrag = angularDrag;
			body.constraints = RigidbodyConstraints.FreezePositionZ;
			
			// DestroyImmediate removes each collider at once, so GetComponent finds the next one;
			// with Destroy, the collider would remain until the end of the frame.
			while (tr.gameObject.GetComponent<Collider>()!=null)
			{
				DestroyImmediate(tr.gameObject.GetComponent<Collider>());
			}
			
			tr.gameObject.AddComponent<T>();
			
			// A non-kinematic Rigidbody needs its MeshCollider to be convex.
			if (typeof(T) == typeof(MeshCollider))
			{
				tr.gameObject.GetComponent<MeshCollider>().convex = true;
			}
		}
		
		foreach(Transform sub in tr)
		{
			BakeDestructibleParts<T>(sub, mass, angularDrag);
		}
	}
	
	public void BakeDestructibleParts(Transform tr)
	{
		Rigidbody body = tr.GetComponent<Rigidbody>();
		
		if (body!=null)
		{
			DestroyImmediate(body);
		}
		
		if (tr.GetComponent<MeshFilter>() != null)
		{
			body = tr.gameObject.AddComponent<Rigidbody>();
			body.constraints = RigidbodyConstraints.FreezePositionZ;
			
			// Unlike the generic version, an existing collider is kept, and a SphereCollider is
			// added only when none exists.
			if (tr.gameObject.GetComponent<Collider>() == null)
			{
				tr.gameObject.AddComponent<SphereCollider>();
			}
		}
		
		foreach(Transform sub in tr)
		{
			BakeDestructibleParts(sub);
		}
	}
	
	IEnumerator _Init()
	{
		yield return 0;
		
		yield return new WaitForFixedUpdate();
		
		// Waits one frame and one physics step before making the body dynamic, and leaves it
		// asleep so it holds its position until disturbed.
		if (bakedPhysicPosition && rigidbody != null && !StaticLoader.bakePhysics)
		{
			rigidbody.isKinematic = false;
			rigidbody.Sleep();
		}
	}
	
	void Init()
	{
		if (bakedPhysicPosition && rigidbody != null && !StaticLoader.bakePhysics)
		{
			rigidbody.Sleep();
			
			StartCoroutine("_Init");
		}
		
		if (StaticLoader.bakePhysics && bakedPhysicPosition)
		{
			rigidbody.isKinematic = false;
		}
		
		foreach (GameObject go in parts)
		{
			go.SetActiveRecursively(false);
		}
		
		foreach (GameObject go in endState)
		{
			go.SetActiveRecursively(false);
		}
		
		destructibleState = 0;
		
		SetInitialState();
	}
	
	void SetState(int stateIndex, Vector3 impactPoint)
	{
		State state = states[stateIndex];
		
		if (targetRenderer != null && state.texture != null)
		{
			targetRenderer.material.mainTexture = state.texture;
		}
		
		if (targetRenderer != null && state.mesh != null)
		{
			targetRenderer.GetComponent<MeshFilter>().mesh = state.mesh;
		}
		
		if (state.sound!=null)
		{
			OneShotAudioSource.PlayOneShotAudio(state.sound,transform.position);
		}
		
		if (state.particles!=null)
		{
			foreach (ParticleEmitter emitter in state.particles)
			{
				emitter.Emit();
			}
		}
		
		if (stateIndex==states.Length-1)
		{
			Explode(impactPoint);
		}
	}
	
	void SetInitialState()
	{
		if (parts!=null && states.Length>0)
		{
			// With a single state, state 0 is also the last, so applying it explodes the object at
			// once.
			SetState(0,transform.position);
			destructibleState = 0;
		}
	}
	
	protected void SetNextState(Vector3 impactPoint)
	{
		destructibleState++;
		
		// With three states, the first hit applies state 1, the second applies state 2 and
		// explodes, and later hits reach index 3 and do nothing.
		if (parts!=null && destructibleState<states.Length)
		{
			SetState(destructibleState, impactPoint);
		}
		else if (parts==null || states.Length==0)
		{
			Explode(impactPoint);
		}
	}
	
	void Explode(Vector3 impactPoint)
	{
		StartCoroutine(_Explode(impactPoint));
	}
	
	IEnumerator _Explode(Vector3 impactPoint)
	{
		OnUsed();
		
		yield return new WaitForFixedUpdate();
		
		if (rigidbody != null)
		{
			rigidbody.WakeUp();
			rigidbody.MovePosition(transform.position);
			yield return 0;
			
			yield return new WaitForFixedUpdate();
		}
		
		yield return 0;
		
		if (destroyRigidbody)
		{
			Destroy(rigidbody);
		}
		
		foreach (GameObject part in parts)
		{
			part.SetActiveRecursively(true);
			
			// The blow origin is picked between the impact point and the centre, up to 30% of the
			// way toward the centre.
			FXUtils.BlowRecursively(part.transform, 50, Vector3.Lerp(impactPoint, transform.position, Random.Range(0.0f, 0.3f)), 50, debrisFadeTime);
		}
		
		foreach (GameObject go in endState)
		{
			go.SetActiveRecursively(true);
		}
		
		foreach (GameObject go in complete)
		{
			Destroy(go);
		}
		
		if (destroyOnEnd)
		{
			yield return new WaitForSeconds(1);
			Destroy(gameObject);
		}
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		// Only the first hit in a frame counts; LateUpdate clears the flag, so several
		// simultaneous hits advance a single state.
		if (wasHitOnFrame==false)
		{
			wasHitOnFrame = true;
			
			if (IsWeaponEnabled(weapon))
			{
				if (weapon == Weapons.CONTACT_BOMB)
				{
					// A contact bomb jumps to the last state, so the following increment triggers
					// the explosion (with no states, the increment leads straight to it).
					destructibleState = Mathf.Max(states.Length-2, -1);
				}
				
				SetNextState(point);
			}
		}
	}
	
	void LateUpdate()
	{
		wasHitOnFrame = false;
	}
	
	void FixedUpdate()
	{
		if (rigidbody!=null && !rigidbody.isKinematic && !WasUsed() &&
			!rigidbody.IsSleeping() && rigidbody.constraints!=RigidbodyConstraints.FreezeAll){
			// In FixedUpdate, Time.deltaTime is the fixed step, so with 0.02 s steps, 25
			// consecutive moving steps mark the element used; any still step before that resets
			// the count.
			moveTime+=Time.deltaTime;
			
			if (moveTime>=0.5f)
			{
				OnUsed();
			}
		}
		else if (!WasUsed())
		{
			moveTime = 0;
		}
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
	}
}
