using System.Collections;
using UnityEngine;

/// <summary>
/// Fullscreen fader, use a sprite (cf QuadGenerator.cs) parented to camera
/// </summary>
public class FullScreenFader : Fader
{
	private MeshFilter _meshFilter;
	private MeshRenderer _meshRenderer;
	private Color color = Color.black;	//current shader color
	
	public Shader shader;
	
	/// <summary>
	/// Distance from camera
	/// </summary>
	public float layerDistance = 0.1f;
	
	private bool isEnabled = true;
	
	private void Awake()
	{
		// Adds its own MeshFilter and MeshRenderer, so the object must not already have them.
		_meshFilter = gameObject.AddComponent<MeshFilter>();
		_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		_meshRenderer.material = new Material( shader );
		// Starts fully transparent; the mesh itself is built only when OnResolutionChanged runs.
		_meshRenderer.sharedMaterial.color = new Color( 0, 0, 0, 0 );
		_meshRenderer.castShadows = false;
		_meshRenderer.receiveShadows = false;
	}
	
	public override void OnResolutionChanged ()
	{
		SetMesh();
	}

	/// <summary>
	/// Create and set the mesh
	/// </summary>
	private void SetMesh()
	{
		StartCoroutine( "_SetMesh" ) ;
	}
	
	private IEnumerator _SetMesh()
	{
		// Waits while there is no main camera or it carries a SuicidalCamera, then attaches to
		// whichever camera is main after that.
		while( Camera.main == null || Camera.main.GetComponent<SuicidalCamera>() != null )
			yield return 0;
		
		transform.parent = Camera.main.transform;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	
		// The quad covers the screen in pixels at layerDistance in front of the camera.
		Mesh mesh = QuadGenerator.GenerateMesh( layerDistance, new Rect( 0, 0, Screen.width, Screen.height ), transform );
		_meshFilter.mesh = mesh;
	}
	
	protected override void OnFadedOut()
	{
	}

	/// <summary>
	/// Set the alpha value of the shader color to give 
	/// a fullscreen fadein/fadeout effect
	/// </summary>
	public override void SetProgress( float progress )
	{
		// The renderer is turned back on before any visible alpha is written.
		if( progress > 0 && !isEnabled ) 
			SetEnabled( true );

		// The alpha is scaled by range.y, so progress 1 with range (0, 0.5) gives alpha 0.5.
		color.a = progress * range.y;
		_meshRenderer.sharedMaterial.color = color;

		if( progress == 0 && isEnabled )
			SetEnabled( false );
	}
	
	/// <summary>
	/// This alpha is overwritten by the next SetProgress; only RGB lasts.
	/// </summary>
	public void SetColor( Color c )
	{
		this.color = c;	
	}
	
	/// <summary>
	/// Enable/Disable the mesh renderer
	/// </summary>
	private void SetEnabled( bool en )
	{
		_meshRenderer.enabled = en;
		isEnabled = en;
	}
	
	/// <summary>
	/// Return true is shader alpha value is to max
	/// </summary>
	public override bool IsFadedIn()
	{
		if( _meshRenderer.sharedMaterial.color.a >= range.y )
			return true;
		return false;
	}
	
	/// <summary>
	/// Return true if shader alpha value is to min
	/// </summary>
	public override bool IsFadedOut()
	{
		// Compares with 0 rather than range.x, because alpha is zero only when progress is zero.
		if( _meshRenderer.sharedMaterial.color.a <= 0 )
			return true;
		return false;
	}
}
