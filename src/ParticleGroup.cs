/*
 * Starts a set of emitters. Once autoDestructTime elapses, it stops them and destroys the object
 * three seconds later.
 */
using UnityEngine;

public class ParticleGroup : MonoBehaviour
{
    public ParticleEmitter[] emitters;
    public bool autoStart = true;
    public bool autoDestruct = true;
    public float autoDestructTime = 1f;
    private Timer autoDestructTimer =  new Timer();

    void Start()
    {
        // The timer interval is set only when autoDestruct starts true; otherwise Update never
        // consults the timer.
        if( autoDestruct )
            autoDestructTimer.SetInterval( autoDestructTime );

        if( autoStart )
        {
            foreach( ParticleEmitter pe in emitters )
                pe.emit = true;
        }
    }

    void Update()
    {
        if( autoDestruct && autoDestructTimer.Update() )
        {
            foreach( ParticleEmitter pe in emitters )
            {
                if( pe != null )
                    pe.emit = false;
            }
            // Clearing the flag makes the shutdown run only once.
            autoDestruct = false;
            Destroy( this.gameObject, 3f ); //give 3 second for particle to finish
        }
    }
}
