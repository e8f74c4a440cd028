using UnityEngine;

// this is to use with SoundBankPlayer defines input for script

public class StandaloneSoundBank  :  MonoBehaviour {

	/// <summary>
	/// A bank defined in this object's inspector, used by SoundBankPlayer instead of the shared
	/// SoundBank.
	/// </summary>
	public SoundBank.SoundBankCollection bank;
}
