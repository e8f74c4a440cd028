/*
 * Shows a MovieTexture on a quad placed on the GUI layer, sized to the movie and shrunk to fit the
 * screen. The quad stays hidden until Play, which runs until the movie stops or any key is
 * pressed, then hides it and sends OnMoviePlaybackEnded to this object. fullScreen, adaptRatio and
 * stretch are not read here, and resolution changes are ignored.
 */
using UnityEngine;
using System.Collections;

public class VideoPlayer : ResolutionListener {
	public MovieTexture movieTexture;
	public Shader movieShader;
	public bool autoPlay = true;
	public bool fullScreen = true;
	public bool repeat;
	public bool adaptRatio;
	public bool stretch;
	
	private GameObject videoSurface;

	void Reset() {
		// Reset runs when the component is added or reset in the editor, giving a default unlit
		// shader.
		movieShader = Shader.Find("Unlit/Texture");
	}
	
	// Use this for initialization
	void Start () {
		CreateSurface();
		movieTexture.loop = repeat;
		if(autoPlay)
			StartCoroutine("_WaitAndPlay");
	}
	
	private IEnumerator _WaitAndPlay() {
		yield return new WaitForSeconds(.3f);
		Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	public void Play() {
		videoSurface.SetActiveRecursively(true);
		movieTexture.Play();
		StartCoroutine("_Play");
	}
	
	private IEnumerator _Play() {
		while(movieTexture.isPlaying) {
			if(CustomInputManager.GetInstance().AnyKey()) {
				break;
			}
			
			yield return 0;
		}
		
		movieTexture.Stop();
		videoSurface.SetActiveRecursively(false);
		SendMessage ("OnMoviePlaybackEnded", SendMessageOptions.DontRequireReceiver);
	}
	
	public override void OnResolutionChanged() {
	}
	
	private void CreateSurface() {
		if(videoSurface != null) {
			Destroy(videoSurface);
		}
		// compute ratio
		float movieRatio = (float)movieTexture.width / (float)movieTexture.height;
		// aspect ratio
		Rect dimensions = new Rect(0, 0, movieTexture.width, movieTexture.height);
		
		// try to fit the width
		if(dimensions.width > Screen.width) {
			// Width is checked first and height only if width fits: a 1920x1080 movie on a
			// 1280x720 screen becomes 1280x720 at (0, 0), while 640x480 keeps its size and is
			// centered at (320, 120).
			dimensions.width = Screen.width;
			dimensions.height = dimensions.width / movieRatio;
		} else if(dimensions.height > Screen.height) {
			dimensions.height = Screen.height;
			dimensions.width = dimensions.height * movieRatio;
		}
		dimensions.x = (Screen.width - dimensions.width) / 2;
		dimensions.y = (Screen.height - dimensions.height) / 2;
		
		// create a quad
		videoSurface = QuadGenerator.GenerateQuad("VideoSurface", 1, dimensions);
		// setup quad with material.
		MeshFilter filter = videoSurface.GetComponent<MeshFilter>();
		if(filter == null) {
			filter = videoSurface.AddComponent<MeshFilter>();
		}
		MeshRenderer meshRenderer = videoSurface.GetComponent<MeshRenderer>();
		if(meshRenderer == null) {
			meshRenderer = videoSurface.AddComponent<MeshRenderer>();
		}
		// A fresh material per surface, so sharedMaterial below is that same instance.
		meshRenderer.material = new Material(movieShader);
		meshRenderer.sharedMaterial.mainTexture = movieTexture;
		videoSurface.layer = LayerMask.NameToLayer("GUI");
		videoSurface.SetActiveRecursively(false);
	}
	
}
