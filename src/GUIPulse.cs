using UnityEngine;

/// <summary>
/// Controls the pulse of a guiTexture
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class GUIPulse : MonoBehaviour
{
    /// <summary>
    /// Growth is around the center; SetSize shifts x and y by half the extra size.
    /// </summary>
    public float pulseFactor = 1.1f; //pulsefactor * original width (or height) = max size of the texture pulse
    public float time = 0.3f; //time of eachpulse
    public bool repeat = true; //repeat every pulse ?
	
	/// <summary>
	/// if true, will start every pulses
	/// </summary>
	public bool autoStart;
	
	private bool pulsing;
    private Timer timer = new Timer();  
	private bool forward = true;

    private GUITexture _guiTexture;
	private Rect originalPixelInset; 
	
	private bool hasPulsed;
	
	private void Awake()
	{
		_guiTexture = guiTexture;
		
		if( autoStart )
			PulseNow();
	}
	
	/// <summary>
	/// Start the pulse
	/// </summary>
	public void PulseNow()
	{
		hasPulsed = true;
        forward = true;
		pulsing = true;
		timer.SetInterval( time );
        timer.ReStart();
		// The inset is captured at start, so a resize that happens mid-pulse is lost when the
		// pulse ends.
		originalPixelInset = _guiTexture.pixelInset;
	}
	
	/// <summary>
	/// Stop pulse
	/// </summary>
	public void StopPulse()
	{
		// Without a prior PulseNow, originalPixelInset is empty and must not be applied.
		if( hasPulsed )
		_guiTexture.pixelInset = originalPixelInset;
		pulsing = false;
        forward = true;
	}
	
	/// <summary>
	/// Runs in LateUpdate so its size changes come after other scripts' Update changes.
	/// </summary>
	private void LateUpdate()
	{
		if( pulsing )
		{
			if( forward )
			{
				if( timer.Update() )
				{
					SetSize( (originalPixelInset.width*pulseFactor), (originalPixelInset.height*pulseFactor));
					// Grow and shrink each take one interval, so a full pulse lasts 2 × time.
					timer.ReStart();
					forward = false;
				}
				else
				{
					float currWidth = Mathf.Lerp( originalPixelInset.width, originalPixelInset.width*pulseFactor, timer.GetProgress());
					float currHeight = Mathf.Lerp( originalPixelInset.height, originalPixelInset.height*pulseFactor, timer.GetProgress());
					SetSize( currWidth, currHeight);
				}
			}
			else
			{
				if( timer.Update() )
				{
					// Snaps back exactly, avoiding float drift from the lerp.
					_guiTexture.pixelInset = originalPixelInset;
					if( repeat )
						forward = true;
					else
					{
						pulsing = false;
                        forward = true;
					}
				}
				else
				{
					float currWidth = Mathf.Lerp( originalPixelInset.width*pulseFactor, originalPixelInset.width, timer.GetProgress());
					float currHeight = Mathf.Lerp( originalPixelInset.height*pulseFactor, originalPixelInset.height, timer.GetProgress());
					SetSize( currWidth, currHeight);
				}
			}
		}
	}
	
	/// <summary>
	/// Set the size of the texture
	/// </summary>
	private void SetSize( float width, float height )
	{
		Rect pixelInset = _guiTexture.pixelInset;
		pixelInset.width = width;
		pixelInset.height = height;
		pixelInset.x = originalPixelInset.x - (width-originalPixelInset.width)/2;
		pixelInset.y = originalPixelInset.y - (height-originalPixelInset.height)/2;
		
		_guiTexture.pixelInset = pixelInset;
	}
	
	/// <summary>
	/// Is it really pulsing ?
	/// </summary>
	public bool isPulsing()
	{
		return this.pulsing;
	}
}
