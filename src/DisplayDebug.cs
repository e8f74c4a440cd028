/*
 * Shows two frame-rate readouts in debug mode. One Fps tracker is stepped from Update for rendered
 * frames and the other from FixedUpdate for physics steps. Each tracker measures real time between
 * its own calls and refreshes its text every 0.5 s and every 2 s. Only the rendering tracker
 * records its stats to StaticLoader.
 */
using UnityEngine;


[System.Serializable]
class Fps {
	private bool record = false;
	
    private float lastRealTime;
    private float lastUpdateTime;
	
    private int frames;
    private float cumSquare = 0;
    private float currentMaximum = float.PositiveInfinity;
    private float minimum;
    private float maximum;
    private float currentMinimum;
    private float rangeTimeLeft;
	
	private float timeLeft; // Left time for current interval
    private float updateInterval;
    private float rangeUpdateInterval;
	
	public void Init(float updateInterval, float rangeUpdateInterval, bool record=false) {
		timeLeft = updateInterval;
        this.updateInterval = updateInterval;
		this.rangeUpdateInterval = rangeUpdateInterval;
        rangeTimeLeft = rangeUpdateInterval ;
        lastRealTime = Time.realtimeSinceStartup;
        lastUpdateTime = lastRealTime;
    	this.record = record;
	}
	
	public void Update(GUIText gtext) {
		
        bool ok = false;
        float now = Time.realtimeSinceStartup;
        float dt = now - lastRealTime;
        timeLeft -= dt;
        rangeTimeLeft -= dt;
        frames++;
		
        // The names are inverted: currentMaximum keeps the shortest frame time and currentMinimum
        // the longest. At the end of a window, taking 1/time turns them into rates. For example, a
        // shortest time of 0.01 s gives a maximum of 100 FPS.
        currentMaximum = Mathf.Min(currentMaximum, dt);
        currentMinimum = Mathf.Max(currentMinimum, dt);
		
        cumSquare += 1/(dt*dt); // Sum of squares
		
		// EX is the frame count divided by the time since the last interval reset. DX is the mean
		// of the squared per-frame rates minus EX squared, and its square root is shown as e.
		float EX = frames / (now - lastUpdateTime);
		float DX = cumSquare / frames - EX * EX;
		
		// Leftover time is added back rather than reset, so any overshoot carries into the next
		// period.
		if( timeLeft <= 0.0 ) {
			ok = true;
			timeLeft += updateInterval;
			frames = 0;
			cumSquare = 0;
			lastUpdateTime = now;
			
		}
		if (rangeTimeLeft <= 0.0) {
        	ok = true;
        	rangeTimeLeft += rangeUpdateInterval;
			
			// Update range
			maximum = 1/currentMaximum;
			minimum = 1/currentMinimum;
			
			// Reset forever
        	currentMinimum = 0;
        	currentMaximum = float.PositiveInfinity;
			
        	if(record) {
				StaticLoader.GetInstance().fpsStats.RecordFps(EX,minimum,maximum,Mathf.Sqrt(DX));
			}
		}
        if(ok) {
        	string fpsText = string.Format ("{0:F2} FPS [",EX) + string.Format ("{0:F2};",minimum) + string.Format("{0:F2}]",maximum) + string.Format(" e={0:F2}",Mathf.Sqrt(DX));
			
        	gtext.text = fpsText;
			// The colour follows the lowest rate of the last window: red below 10, yellow below
			// 30, otherwise green.
			if(minimum<10){
				gtext.material.color = Color.red;
			} else if(minimum<30)
			{
				gtext.material.color = Color.yellow;
			} else  {
				gtext.material.color = Color.green;
			}
			
		}
        lastRealTime = now;
    }
}

public class DisplayDebug : MonoBehaviour {
	
	public GUIText graphicFPS;
	public GUIText physicFPS;
	
	private Fps graphic = new Fps();
	private Fps physic = new Fps();
	
	public const float updateInterval = 0.5f;
	public const float rangeUpdateInterval = 2.0f;
	
	/// <summary>
	/// Outside debug mode both text components are destroyed, and both update methods return early.
	/// </summary>
	void Start () {
		if(!StaticLoader.debugMode) {
			Destroy(graphicFPS);
			Destroy(physicFPS);
		} else {
			graphic.Init(updateInterval,rangeUpdateInterval,true);	
			physic.Init(updateInterval,rangeUpdateInterval);	
		}
	}
	
	void Update() {
		if(!StaticLoader.debugMode) {
			return;
		}
		graphic.Update(graphicFPS);
	}
	void FixedUpdate() {
		if(!StaticLoader.debugMode) {
			return;
		}
		physic.Update(physicFPS);
	}
}
