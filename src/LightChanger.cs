/*
 * Cycles a light through preset configurations, where each index pairs an orientation transform, a
 * color and an intensity. Start applies firstLight. Pressing L snapshots the current state,
 * advances the index and blends toward the next preset through the ChangeLight coroutine, while
 * ChangeLightImmediate jumps straight to it.
 */
using UnityEngine;
using System.Collections;

public class LightChanger : MonoBehaviour
{
	//chaque index représente une configuration lumineuse
	public Light targetLight;
	public int firstLight;
	public Transform[] orientations;
	public Color[] colors;
	public float[] intensities;
	private int currentIndex;
	/// <summary>
	/// True while ChangeLight runs; Update ignores the L key until it clears.
	/// </summary>
	private bool changing;
	private Timer changeTimer = new Timer();
	
	private Quaternion originalRotation;
	private Color originalColor;
	private float originalIntensity;
	
	void Start ()
	{
		currentIndex = 0;
		changing = false;
		changeTimer.SetInterval( 1 );
		currentIndex = firstLight;
		targetLight.transform.rotation = orientations[currentIndex].rotation;
		targetLight.intensity = intensities[currentIndex]; 
		targetLight.color = colors[currentIndex];
	}
	
	void Update ()
	{
		if( !changing  && Input.GetKeyDown( KeyCode.L ) )
		{
			changing = true;
			originalRotation = this.targetLight.transform.rotation;
			originalColor = this.targetLight.color;
			originalIntensity = this.targetLight.intensity;
			
			currentIndex ++;
			// Wrapping uses colors.Length, so orientations and intensities need at least as many
			// entries as colors.
			if( currentIndex >= colors.Length )
				currentIndex = 0;
			
			StartCoroutine( "ChangeLight" );
		}
	}
	
	public void ChangeLightImmediate()
	{
		currentIndex ++;
		if( currentIndex >= colors.Length )
				currentIndex = 0;
			
		targetLight.transform.rotation = orientations[currentIndex].rotation;
		targetLight.intensity = intensities[currentIndex]; 
		targetLight.color = colors[currentIndex];
	}
	
	IEnumerator ChangeLight()
	{
		// Each frame lerps from the snapshot taken in Update toward the target by the timer's
		// progress. The assignments after the loop set the exact target values once the timer
		// reports done.
		while( !changeTimer.Update() )
		{
			targetLight.transform.rotation = Quaternion.Lerp( originalRotation, orientations[currentIndex].rotation, changeTimer.GetProgress());
			targetLight.intensity = Mathf.Lerp( originalIntensity, intensities[currentIndex], changeTimer.GetProgress());
			targetLight.color = Color.Lerp( originalColor, colors[currentIndex], changeTimer.GetProgress());
			yield return 0;
		}
		
		targetLight.transform.rotation = orientations[currentIndex].rotation;
		targetLight.intensity = intensities[currentIndex]; 
		targetLight.color = colors[currentIndex];
		
		changing = false;
	}
}
