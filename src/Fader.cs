using System.Collections;
using UnityEngine;

/// <summary>
/// Linear fader
/// </summary>
public class Fader : ResolutionListener
{
	/// <summary>
	/// How long for the fade
	/// </summary>
    public float fadeTime = 1f;

    /// <summary>
    /// Is the fader affected by time.timescale ?
    /// </summary>
    public bool useRealTime;

    /// <summary>
    /// X is the starting value
    /// Y is the finishing value
    /// For example if you are fading the alpha vue of a GUITexture from 0 to 0.5 range is (0, 0.5)
    /// If you are fading a soundSource from 1 to 0, range is (1,0)
    /// </summary>
    public Vector2 range = new Vector2( 0, 1);

    /// <summary>
    /// If the fade out should occur just after the fadein
    /// </summary>
    public bool loop;

    /// <summary>
    /// Setting one flag clears the other, which makes a running fade in the opposite direction stop
    /// at its next frame.
    /// </summary>
    private bool isFadingIn;
    private bool isFadingOut;
	
	/// <summary>
	/// Timer used to fade
	/// </summary>
	private Timer timer =  new Timer();
	
    /*
     * Fade Controlers
     * */
	
	/// <summary>
	/// Start to fadeIn
	/// </summary>
    public IEnumerator FadeIn()
    {
        // Skipped when already faded in or already fading in, so repeated calls do not restart the
        // timer.
        if( !IsFadedIn() && !isFadingIn )
        {
            isFadingIn = true;
            isFadingOut = false;
			
			// Waits one frame before the timer starts so a fade out that was interrupted sees the
			// cleared flag and exits first.
			yield return 0;

            timer.realTime = useRealTime;
            timer.SetInterval( fadeTime );
            timer.ReStart();

            while( isFadingIn && !timer.Update() )
            {
                // Hermite gives an eased curve from range.x to range.y, e.g. range (0, 0.5) at mid
                // progress gives 0.25.
                SetProgress( range.x + (Mathfx.Hermite( 0, 1, timer.GetProgress() ) * ( range.y - range.x ) ) );
                yield return 0;
            }

            if( isFadingIn ) //if the fadein wasnt interupted
            {
                // Snaps exactly to the end value, because the last timer step may stop short of
                // it.
                SetProgress( range.y );
                yield return 0;
                OnFadedIn();

                // With loop set, FadeIn and FadeOut call each other without end until a fade is
                // interrupted.
                if( loop )
                    StartCoroutine( FadeOut() );
            }
        }

        yield break;
    }
	
	/// <summary>
	/// Start to fade in, wait until the current fade (in or out) is finished before
	/// if there are any of course
	/// </summary>
    public IEnumerator WaitAndFadeIn()
    {
		// Already faded in with no fade out running, there is nothing to wait for. Otherwise waits
		// until the fader reports faded out before the fade in starts.
		if( IsFadedIn() && !isFadingOut )
			yield break;
		while( !IsFadedIn() && !IsFadedOut() || !IsFadedOut() )
			yield return 0;
						
		// Started by name, so StopCoroutine("FadeIn") can cancel it.
		yield return StartCoroutine( "FadeIn" );
    }
	
	/// <summary>
	/// Start to fadeOut
	/// </summary>
    public IEnumerator FadeOut()
    {
        // Mirror of FadeIn, going from range.y down to range.x.
        if( !IsFadedOut() && !isFadingOut )
        {
            isFadingOut = true;
            isFadingIn = false;
			
			yield return 0;

            timer.realTime = useRealTime;
            timer.SetInterval( fadeTime );
            timer.ReStart();

            while( isFadingOut && !timer.Update() )
            {
                SetProgress( range.y - (Mathfx.Hermite( 0, 1, timer.GetProgress() ) * ( range.y - range.x ) ) );
                yield return 0;
            }

            if( isFadingOut ) //if the fadeout wasnt interupted
            {
                SetProgress( range.x );
                yield return 0;
                OnFadedOut();

                if( loop )
                    StartCoroutine( FadeIn() );
            }
        }

        yield break;
    }
	
	/// <summary>
	/// Start to fade out, wait until the current fade (in or out) is finished before
	/// if there are any of course
	/// </summary>
    public IEnumerator WaitAndFadeOut()
    {
		// Already faded out with no fade in running, there is nothing to wait for. Otherwise waits
		// until the fader reports faded in before the fade out starts.
		if( IsFadedOut() && !isFadingIn )
			yield break;
		while( !IsFadedIn() && !IsFadedOut() || !IsFadedIn() )
			yield return 0;
				
        yield return StartCoroutine( "FadeOut" );
    }

	/// <summary>
	/// Stop the current fade and fade out immediately
	/// </summary>
    public void StopFade()
    {
		// Clearing both flags ends whichever fade coroutine is running at its next frame.
		isFadingIn = false;
        isFadingOut = false;
		FadeOutImmediate();
    }

	/// <summary>
	/// Fade in immediatly
	/// </summary>
	public void FadeInImmediate()
	{
		isFadingIn = false;
        isFadingOut = false;
        SetProgress( range.y );
        OnFadedIn();
	}
	
	/// <summary>
	/// Fade out immediatly
	/// </summary>
	public void FadeOutImmediate()
	{
		isFadingIn = false;
        isFadingOut = false;
        SetProgress( range.x );
        OnFadedOut();
	}

	/*
     *      Methods to override
     * */
    
	/// <summary>
	/// Set the value of the fadeable thing like soundsource.volume, texture.alpha, transform.localposition...
	/// between the range values by the progress value. At progress = 0 it's the range.x and progress 1 it's range.y
	/// </summary>
	/// <param name="progress">The progress between x and y</param>
    public virtual void SetProgress( float progress )
    {
    }    

	/// <summary>
	/// Check range.y 
	/// </summary>
    public virtual bool IsFadedIn()
    {
        // The base class never reports a finished state, so FadeIn and FadeOut always run on it.
        return false;
    }

	/// <summary>
	/// Check range.x 
	/// </summary>
    public virtual bool IsFadedOut()
    {
        return false;
    }

	/// <summary>
	/// Called when IsFadedIn at the end of FadeIn
	/// </summary>
    protected virtual void OnFadedIn()
    {
    }

	/// <summary>
	/// Called when IsFadedOut at the end of FadeOut
	/// </summary>
    protected virtual void OnFadedOut()
    {
    }
}
