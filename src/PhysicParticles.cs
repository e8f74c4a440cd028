/*
 * Spawns copies of the template parts at each origin, blows them outward with a random strength
 * and switches on the classic particle emitters. The templates are deactivated on Start, so only
 * copies are seen. With autodestruct, the emitters are stopped and unparented after two seconds
 * and then the object is destroyed, so their existing particles outlive it.
 */
using UnityEngine;
using System.Collections;

public class PhysicParticles : MonoBehaviour {
	
	public GameObject[] parts;
	
	public bool autoEmit;
	public bool autodestruct;
	
	public Transform[] origins;
	public ParticleEmitter[] classicParticles;
	private RandomPile partsRandom = new RandomPile();
	
	public string layerName = "FallingEnnemy";
	
	public float force = 1;
	
	
	// Use this for initialization
	void Start () {
		foreach (GameObject part in parts)
		{
			if (part != null)
			{
				part.SetActiveRecursively(false);
			}
		}
		if (autoEmit)
			Emit();
	}
	
	public void Emit()
	{
		foreach (Transform origin in origins)
		{
			// Each origin gets one template picked by partsRandom, so parts must not be empty. The
			// copy is activated because Start deactivated its template.
			GameObject part = (GameObject)Instantiate(parts[partsRandom.GetNextIndex(parts.Length)]);
			part.transform.position = origin.position;
			part.transform.rotation = origin.rotation;
			part.SetActiveRecursively(true);
			
			// With force 1, the blow strength falls between 85 and 150.
			FXUtils.BlowRecursively(part.transform, force * Random.Range(85f, 150f), origin.position, 50, 3, layerName);
		}
		foreach (ParticleEmitter p in classicParticles) 
			p.emit = true;
		
		if (autodestruct)
			StartCoroutine("_WaitAndDestroy");
	}
		
	
	IEnumerator _WaitAndDestroy()
	{
		yield return new WaitForSeconds(2.0f);
		foreach (ParticleEmitter pe in classicParticles)
		{
			pe.emit = false;
			pe.transform.parent = null;
		}
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
