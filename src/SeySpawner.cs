/*
 * Hides the template in Awake and, once SceneInfo exists, puts an active copy of it under the
 * level's temporary transform every frequency seconds, forever.
 */
using UnityEngine;
using System.Collections;

public class SeySpawner : MonoBehaviour {
	public GameObject template;
	
	public float frequency = 0.2f;
	Timer timer = new Timer();
	
	void Awake()
	{
		template.SetActiveRecursively(false);
	}
	
	void Start () {
		timer.SetInterval(frequency);
		StartCoroutine("_Start");
	}
	
	IEnumerator _Start()
	{
		// Attend la SceneInfo
	    while(SceneInfo.GetInstance() == null) yield return 0;
		while(true)
		{
			GameObject go = Instantiate(template) as GameObject;
			go.transform.parent = SceneInfo.GetInstance().GetTempTransform();
			go.transform.position = template.transform.position;
			go.transform.localScale = Vector3.one;
			go.transform.rotation = template.transform.rotation;
			go.SetActiveRecursively(true);
			timer.ReStart();
			// The timer is restarted after each spawn, so copies come every frequency seconds, 0.2
			// s by default.
			yield return StartCoroutine(timer.WaitForEnd());
		}
	}
}
