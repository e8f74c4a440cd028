/*
 * Plays a level intro. Go rewinds an optional intro animation. The _Go coroutine blocks pausing,
 * hides the HUD and shows either faded title and name texts or that animation. It then restores
 * the HUD, pausing, the level timer and player controls, and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class LevelBegin : MonoBehaviour {

    public GUITextFader titleFader;
    public GUITextFader nameFader;
    public Animation targetAnimation;
    public bool showGUIOnEnd = true;

    void Awake()
    {
    }
    
    
    public void Go()
    {
        // On met l'animation au début
        if(targetAnimation != null)
        {
        	// Rewinds, plays, samples and stops, which poses the animated object at its first
        	// frame without running it until _Go plays it.
        	targetAnimation[targetAnimation.clip.name].time = 0;
        	targetAnimation.Play();
        	targetAnimation.Sample();
        	targetAnimation.Stop();
        }
        StartCoroutine("_Go");
    }

    IEnumerator _Go()
    {
        PauseMenu.GetInstance().canPause = false;

        if (titleFader != null && nameFader != null)
        {
            titleFader.FadeOutImmediate();
            nameFader.FadeOutImmediate();
        }

        // Waits frame by frame until CameraTraveling exists, because the next steps use its
        // full-screen fader.
        while (CameraTraveling.GetInstance() == null)
        {
            yield return 0;
        }
        
        // Quand il n'y a pas animiation get ready, on fait le GUI fader sinon on appelle pas.
        if(targetAnimation == null)
        	CameraTraveling.GetInstance().fullScreenFader.FadeInImmediate();
        
        DialogManager.GetInstance().hud.HideHUD();

        // titre qui appariassent en fondu ou animation ?
        if(targetAnimation == null)
        {
	        yield return StartCoroutine(titleFader.FadeIn());
	        yield return StartCoroutine(nameFader.FadeIn());
	
	        yield return new WaitForSeconds(1);
	
	        yield return StartCoroutine(titleFader.FadeOut());
	        // Runs on CameraTraveling and is not awaited, so the screen fade overlaps the name
	        // fade-out. It also keeps running after this object is destroyed.
	        CameraTraveling.GetInstance().StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeOut());
	        yield return StartCoroutine(nameFader.FadeOut());
        }
        else
        {
        	// Animation
        	targetAnimation.transform.parent = Camera.main.transform;
        	// Pins the animation half a unit in front of the main camera, following it.
        	targetAnimation.transform.localPosition = new Vector3(0, 0, 0.5f);
        	targetAnimation.transform.localScale = Vector3.one;
        	targetAnimation.transform.localRotation = Quaternion.identity;
        	targetAnimation.Play();
        	yield return new WaitForSeconds(targetAnimation.clip.length);
        	
        	Destroy(targetAnimation.gameObject);
        }
        
        if (showGUIOnEnd)
            DialogManager.GetInstance().hud.FadeHUDIn();

        PauseMenu.GetInstance().canPause = true;

        // Lets the level timer in SceneInfo count again.
        SceneInfo.updateLevelTime = true;

        // On active le joueur comme le GO (meme si il a ete disable pour attendre)
        if(!PlayerManager.GetInstance().startedWithCutscene)
    		PlayerManager.GetInstance().EnableControls();

        // Destroying itself makes the intro run once.
        Destroy(gameObject);
    }

    void Update()
    {
	
    }
}
