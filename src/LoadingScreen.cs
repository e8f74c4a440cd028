/*
 * A persistent loading overlay shown as a gray-tinted GUITexture whose picture is picked at random
 * from allTextures. GetInstance finds one in the scene or spawns the LoadingScreen prefab from
 * Resources. Awake keeps it alive across scene loads and sets its starting visibility. Each
 * completed fade-out draws a new random index, so the next showing can use a different picture.
 */
using UnityEngine;

/// <summary>
/// Almost like a FullscreenTextureFader, but a random screen texture is choosen.
/// </summary>
public class LoadingScreen : Fader
{
    public Texture2D[] allTextures;
    public bool showOnLoad = true;
	
	public FullScreenFader fullScreenFader; //transition between screen
    private bool isEnabled;
    private Color currentColor;
	
	/// <summary>
	/// These statics outlive scene loads, so the first random pick happens only in the Awake that
	/// finds screenSet false.
	/// </summary>
	private static bool screenSet;
	private static int screenIndex;
	private static RandomPile screenRandom = null;

	private static LoadingScreen instance;
	public static LoadingScreen GetInstance()
	{
		if( instance == null )
		{
			instance = (LoadingScreen)FindObjectOfType( typeof( LoadingScreen ) );
			if( instance == null )
			{
				GameObject o = (GameObject)Instantiate( Resources.Load( "LoadingScreen" ) );
				instance = (LoadingScreen)o.GetComponent( typeof( LoadingScreen ) );
			}
		}
		return instance;
	}
	
	private void Awake()
    {
		DontDestroyOnLoad( this );
        if( showOnLoad )
            SetProgress( 1 ); //showonload
        else
            SetProgress( 0 ); //hideonload

        if( !screenSet ) /* Init of the random screen set */
        {
            screenRandom = new RandomPile();
            screenIndex = screenRandom.GetNextIndex( allTextures.Length );
            screenSet = true;
        }
        SetScreen();
    }

    private void SetScreen()
    {
		// An index past the end of the array leaves the current texture untouched.
		if( screenIndex >= allTextures.Length ) //in editor, at the first level
			return;
		
        guiTexture.texture = allTextures[screenIndex];
		OnResolutionChanged();
    }
	
	public override void OnResolutionChanged ()
	{
		//resize to fit
		float screenRatio = (float) guiTexture.texture.width / (float) guiTexture.texture.height;

		Rect r = new Rect( 0, 0, Screen.width, Screen.height );
		// Fits the full screen height, sets the width from the texture's aspect ratio, then
		// centers the result. A 1024x512 texture on an 800x600 screen gets width 1200 and x -200,
		// and one pixel of padding on each side turns that into x -201 and width 1202.
		float width =  screenRatio * (Screen.height);
		r.width = width;
	
		r.x = -(r.width-Screen.width)/2;
		r.x--; //padding
		r.width += 2; //padding

		guiTexture.pixelInset = r;
	}

    private void Update()
    {
    }

    protected override void OnFadedOut()
    {
		if( screenRandom == null )
			screenRandom = new RandomPile();
		
		screenIndex = screenRandom.GetNextIndex(allTextures.Length);
		SetScreen();
    }

    public override void SetProgress( float progress )
    {
        if( progress > 0 && !isEnabled ) //gui texture fadein
            SetEnabled( true );

        Color backgroundColor = Color.gray;
        // Alpha reaches 0.5 at progress 1, which matches the IsFadedIn threshold; the faded checks
        // read the cached currentColor.
        backgroundColor.a = progress / 2;
        currentColor = backgroundColor;
        guiTexture.color = currentColor;

        if( progress == 0 && isEnabled )
            SetEnabled( false );
    }

    private void SetEnabled( bool en )
    {
        isEnabled = en;
        guiTexture.enabled = en;
    }

    public override bool IsFadedIn()
    {
        if( currentColor.a >= 0.5f )
            return true;
        return false;
    }

    public override bool IsFadedOut()
    {
        if( currentColor.a <= 0 )
            return true;
        return false;
    }
}
