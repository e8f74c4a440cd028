using UnityEngine;
using System.Collections;

public class BigFatBoatProjectile : MonoBehaviour {
	public Transform disappearHeight;
	public Projectile projectile;
	public GameObject farProjectile;
	public Transform[] appearPositions;
	/// <summary>
	/// Static, so every instance draws spawn points from the same shared pile.
	/// </summary>
	private static RandomPile appearRandom = new RandomPile();
	
	public void Launch(Vector3 position, Vector3 dir){
		StartCoroutine(_Launch(position, dir));
	}
	
	private IEnumerator _Launch(Vector3 position, Vector3 dir){
		
		projectile.gameObject.SetActiveRecursively(false);
		farProjectile.SetActiveRecursively(true);
		farProjectile.transform.position = position;

		while(farProjectile.transform.position.y < disappearHeight.position.y){
			farProjectile.transform.position += dir * 60 * Time.deltaTime;
			yield return 0;
		}

		farProjectile.SetActiveRecursively(false);
		projectile.gameObject.SetActiveRecursively(true);
		
		Transform orig = appearPositions[appearRandom.GetNextIndex(appearPositions.Length)];
		
		projectile.Launch(null, orig.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, 0), orig.forward);
		yield return 0;
	}
	
	private void Awake(){
		projectile.gameObject.SetActiveRecursively(false);
		farProjectile.SetActiveRecursively(false);
	}
	
	private void Update(){
	}
}
