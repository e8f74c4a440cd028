/*
 * Static effect helpers for transform hierarchies and for display. BlowRecursively turns each node
 * into physics debris: it gives mesh nodes a Rigidbody, pushes them with an explosion force and
 * schedules a Disappear fade. It then moves each node to a named layer and detaches it under the
 * scene's temporary transform, children before parents. MakeDisappearRecursively only schedules
 * the fades, and the last two helpers format seconds and build random vectors.
 */
using UnityEngine;

public class FXUtils : MonoBehaviour
{	
	public static void BlowRecursively( Transform tr, float force, Vector3 position, float radius, float fadeTime )
	{
		// Uses the "FallingEnnemy" layer, adds colliders and leaves out random spin.
		BlowRecursively( tr, force, position, radius, fadeTime, "FallingEnnemy" );
	}
		
	public static void BlowRecursively( Transform tr, float force, Vector3 position, float radius, float fadeTime, string layerName )
	{
		BlowRecursively( tr, force, position, radius, fadeTime, layerName, true, false );
	}

	public static void BlowRecursively( Transform tr, float force, Vector3 position, float radius, float fadeTime, string layerName, bool createColliders, bool randomAngularVelocity )
	{
				Rigidbody rb = (Rigidbody) tr.GetComponent( typeof(Rigidbody) );
				
				// Only nodes that carry a mesh get a Rigidbody added. Other nodes that have no
				// Rigidbody get no force, but they are still relayered and detached.
				if( rb == null && tr.GetComponent<MeshFilter>() != null )
				{
					rb = (Rigidbody) tr.gameObject.AddComponent( typeof(Rigidbody) );
						
					if( createColliders  )
					{
						//add collider only if gameobject don't have one
						Collider collider = tr.gameObject.collider;
						if( collider == null )
						{
							MeshCollider mc = (MeshCollider)tr.gameObject.AddComponent( typeof(MeshCollider) );
							mc.convex = true;
						}
					}
				}
				
				if( rb != null )
				{
					rb.AddExplosionForce( force, position, radius );
					// Freezing Z keeps the debris moving in the X-Y plane.
					rb.constraints = RigidbodyConstraints.FreezePositionZ;
					rb.angularDrag= 4;
					if( randomAngularVelocity && !rb.isKinematic )
						rb.angularVelocity = FXUtils.GetRumbleDelta( 10f );
				}
				
				Renderer r = tr.GetComponent( typeof(Renderer) ) as Renderer;
				
				if( fadeTime > 0 && r != null )
				{
					// An existing Disappear is reused, so its timings are overwritten instead of a
					// second one being added.
					Disappear d = (Disappear)tr.gameObject.GetComponent( typeof(Disappear) );
					if( d == null )
						d = (Disappear)tr.gameObject.AddComponent( typeof(Disappear) );
					
					d.disappearTime = fadeTime;
					d.disappearFadeTime = 0.5f;
					d.WaitAndFade();
				}
				
				tr.gameObject.layer = LayerMask.NameToLayer( layerName );
				
				//do this before loop because child count may change cause of destroyonfade in child
				while( tr.childCount > 0 ) 
				{
					// Each recursive call reparents child 0 to the temp transform, which removes
					// it from tr. Always taking index 0 therefore visits every child, and the loop
					// ends when none remain.
					Transform child = tr.GetChild( 0);
					FXUtils.BlowRecursively( child, force, position, radius, fadeTime, layerName, createColliders, randomAngularVelocity );
				}
				
				tr.parent = SceneInfo.GetInstance().GetTempTransform();
	}
	
	public static void MakeDisappearRecursively( Transform tr, float fadeTime )
	{
		Renderer r = tr.GetComponent( typeof(Renderer) ) as Renderer;
		
		if( fadeTime > 0 && r != null )
		{
			Disappear d = (Disappear)tr.gameObject.AddComponent( typeof(Disappear) );
			d.disappearTime = fadeTime;
			d.disappearFadeTime = 0.5f;
			d.WaitAndFade();
		}
		
		foreach( Transform _tr in tr )
		{
			MakeDisappearRecursively( _tr, fadeTime );
		}
	}
	
		
	public static string FormatTime( float total  )
	{
		int minutes = (int)(total/60);
		// Example: 125.5 seconds gives 2 minutes, 5 seconds and a remainder of 0.5, shown as 50,
		// so the result is "02:05:50".
		int secondes = (int) total - (minutes*60);
		int milisecondes = (int) ((total-secondes-(minutes*60)) *100); 	//2 chiffres temps en 100ème de secondes
		return string.Format( "{0:00}", minutes ) + ":" + string.Format( "{0:00}", secondes )+ ":" + string.Format( "{0:00}", milisecondes );
	}

	public static Vector3 GetRumbleDelta( float range )
	{
		return new Vector3( UnityEngine.Random.Range( -range, range ), UnityEngine.Random.Range( -range, range ), UnityEngine.Random.Range( -range, range ) );
	}
}
