/*
 * Keeps graphics and audio options in one scene object, applies them to the main camera, lights,
 * lightmaps, Water objects and SoundManager, and saves each change to PlayerPrefs. Awake either
 * writes first-run defaults or restores the saved resolution, then after a few frames
 * ApplySettings replays quality and audio from PlayerPrefs. SetQualityLevel fans out into the
 * shadow, glow, noise and water setters, and shadows also drive dual lightmaps and deferred
 * rendering.
 */
using UnityEngine;
using System.Collections;

public class SettingsManager : MonoBehaviour {

	/// <summary>
	/// Cached shadow light; UpdateShadows swaps in the first active directional light when this is
	/// null or its GameObject is inactive.
	/// </summary>
	public Light directionalLight = null;
	
	private static SettingsManager instance = null;
	public enum WaterQuality {Fastest, Fast, Simple, Good, Beautiful, Fantastic};
	
	/// <summary>
	/// Defaults only until ApplySettings: audio comes from PlayerPrefs, and the rest is rewritten
	/// by SetQualityLevel for levels 0 to 5.
	/// </summary>
	private bool glowEnabled = true;
	private bool noiseEnabled = true;
	private bool deferredRendering = true;
	private bool dualLightmap = true;
	private bool shadowsEnabled = true;
	private bool musicEnabled = true;
	private float musicVolume = 0.5f;
	private float sfxVolume = 0.5f;
	private WaterQuality waterQuality = WaterQuality.Good;

	
	public	static SettingsManager GetInstance()
	{
		if (instance == null)
		{
			instance = (SettingsManager)GameObject.FindObjectOfType(typeof(SettingsManager));
		}
		return instance;
	}

	public bool IsFullScreen()
	{
		return Screen.fullScreen;
	}

	/// <summary>
	/// Index into Screen.resolutions, the order GetSupportedResolutions lists; an out-of-range
	/// index throws.
	/// </summary>
	public void SetResolution(int index, bool fullScreen)
	{
		Resolution r = Screen.resolutions[index];
		SetResolution(r.width, r.height, fullScreen);
	}

	public void SetResolution(int width, int height, bool fullScreen)
	{
		Debug.Log("SetResolution(" + width + "x" + height + ", "+fullScreen+")");
		Screen.SetResolution(width, height, fullScreen);
		
		// Listeners are told from a coroutine because Screen.SetResolution only takes effect at
		// the end of the frame.
		StartCoroutine(_NotifyResolutionChange(width, height, fullScreen));
	}

	/// <summary>
	/// Matches the main camera's pixel size against Screen.resolutions; with no match, for example
	/// a 1000x700 window, it returns 0, the first entry.
	/// </summary>
	public int GetCurrentResolution()
	{
		Resolution[] resolutions = Screen.resolutions;
		for (int i = 0; i < resolutions.Length; i++)
		{
			Resolution r = resolutions[i];
			if (r.width == Camera.main.pixelWidth && r.height == Camera.main.pixelHeight)
			{
				return i;
			}
		}
		return 0;
	}


	/// <summary>
	/// Converts an index to width and height; callers must run it with StartCoroutine.
	/// </summary>
	public IEnumerator ApplyVideoSettings(int index, bool fullScreen, int quality) 
	{
		Resolution res = Screen.resolutions[index];
		yield return StartCoroutine(ApplyVideoSettings(res.width, res.height, fullScreen, quality));
	}

	/// <summary>
	/// Resolution first, one real-time second, the quality level, another second, and only then the
	/// PlayerPrefs writes.
	/// </summary>
	IEnumerator ApplyVideoSettings(int width, int height, bool fs, int quality) 
	{
		SetResolution(width, height, fs);

		Timer t = new Timer();
		t.realTime = true;
		t.SetInterval(1.0f);
		yield return StartCoroutine(t.WaitForEnd());

		SetQualityLevel(quality);

		t.ReStart();
		yield return StartCoroutine(t.WaitForEnd());

		// The Screenmanager keys are the ones the Unity player reads at startup; ScreenWidth,
		// ScreenHeight and ScreenFullScreen are read by WaitBeforeSettingFirstResolution.
		PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
		PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
		SetBoolToPlayerPrefs("Screenmanager Is Fullscreen mode", fs);

		PlayerPrefs.SetInt("ScreenWidth", width);
		PlayerPrefs.SetInt("ScreenHeight", height);
		SetBoolToPlayerPrefs("ScreenFullScreen", fs);

		PlayerPrefs.SetInt("qualityLevel", quality);
	}
	
	IEnumerator _NotifyResolutionChange(int width, int height, bool fs)
	{
		yield return new WaitForEndOfFrame();
		yield return 0;
		NotifyResolutionChange();
	}
	
	void NotifyResolutionChange()
	{
		ResolutionListener[] listeners =(ResolutionListener[]) GameObject.FindObjectsOfType(typeof(ResolutionListener));
		foreach (ResolutionListener r in listeners)
		{
			r.OnResolutionChanged();
		}
	}
	
	/// <summary>
	/// Labels like "1920x1080" in Screen.resolutions order, so a selected index can go straight to
	/// SetResolution or ApplyVideoSettings.
	/// </summary>
	public string[] GetSupportedResolutions()
	{
		Resolution[] resolutions = Screen.resolutions;
		string[] array = new string[resolutions.Length];
		int i = 0;
		foreach(Resolution r in resolutions)
		{
			string s = r.width + "x" + r.height;
			array[i] = s;
			i++;
		}
		return array;
	}
	
	/// <summary>
	/// Each setter stores the field, applies it to the scene, then persists it as 1 or 0 via
	/// SetBoolToPlayerPrefs.
	/// </summary>
	public void SetGlowEnabled(bool _enabled)
	{
		glowEnabled = _enabled;
		UpdateGlow();
		SetBoolToPlayerPrefs("glowEnabled", glowEnabled);
	}
	
	public void UpdateGlow()
	{
		// No effect without a GlowEffect on the main camera; the field still records the choice.
		GlowEffect glow = Camera.main.GetComponent<GlowEffect>();
		if(glow!=null)
		{
			glow.enabled = glowEnabled;
		}
	}
	
	public bool IsGlowEnabled()
	{
		return glowEnabled;
	}
	
	public void SetNoiseEnabled(bool _enabled)
	{
		// An EditableLevel with noise false forces noise off, and that forced value is saved:
		// requesting true there stores 0 under noiseEnabled.
		bool b = _enabled;
		EditableLevel l = (EditableLevel) GameObject.FindObjectOfType(typeof(EditableLevel));
		if (l != null && l.noise == false)
			b = false;
		
		noiseEnabled = b;
		UpdateNoise();
		SetBoolToPlayerPrefs("noiseEnabled", noiseEnabled);
	}
	
	public void UpdateNoise()
	{
		NoiseEffect noise = Camera.main.GetComponent<NoiseEffect>();
		if(noise!=null)
		{
			noise.enabled = noiseEnabled;
		}
	}
	
	public bool IsNoiseEnabled()
	{
		return noiseEnabled;
	}
	
	public void SetShadowsEnabled(bool _enabled)
	{
		shadowsEnabled = _enabled;
		UpdateShadows();
		SetBoolToPlayerPrefs("shadowsEnabled", shadowsEnabled);
	}
	
	/// <summary>
	/// Returns early when no active directional light exists, leaving lightmap mode and rendering
	/// path untouched.
	/// </summary>
	public void UpdateShadows()
	{
		//Find a light
		if (directionalLight == null || !directionalLight.gameObject.active)
		{
			directionalLight = null;
			Object[] lights = GameObject.FindObjectsOfType(typeof(Light));
			foreach (Light light in lights)
			{
				if (light.gameObject.active && light.type == LightType.Directional)
				{
					directionalLight = light;
					break;
				}
			}
			if (directionalLight == null)
				return;
		}
		
		// Shadows switch dual lightmaps and deferred rendering with them, overwriting and saving
		// those two settings.
		if (shadowsEnabled)
		{
			directionalLight.shadows = LightShadows.Soft;
			SetDualLightmapsEnabled(true);
			SetDeferredRenderingEnabled(true);
		}
		else
		{
			directionalLight.shadows = LightShadows.None;
			SetDualLightmapsEnabled(false);
			SetDeferredRenderingEnabled(false);
		}
	}
	
	public bool AreShadowsEnabled()
	{
		return shadowsEnabled;
	}
	
	public void SetDeferredRenderingEnabled(bool _enabled)
	{
		deferredRendering = _enabled;
		UpdateDeferredRendering();
		SetBoolToPlayerPrefs("deferredRendering", deferredRendering);
	}
	
	public void UpdateDeferredRendering()
	{
		if (deferredRendering)
		{
			Camera.main.renderingPath = RenderingPath.DeferredLighting;
		}
		else
		{
			Camera.main.renderingPath = RenderingPath.Forward;
		}
	}
	
	public bool IsDeferredRenderingEnabled()
	{
		return deferredRendering;
	}
	
	public void SetDualLightmapsEnabled(bool _enabled)
	{
		dualLightmap = _enabled;
		UpdateDualLightmaps();
		SetBoolToPlayerPrefs("dualLightmap", dualLightmap);
	}
	
	public void UpdateDualLightmaps()
	{
		if (dualLightmap)
		{
			LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		}
		else
		{
			LightmapSettings.lightmapsMode = LightmapsMode.Single;
		}
	}
	
	public bool IsDualLightmapEnabled()
	{
		return dualLightmap;
	}
	
	public void SetMusicEnabled(bool _enabled)
	{
		// Acts only on a change, so a repeated call neither restarts nor stops the music;
		// ApplySettings skips this check by assigning the field directly.
		if (musicEnabled != _enabled)
		{
			musicEnabled = _enabled;
			UpdateMusic();
			SetBoolToPlayerPrefs("musicEnabled", musicEnabled);
		}
	}
	
	void UpdateMusic()
	{
		if (musicEnabled)
		{
			SoundManager.GetInstance().PlayMusic(SoundManager.GetInstance().defaultMusic);
		}
		else
		{
			SoundManager.GetInstance().StopMusic();
		}
	}
	
	public bool IsMusicEnabled()
	{
		return musicEnabled;
	}
	
	public void SetMusicVolume(float volume)
	{
		// The check uses the unclamped input: with 1.0 stored, a call with 1.5 passes, clamps back
		// to 1.0 and rewrites the same value.
		if (musicVolume != volume)
		{
			musicVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
			UpdateMusicVolume();
			PlayerPrefs.SetFloat("musicVolume", musicVolume);
		}
	}
	
	void UpdateMusicVolume()
	{
		SoundManager.GetInstance().SetMusicVolume(musicVolume, true);
	}
	
	public float GetMusicVolume()
	{
		return musicVolume;
	}
	
	public void SetSFXVolume(float volume)
	{
		if (sfxVolume != volume)
		{
			sfxVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
			UpdateSFXVolume();
			PlayerPrefs.SetFloat("sfxVolume", sfxVolume);
		}
	}
	
	void UpdateSFXVolume()
	{
		SoundManager.GetInstance().SetSFXVolume(sfxVolume);
	}
	
	public float GetSFXVolume()
	{
		return sfxVolume;
	}
	
	public void SetWaterQuality(WaterQuality _quality)
	{
		waterQuality = _quality;
		UpdateWaterQuality();
		PlayerPrefs.SetString("waterQuality", waterQuality.ToString());
	}
	
	public void UpdateWaterQuality()
	{
		Object[] waters = GameObject.FindObjectsOfType(typeof(Water));
		
		foreach (Water w in waters)
		{
			switch (waterQuality)
			{
			// Fastest changes only the mode and keeps the current texture size; Fast and Simple
			// apply identical settings.
			case WaterQuality.Fastest:
				w.m_WaterMode = Water.WaterMode.Simple;
				break;
			case WaterQuality.Fast:
				w.m_WaterMode = Water.WaterMode.Reflective;
				w.m_TextureSize = 128;
				break;
			case WaterQuality.Simple:
				w.m_WaterMode = Water.WaterMode.Reflective;
				w.m_TextureSize = 128;
				break;
			case WaterQuality.Good:
				w.m_WaterMode = Water.WaterMode.Refractive;
				w.m_TextureSize = 256;
				break;
			case WaterQuality.Beautiful:
				w.m_WaterMode = Water.WaterMode.Refractive;
				w.m_TextureSize = 512;
				break;
			case WaterQuality.Fantastic:
				w.m_WaterMode = Water.WaterMode.Refractive;
				w.m_TextureSize = 1024;
				break;
			default:
				break;
			}
		}
	}
	
	public WaterQuality GetWaterQuality()
	{
		return waterQuality;
	}
	
	//Can't use static variables because they reset when scene reloads
	private void Awake()
	{
		// Assigned first so GetInstance returns this object without a scene search.
		instance = this;

		// A missing firstRun key counts as a first launch; the flag is cleared before the defaults
		// coroutine starts.
		if (GetBoolFromPlayerPrefs("firstRun", true))
		{
			SetBoolToPlayerPrefs("firstRun", false);
			StartCoroutine("SetDefaultSettings");
		}
		else
		{
			StartCoroutine("WaitBeforeSettingFirstResolution");
		}
	}
	
	/// <summary>
	/// Two frames before restoring the saved resolution, two more before ApplySettings; missing
	/// keys fall back to a 1024x768 window.
	/// </summary>
	IEnumerator WaitBeforeSettingFirstResolution()
	{
		yield return 0;
		yield return 0;
		int width = PlayerPrefs.GetInt("ScreenWidth", 1024);
		int height = PlayerPrefs.GetInt("ScreenHeight", 768);
		bool fs = GetBoolFromPlayerPrefs("ScreenFullScreen", false);
		SetResolution(width, height, fs);

		//wait until setResolution is done
		yield return 0;
		yield return 0;

		ApplySettings();
	}
	
	
	/// <summary>
	/// Uses the last Screen.resolutions entry, which Unity sorts as the largest, and writes default
	/// audio, quality 3 and that resolution for ApplySettings to read back.
	/// </summary>
	public IEnumerator SetDefaultSettings() { //is coroutine !!
		Debug.Log("Default settings.");
		
		//leave fullscreen, then wait a frame before maximizing resolution !
		Screen.fullScreen = false;
		yield return 0;
	    Resolution[] resolutions = Screen.resolutions;
		Resolution res = resolutions[resolutions.Length-1];
		SetResolution(res.width, res.height, true);
		
		SetBoolToPlayerPrefs("musicEnabled", true);
		PlayerPrefs.SetFloat("musicVolume", 0.7f);
		PlayerPrefs.SetFloat("sfxVolume", 1.0f);
		PlayerPrefs.SetInt("qualityLevel", 3);
		PlayerPrefs.SetInt("ScreenWidth", res.width);
		PlayerPrefs.SetInt("ScreenHeight", res.height);
		SetBoolToPlayerPrefs("ScreenFullScreen", true);
		
		//wait until setResolution is done
		yield return 0;
		yield return 0;

		ApplySettings();
	}
	
	/// <summary>
	/// Applies quality first, then sets the audio fields straight from PlayerPrefs, bypassing the
	/// setters' change checks so SoundManager is updated even when values match. Defaults: level 3,
	/// music on, 0.7, 1.0.
	/// </summary>
	public void ApplySettings()
	{
		int qualityLevel = PlayerPrefs.GetInt("qualityLevel", 3);
		SetQualityLevel(qualityLevel);
		musicEnabled = GetBoolFromPlayerPrefs("musicEnabled");
		UpdateMusic();
		musicVolume = PlayerPrefs.GetFloat("musicVolume", 0.7f);
		UpdateMusicVolume();
		sfxVolume = PlayerPrefs.GetFloat("sfxVolume", 1.0f);
		UpdateSFXVolume();
	}
	
	private void SetBoolToPlayerPrefs(string variableName, bool val)
	{
		int t = 0;
		if (val)
			t = 1;
		
		PlayerPrefs.SetInt(variableName, t);
	}
	
	private bool GetBoolFromPlayerPrefs(string variableName)
	{
		return GetBoolFromPlayerPrefs(variableName, true);
	}
	
	/// <summary>
	/// Only a stored 1 reads as true; any other int, such as 2, is false.
	/// </summary>
	private bool GetBoolFromPlayerPrefs(string variableName, bool defaultValue)
	{
		int d = 0;
		if (defaultValue)
			d = 1;
		int t = PlayerPrefs.GetInt(variableName, d);
		if (t == 1)
			return true;
		return false;
	}
	
	//Levels
	//0 fastest:       	shadow(no) glow(no)  noise (no)	water(fastest)
	//1 fast:			shadows(no) glow(yes)  noise (no)	water(fast)
	//2 simple:			shadows(no) glow(yes)  noise (yes)	water(simple)
	//3 good:			shadows(yes) glow(yes) noise(yes) water(good)
	//4 beautiful:		shadows(yes) glow(yes) noise(yes) water(beautiful)
	//5 fantastic:      shadows(yes) glow(yes) noise(yes) water(fantastic)
	
	public void SetQualityLevel(int level)
	{
		// Sets Unity's quality index, then the toggles in the table above; a level outside 0 to 5
		// reaches QualitySettings only. Each setter saves its own key, so every change here
		// rewrites those prefs.
		QualitySettings.SetQualityLevel(level);
		switch(level)
		{
		case 0:
			SetShadowsEnabled(false);
			SetGlowEnabled(false);
			SetNoiseEnabled(false);
			SetWaterQuality(WaterQuality.Fastest);
			break;
		case 1:
			SetShadowsEnabled(false);
			SetGlowEnabled(true);
			SetNoiseEnabled(false);
			SetWaterQuality(WaterQuality.Fast);
			break;
		case 2:
			SetShadowsEnabled(false);
			SetGlowEnabled(true);
			SetNoiseEnabled(true);
			SetWaterQuality(WaterQuality.Simple);
			break;
		case 3:
			SetShadowsEnabled(true);
			SetGlowEnabled(true);
			SetNoiseEnabled(true);
			SetWaterQuality(WaterQuality.Good);
			break;
		case 4:
			SetShadowsEnabled(true);
			SetGlowEnabled(true);
			SetNoiseEnabled(true);
			SetWaterQuality(WaterQuality.Beautiful);
			break;
		case 5:
			SetShadowsEnabled(true);
			SetGlowEnabled(true);
			SetNoiseEnabled(true);
			SetWaterQuality(WaterQuality.Fantastic);
			break;
		default:
			break;
		}
	}
}
