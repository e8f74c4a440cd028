/*
 * Calls the overridable resolution hook each time the component is enabled.
 */
using UnityEngine;

public class ResolutionListener : MonoBehaviour
{



	void OnEnable ()
	{
		OnResolutionChanged ();
	}

	public virtual void OnResolutionChanged ()
	{
	}
}
