/*
 * Draws a frame-based sprite on a generated quad child. Each frame holds a pixel rectangle and a
 * UV rectangle into one texture. While playing, Update advances the frames at 12 per second and
 * either loops back to loopIndex or ping-pongs between loopIndex and the last frame. SetFrame
 * places the frame's pixel rectangle on the quad, scaled when the screen width is not 1024 and
 * shifted by centering offsets, and hides the quad for blank frames. OnResolutionChanged
 * recomputes the scaling and offsets and redraws the current frame.
 */
using UnityEngine;

public class Sprite : ResolutionListener
{
	
	[System.Serializable]
	public class SpriteFrame
	{
		public int x;
		public int y;
		public int width;
		public int height;
		
		public Rect uvs;
		
		public bool blank;
	}
	
	[System.Serializable]
	public class SpriteData
	{
		public Texture2D texture;
		public SpriteFrame[] frames;
	}
	
	public SpriteData spriteData = new SpriteData();
	public int loopIndex;
	public bool pingPong;
	private bool reverse;
	
	public Material mat;
	private GameObject quad;
	private Timer timer = new Timer();
	
	Renderer _renderer;
	MeshFilter _filter;
	
	private int currentFrame = 0;
	
	float resizeFactor = 1.0f;
	bool resize;
	
	private bool playing;
	
	private int horizontalOffset = 0;
	private int verticalOffset = 0;
	
	public bool doubleSize;
	
	public int originalWidth = 1024;
	public int originalHeight = 768;
	
	public bool center = true;	
	
	public override void OnResolutionChanged()
	{
		// Centering offsets are recomputed only when the width is exactly 1024. In the resize
		// branch they keep their earlier values. For example, a width of 1280 gives resizeFactor
		// 1.25.
		if (Screen.width != 1024)
		{
			resize = true;
			resizeFactor = Screen.width / 1024f;
		}
		else
		{
			resize = false;
		
			if (center)
			{
				// At 1024x768 with the default original size, both offsets are 0. A 1024x800
				// screen gives verticalOffset 16, or 8 with doubleSize, because SetFrame doubles
				// it again.
				horizontalOffset = Screen.width - originalWidth;
				horizontalOffset = horizontalOffset / 2;
				
				verticalOffset = Screen.height - originalHeight;
				verticalOffset = verticalOffset / 2;
				
				if (doubleSize)
				{
					horizontalOffset = horizontalOffset / 2;
					verticalOffset = verticalOffset / 2;
				}
			}
		}
		
		
		
		SetFrame(currentFrame);
	}
	
	// Use this for initialization
	void Start () {
		
		
		if (Screen.width != 1024)
		{
			resize = true;
			resizeFactor = Screen.width / 1024f;
		}
		else
		{
			resize = false;
		}
		
		quad = QuadGenerator.GenerateFullscreenQuad("SpriteQuad", 1);
		
		_renderer = quad.renderer;
		
		_renderer.material = mat;
		
		_renderer.material.mainTexture = spriteData.texture;
		
		quad.transform.parent = transform;
		
		_filter = quad.GetComponent(typeof(MeshFilter)) as MeshFilter;
		
		timer.SetInterval(1 / 12.0f);
		
		SetFrame(0);
		
	}

	
	public void Play()
	{
		playing = true;
		currentFrame = 0;
		reverse = false;
		SetFrame(0);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (playing)
		{
			if (timer.Update())
			{
				// The current index is drawn first and advanced afterwards. So the first tick
				// after Play redraws frame 0.
				SetFrame(currentFrame);
				
				if (!reverse)
				{
					currentFrame++;
					if (currentFrame >= spriteData.frames.Length)
					{
						if (pingPong)
						{
							reverse = true;
							// Ping-pong turnaround: with 5 frames, after frame 4 is drawn the
							// index becomes 5 and is stepped back to 4, so frame 4 is shown twice.
							currentFrame--;
						}
						else
						{
							currentFrame = loopIndex;
						}
					}
				}
				else
				{
					currentFrame--;
					
					if (currentFrame < loopIndex)
					{
						// Reverse end: with loopIndex 0, after frame 0 is drawn the index drops to
						// -1 and is reset to 1, so play moves forward again without repeating
						// frame 0.
						currentFrame = loopIndex + 1;
						reverse = false;
					}
				}
				
			}
		}
		
	}
	
	void SetFrame(int frameNumber)
	{
		// Indices past the end, and calls made before Start has created the quad, are ignored.
		if (frameNumber >= spriteData.frames.Length || _filter == null)
		{
			return;
		}
		
		
		SpriteFrame frame = spriteData.frames[frameNumber];
		
		if (frame.blank)
		{
			_filter.gameObject.SetActiveRecursively(false);
			return;
		}
		else
		{
			if (!_filter.gameObject.active)
				_filter.gameObject.SetActiveRecursively(true);
		}

		Vector2[] uvs = new Vector2[4]; 
		
		uvs[0] = new Vector2 ( frame.uvs.x, frame.uvs.y );
		uvs[1] = new Vector2 ( frame.uvs.x + frame.uvs.width, frame.uvs.y );
		uvs[2] = new Vector2 ( frame.uvs.x + frame.uvs.width, frame.uvs.y + frame.uvs.height);
		uvs[3] = new Vector2 ( frame.uvs.x, frame.uvs.y + frame.uvs.height);
		
		Rect size;
		
		if (resize)
		{
			size = new Rect(resizeFactor * frame.x, resizeFactor * frame.y, resizeFactor * frame.width, resizeFactor * frame.height);
		}
		else
		{
			size = new Rect(frame.x, frame.y, frame.width, frame.height);
		}
		
		// Offsets are added after scaling, so resizeFactor does not multiply them, but doubleSize
		// below doubles them together with the position.
		size.x += horizontalOffset;
		size.y += verticalOffset;
		
		if (doubleSize)
		{
			size.x *= 2;
			size.y *= 2;
			size.width *= 2;
			size.height *= 2;
		}
		
		QuadGenerator.SetQuadSize(_filter, 1, size);
		_filter.mesh.uv = uvs;
	}
}
