/*
 * Holds per-level design targets edited in the inspector, one LevelDescription per LevelNames
 * value, and Reset rebuilds the array to match that enum.
 */
using System;
using UnityEngine;

public class Levels : MonoBehaviour {

	[Serializable]
	public class LevelDescription
	{
		public LevelNames level;
		public int seyCount = 0;
		public int enemyCount = 0;
		public int coinCount = 0;
		
		public float UBTime = 1.0f;
		
		public bool visible = true;
	}
	
	public LevelDescription[] descriptions;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Reset()
	{
		// Entries are rebuilt in enum order, so index i holds level i. Only UBTime is carried over
		// from the old entry at the same index, and all counts go back to zero.
		int count = Enum.GetNames(typeof(LevelNames)).Length;
		LevelDescription[] backup = this.descriptions;
		this.descriptions = new LevelDescription[count];
		
		for(int i=0; i<count; i++)
		{
			LevelDescription newDesc = new LevelDescription();
			newDesc.level = (LevelNames)i;
			
			if(backup != null && i < backup.Length)
			{
				newDesc.UBTime = backup[i].UBTime;
			}
			
			this.descriptions[i] = newDesc;
			
		}
	}
}
