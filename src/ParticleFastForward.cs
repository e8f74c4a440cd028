/*
 * Advances the assigned emitter's simulation by advanceTime on Start and again each time Go is
 * called.
 */
using UnityEngine;

public class ParticleFastForward : MonoBehaviour
{
    public ParticleEmitter pemitter;
	public float advanceTime = 0.05f;

    void Start()
    {
		pemitter.Simulate( advanceTime );
    }
	
	//call to emit new particle
	public void Go()
	{
		pemitter.Simulate( advanceTime );	
	}
}
