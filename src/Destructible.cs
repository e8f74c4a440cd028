/*
 * A destructible that advances through its states one hit at a time. Each state crossfades clips,
 * swaps meshes and textures, fires emitters, and activates and blows apart hidden debris objects;
 * after the longest clip it switches to idle clips. While a state plays, further hits are ignored.
 * Finishing the last state removes the collider and notifies endMessageTarget.
 */
using UnityEngine;
using System.Collections;

public class Destructible : Element {

	[System.Serializable]
	public class DestructibleState {
		public Animation[] animations;
		public AnimationClip[] animationClips;
		public AnimationClip[] idleAnimationClips;
		
		public MeshFilter[] meshFilters;
		public Mesh[] meshes;
		
		public MeshRenderer[] renderers;
		public SkinnedMeshRenderer[] skinnedRenderers;
		public int[] materielIndexes;
		public Texture2D[] textures;
		
		public ParticleEmitter[] emitters;
		
		public GameObject[] gosToBlow;
	}
	
	public DestructibleState[] states;
	
	/// <summary>
	/// Index of the next state to play; once it reaches states.Length, Degrade does nothing.
	/// </summary>
	int currentDestructibleState;
	
	bool degrading;
	bool destroyed;
	
	public Transform explosionCenter;
	
	public GameObject endMessageTarget;
	
	void Start()
	{
		foreach (DestructibleState state in states)
		{
			foreach (GameObject go in state.gosToBlow)
			{
				go.SetActiveRecursively(false);
			}
		}
		
		destroyed = false;
		degrading = false;
		currentDestructibleState = 0;
	}
	
	void Update () {
	
	}
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		Degrade();
	}
	
	void Degrade()
	{
		if (!degrading && !destroyed && currentDestructibleState<states.Length)
		{
			degrading = true;
			StartCoroutine(PlayState(currentDestructibleState));
			currentDestructibleState++;
		}
	}
	
	void BlowRecursively(Transform tr, float force, Vector3 position, float radius)
	{
		Rigidbody body = tr.GetComponent<Rigidbody>();
		
		// Mesh objects without a body get a Rigidbody and a convex MeshCollider so the explosion
		// force can move them.
		if (body==null && tr.GetComponent<MeshFilter>()!=null)
		{
			body = tr.gameObject.AddComponent<Rigidbody>();
			
			MeshCollider coll = tr.gameObject.AddComponent<MeshCollider>();
			coll.convex = true;
		}
		
		if (body!=null)
		{
			body.AddExplosionForce(force, position, radius);
		}
		
		foreach(Transform sub in tr)
		{
			BlowRecursively(sub, force, position, radius);
		}
	}
	
	IEnumerator PlayState(int stateIndex)
	{
		float waitTime = 0;
		
		DestructibleState state = states[stateIndex];
		
		// Play animations
		for (int i=0; i<state.animations.Length; ++i)
		{
			Animation anim = state.animations[i];
			AnimationClip clip = state.animationClips[i];
			
			anim.AddClip(clip, clip.name);
			anim.CrossFade(clip.name);
			
			// The wait is the longest clip: clips of 1.2 s and 0.8 s give a 1.2 s wait.
			waitTime = Mathf.Max(waitTime, clip.length);
		}
		
		for (int i=0; i<state.meshFilters.Length; ++i)
		{
			MeshFilter filter = state.meshFilters[i];
			Mesh mesh = state.meshes[i];
			filter.mesh = mesh;
		}
		
		// The texture count drives this loop, so renderers, skinnedRenderers, materielIndexes and
		// meshes need at least as many entries; meshes serves both the mesh filter loop above and
		// the skinned mesh here.
		for (int i=0; i<state.textures.Length; ++i)
		{
			MeshRenderer renderer = state.renderers[i];
			SkinnedMeshRenderer skinnedRenderer = state.skinnedRenderers[i];
			int materialIndex = state.materielIndexes[i];
			Texture2D newTexture = state.textures[i];
			Mesh skinnedMesh = state.meshes[i];
			
			if (newTexture!=null && renderer!=null)
			{
				renderer.materials[materialIndex].mainTexture = newTexture;
			}
			
			if (skinnedRenderer!=null)
			{
				if (newTexture!=null)
				{
					skinnedRenderer.materials[materialIndex].mainTexture = newTexture;
				}
				
				if (skinnedMesh!=null)
				{
					skinnedRenderer.sharedMesh = skinnedMesh;
				}
			}
		}
		
		foreach (ParticleEmitter pm in state.emitters)
		{
			pm.Emit();
		}
		
		foreach (GameObject go in state.gosToBlow)
		{
			go.SetActiveRecursively(true);
			
			// Force 750 within radius 15 from explosionCenter, which must be assigned whenever any
			// state has debris.
			BlowRecursively(go.transform, 750, explosionCenter.position, 15);
		}
		
		yield return new WaitForSeconds(waitTime);
		
		// Play idle animation
		for (int i=0; i<state.animations.Length; ++i)
		{
			Animation anim = state.animations[i];
			AnimationClip clip = state.idleAnimationClips[i];
			
			anim.AddClip(clip, clip.name);
			anim.CrossFade(clip.name);
		}
		
		// Only the last state ends the destructible; destroyed stays false if there is no
		// collider.
		if (stateIndex>=states.Length-1 && collider != null)
		{
			destroyed = true;
			
			if (endMessageTarget != null)
			{
				endMessageTarget.SendMessage("DestructibleDestroyed", SendMessageOptions.DontRequireReceiver);
			}
			Destroy(collider);
		}
		
		// Clearing this lets the next hit start the following state.
		degrading = false;
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
		
	}
	
	public override void OnPlayerHits (PlatformerController player, ControllerColliderHit hit)
	{
	}
}
