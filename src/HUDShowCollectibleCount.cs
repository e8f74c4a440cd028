/*
 * Drives the in-game HUD counters: each frame, Update compares secondary weapon, ammo, sey count,
 * lives and health with the last values shown and rewrites only what changed. Pickup methods send
 * a trail from a ring of ten pooled GUITrail clones toward the matching counter, and OnTrailEnded
 * makes that counter pulse and emit particles. Health is a grid of cloned icons worth two points
 * each. The fade and hide methods set hudHidden, which suppresses life-icon pulses.
 */
using UnityEngine;

public class HUDShowCollectibleCount : MonoBehaviour {

	public GameObject hudParent;
	public Fader[] faders;
	public TextMesh secondaryAmmoText;
	public Renderer secondaryAmmoIcon;
	public Texture2D[] secondaryIcons;
	public ParticleEmitter ammoEmitter;
	public Pulse ammoPulse;
	public Transform ammoTarget;
	public ParticleEmitter oneupEmitter;
	public Pulse oneupPulse;
	public Transform oneupTarget;
	public GUITrail trailTemplate;
	private int currentTrail;
	private GUITrail[] trails;
	public Texture2D seyTrailTexture;
	public Texture2D healthTrailTexture;
	public Texture2D lifeTrailTexture;
	public Texture2D weaponTrailTexture;
	public ParticleEmitter riceEmitter;
	public Pulse ricePulse;
	public Transform riceTarget;
	public TextMesh riceCountText;
	public TextMesh livesCountText;
	public ParticleEmitter healthEmitter;
	public Transform healthTarget;
	
	public int lifeIconLines;
	public int lifeIconColumns;
	public Vector2 lifeIconOrigin;
	public Vector2 lifeIconSize;
	public GameObject lifeIconTemplate;
	private GameObject[] lifeIcons;
	public Texture2D fullLifeTexture;
	public Texture2D semiLifeTexture;
	/// <summary>
	/// Starts at the enum's zero value, so the icon is assigned only once the reported weapon type
	/// differs from it.
	/// </summary>
	private Weapons lastSecondaryWeaponType;
	
	/// <summary>
	/// These start at -1 so the first Update treats the current values as changed and writes them,
	/// unless a value is itself -1.
	/// </summary>
	private int lastSecondaryAmmoCount = -1;
	private int lastRiceCount = -1;
	private int lastLifeCount = -1;
	private int lastLivesCount = -1;
	/// <summary>
	/// Set by FadeHUDOut and HideHUD and cleared only by FadeHUDIn; while it is true, damage and
	/// health pulses on life icons are skipped.
	/// </summary>
	private bool hudHidden = false;
	
	private static HUDShowCollectibleCount instance = null;
	public static HUDShowCollectibleCount GetInstance()
	{
		if (instance == null)
		{
			instance = (HUDShowCollectibleCount)FindObjectOfType(typeof(HUDShowCollectibleCount));
		}
		return instance;
	}
	
	/// <summary>
	/// Clones the trail template ten times under the same parent with its local transform, then
	/// builds the life icon grid, which Update, the fades and HideHUD all rely on.
	/// </summary>
	void Awake()
	{
		int trailCount = 10;
		currentTrail = 0;
		trails = new GUITrail[trailCount];
		for (int i = 0; i < trailCount; ++i)
		{
			GameObject go = (GameObject)Instantiate(trailTemplate.gameObject);
			go.transform.parent = trailTemplate.transform.parent;
			go.transform.localPosition = trailTemplate.transform.localPosition;
			go.transform.localRotation = trailTemplate.transform.localRotation;
			go.transform.localScale = trailTemplate.transform.localScale;
			trails[i] = go.GetComponent<GUITrail>();
		}
		GenerateIcons();
	}
	
	/// <summary>
	/// Called when a trail arrives; the trail's collectibleType picks the counter that reacts, and
	/// any other type does nothing.
	/// </summary>
	public void OnTrailEnded(GUITrail t)
	{
		switch (t.collectibleType)
		{
		case Collectible.CollectibleType.Sey:
			ricePulse.PulseNow();
			riceEmitter.Emit();
			break;
		case Collectible.CollectibleType.SecondaryWeapon:
			ammoPulse.PulseNow();
			ammoEmitter.Emit();
			break;
		case Collectible.CollectibleType.Life:
			oneupPulse.PulseNow();
			oneupEmitter.Emit();
			break;
		case Collectible.CollectibleType.Health:
			PulseHealth();
			break;
		}
	}
	
	/// <summary>
	/// The ring index advances first and then wraps, so 9 goes to 10 and back to 0. If the trail in
	/// that slot is still running, this pickup shows no trail at all; it does not wait or look for
	/// a free slot.
	/// </summary>
	public void PickupSeY(Vector3 origin, int count)
	{
		currentTrail++;
		if (currentTrail >= trails.Length)
		{
			currentTrail = 0;
		}
		if (!trails[currentTrail].IsRunning())
		{
			trails[currentTrail].collectibleType = Collectible.CollectibleType.Sey;
			trails[currentTrail].Go(origin, riceTarget, seyTrailTexture);
		}
	}
	
	public void PickupAmmo(Vector3 origin, int count)
	{
		currentTrail++;
		if (currentTrail >= trails.Length)
		{
			currentTrail = 0;
		}
		if (!trails[currentTrail].IsRunning())
		{
			trails[currentTrail].collectibleType = Collectible.CollectibleType.SecondaryWeapon;
			trails[currentTrail].Go(origin, ammoTarget, weaponTrailTexture);
		}
	}
	
	public void PickupOneup(Vector3 origin, int count)
	{
		currentTrail++;
		if (currentTrail >= trails.Length)
		{
			currentTrail = 0;
		}
		if (!trails[currentTrail].IsRunning())
		{
			trails[currentTrail].collectibleType = Collectible.CollectibleType.Life;
			trails[currentTrail].Go(origin, oneupTarget, lifeTrailTexture);
		}
	}
	
	/// <summary>
	/// Health trails aim at healthTarget and end in PulseHealth instead of a counter pulse.
	/// </summary>
	public void PickupHealth(Vector3 origin, int count)
	{
		currentTrail++;
		if (currentTrail >= trails.Length)
		{
			currentTrail = 0;
		}
		if (!trails[currentTrail].IsRunning())
		{
			trails[currentTrail].collectibleType = Collectible.CollectibleType.Health;
			trails[currentTrail].Go(origin, healthTarget, healthTrailTexture);
		}
	}
	
	/// <summary>
	/// The fade coroutines run on this component, so they stop if this object is disabled or
	/// destroyed.
	/// </summary>
	public void FadeHUDOut()
	{
		foreach (Fader f in faders)
		{
			StartCoroutine(f.FadeOut());
		}
		foreach (GameObject g in lifeIcons)
		{
			g.GetComponent<Pulse>().StopPulse();
			StartCoroutine(g.GetComponent<Fader>().FadeOut());
		}
		hudHidden = true;
	}
	
	public void FadeHUDIn()
	{
		foreach (Fader f in faders)
		{
			StartCoroutine(f.FadeIn());
		}
		foreach (GameObject g in lifeIcons)
		{
			g.GetComponent<Pulse>().StopPulse();
			StartCoroutine(g.GetComponent<Fader>().FadeIn());
		}
		hudHidden = false;
	}
	
	public void HideHUD()
	{
		Debug.Log("Hide HUD");
		hudHidden = true;
		foreach (Fader f in faders)
		{
			f.FadeOutImmediate();
		}
		foreach (GameObject g in lifeIcons)
		{
			g.GetComponent<Pulse>().StopPulse();
			g.GetComponent<Fader>().FadeOutImmediate();
		}
	}
	
	/// <summary>
	/// Lays out lifeIconLines × lifeIconColumns clones row-major, starting at the template: columns
	/// step right by lifeIconSize.x and rows step down by lifeIconSize.y. With 3 columns, size
	/// (0.1, 0.1) and the template at (0, 0), index 4 (j=1, i=1) lands at (0.1, -0.1, 0). The
	/// origin is read from the template, which overwrites any value set on lifeIconOrigin.
	/// </summary>
	private void GenerateIcons()
	{
		lifeIconOrigin = lifeIconTemplate.transform.localPosition;
		Vector2 org = (Vector2) lifeIconTemplate.transform.localPosition;
		
		lifeIcons = new GameObject[lifeIconLines * lifeIconColumns];
		for (int j = 0; j < lifeIconLines; ++j)
		{
			org.x = lifeIconOrigin.x;
			for (int i = 0; i < lifeIconColumns; ++i)
			{
				GameObject go = (GameObject)Instantiate(lifeIconTemplate);
				go.transform.parent = lifeIconTemplate.transform.parent;
				go.transform.localPosition = new Vector3(org.x, org.y, 0);
				go.transform.localScale = lifeIconTemplate.transform.localScale;
				org.x += lifeIconSize.x;
				lifeIcons[lifeIconColumns * j + i] = go;
			}
			org.y -= lifeIconSize.y;
		}
	}
	
	/// <summary>
	/// Alternative layout that sets GUITexturePlacer margins instead of local positions; each row
	/// also gets its own z, starting at 1.
	/// </summary>
	private void GenerateIcons2D()
	{
		Vector2 org = lifeIconOrigin;
		float z = 1;
		
		lifeIcons = new GameObject[lifeIconLines * lifeIconColumns];
		for (int j = 0; j < lifeIconLines; ++j)
		{
			org.x = lifeIconOrigin.x;
			for (int i = 0; i < lifeIconColumns; ++i)
			{
				GameObject go = (GameObject)Instantiate(lifeIconTemplate);
				GUITexturePlacer placer = go.GetComponent<GUITexturePlacer>();
				go.transform.parent = transform;
				Vector3 position = go.transform.position;
				position.z = z;
				go.transform.position = position;
				placer.margins = org;
				org.x += lifeIconSize.x;
				lifeIcons[lifeIconColumns * j + i] = go;
			}
			org.y -= lifeIconSize.y;
			z += 1;
		}
	}

	void Update()
	{
		if ((FightManager.GetInstance() == null) || (PlayerManager.GetInstance() == null))
		{
			return;
		}
		UpdateSecondaryAmmoIcon();
		UpdateSecondaryAmmo();
		UpdateRiceCount();
		UpdateLivesCount();
		UpdateLife();
	}
	
	private void UpdateSecondaryAmmoIcon()
	{
		if (FightManager.GetInstance().GetCurrentSecondaryWeaponType() != lastSecondaryWeaponType)
		{
			lastSecondaryWeaponType = FightManager.GetInstance().GetCurrentSecondaryWeaponType();
			ShowSecondaryAmmo(true);
			// The weapon type's integer value indexes secondaryIcons, so the array needs an entry
			// for every value that can be reported.
			secondaryAmmoIcon.material.mainTexture = secondaryIcons[(int)lastSecondaryWeaponType];
		}
	}
	
	/// <summary>
	/// Example: ammo reaches 0 with SHURIKEN equipped, so the counter hides. When ammo later
	/// changes, the old value 0 triggers ShowSecondaryAmmo(true) before the new count is written.
	/// </summary>
	private void UpdateSecondaryAmmo()
	{
		if (FightManager.GetInstance().GetCurrentSecondaryAmmunition() != lastSecondaryAmmoCount)
		{
			if (lastSecondaryAmmoCount == 0)
			{
				ShowSecondaryAmmo(true);
			}
			
			lastSecondaryAmmoCount = FightManager.GetInstance().GetCurrentSecondaryAmmunition();
			secondaryAmmoText.text = lastSecondaryAmmoCount.ToString();
			if ((lastSecondaryAmmoCount == 0) && (lastSecondaryWeaponType == Weapons.SHURIKEN))
			{
				ShowSecondaryAmmo(false);
			}
		}
	}
	
	private void ShowSecondaryAmmo(bool show)
	{
		// With infinite ammunition the number stays hidden whatever show is, while the icon still
		// follows show.
		if (FightManager.GetInstance().IsSecondaryAmmunitionInfinite())
		{
			secondaryAmmoText.gameObject.SetActiveRecursively(false);
		}
		else
		{
			secondaryAmmoText.gameObject.SetActiveRecursively(show);
		}
		secondaryAmmoIcon.gameObject.SetActiveRecursively(show);
	}
	
	private void UpdateRiceCount()
	{
		if (SceneInfo.GetInstance().seyCount != lastRiceCount)
		{
			lastRiceCount = SceneInfo.GetInstance().seyCount;
			riceCountText.text = lastRiceCount.ToString();
		}
	}

	private void UpdateLivesCount()
	{
		if (SceneInfo.GetInstance().lives != lastLivesCount)
		{
			lastLivesCount = SceneInfo.GetInstance().lives;
			livesCountText.text = lastLivesCount.ToString();
		}
	}
	
	/// <summary>
	/// Health is clamped to 0..2 × icon count. With 4 icons and health 5, fullIcons is 2, so icons
	/// 0 and 1 are full, icon 2 is half (4 &lt; 5) and icon 3 is hidden (6 ≥ 5).
	/// </summary>
	private void UpdateLife()
	{
		int health = PlayerManager.GetInstance().health;
		health = Mathf.Clamp(health, 0, lifeIcons.Length * 2);
		if (health != lastLifeCount)
		{
			bool realUpdate = true;
			Color c = Color.white;
			// A drop pulses every icon red, inactive ones too, unless the HUD is hidden; a rise
			// pulses nothing here. The first call always counts as a rise because lastLifeCount
			// starts at -1.
			if (health < lastLifeCount)
			{
				c = Color.red;
				realUpdate = false;
			}
			
			GameObject go;
			int fullIcons = health / 2;
			for (int i = 0; i < lifeIcons.Length; ++i)
			{
				go = lifeIcons[i];
				Texture2D t = null;
				if (i < fullIcons)
				{
					t = fullLifeTexture;
				}
				else if ((2*i) < health)
				{
					t = semiLifeTexture;
				}
				
				if (t == null)
				{
					if (go.active)
					{
						go.SetActiveRecursively(false);
					}
				}
				else
				{
					if (!go.active)
					{
						go.SetActiveRecursively(true);
					}
					go.GetComponent<MeshRenderer>().material.mainTexture = t;
				}
				
				if (!realUpdate)
				{
					if (!hudHidden)
					{
						Pulse p = go.GetComponent<Pulse>();
						p.activeColor = c;
						p.PulseNow();
					}
				}
			}
			lastLifeCount = health;
		}
	}
	
	/// <summary>
	/// White pulse on every life icon when a health trail lands; it is skipped while the HUD is
	/// hidden.
	/// </summary>
	private void PulseHealth()
	{
		if (hudHidden)
		{
			return;
		}
		foreach (GameObject go in lifeIcons)
		{
			Color c = Color.white;
			Pulse p = go.GetComponent<Pulse>();
			p.activeColor = c;
			p.PulseNow();
		}
	}
}
