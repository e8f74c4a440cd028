/*
 * Scene-wide registry of named sound collections, each holding named groups of clips. The static
 * helpers find the first SoundBank in the scene once and cache it; lookups return null when there
 * is none or when no collection matches the name.
 */
using UnityEngine;

public class SoundBank  :  MonoBehaviour {

	[System.Serializable]
	public class SoundBankClips {
		public string name;
		public AudioClip[] clips;
		private RandomPile random = new RandomPile();
	
		public AudioClip GetSound() {
			return clips[random.GetNextIndex(clips.Length)];
		}
	}

	[System.Serializable]
	public class SoundBankCollection {
		public string name;
		public SoundBankClips[] clips;
	}

	private static SoundBank instance;
	
	public static SoundBank GetInstance() {
		if(instance == null) {
			instance = (SoundBank)FindObjectOfType(typeof(SoundBank));
		}
		return instance;
	}
	
	public static SoundBankCollection _GetBank(string name) {
		if(GetInstance() != null) {
			return GetInstance().GetBank(name);
		}
		return null;
	}
	
	public SoundBankCollection[] sounds;
	
	public SoundBankCollection GetBank(string name) {
		for(int i = 0; i < sounds.Length; i++) {
			// Linear search; the first collection with a matching name wins.
			if(sounds[i].name == name) {
				return sounds[i];
			}
		}
		return null;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
