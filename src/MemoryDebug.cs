/*
 * Counts every loaded Unity object: the lazily created shared MemoryDebug hands Print to its
 * SceneStats, which groups objects by type and name, writes the counts to a numbered CSV file, and
 * logs totals for several asset kinds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class MemoryDebug
{   
	private static MemoryDebug instance;
	public SceneStats sceneStats = new SceneStats();

	public MemoryDebug () {	}
	
	public static MemoryDebug GetInstance() {
		if(instance==null)
			instance = new MemoryDebug();
		return instance;
	}

	public void Print() {
		sceneStats.Print();
	}

	public class SceneStats {
		int id;
		public SceneStats() {
			
		}

		public void Print() {
			Dictionary<string, int> res = new Dictionary<string, int>();
			UnityEngine.Object[] objects = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
			foreach(UnityEngine.Object o in objects)
			{
				string key = o.GetType().ToString()+":"+o.name;
				try {
					// Incrementing a missing key throws, so the catch starts each new type:name
					// pair at 1.
					res[key]++;
				}catch{
					res[key] = 1;
				}
			}

			string csv = "# Name,Count\n";
			foreach (KeyValuePair<string, int> entry in res)
			{
			    csv += entry.Key +","+ entry.Value.ToString()+"\n";
			}

			// The id starts at 0 and rises after each dump, so repeated calls write 0_, 1_, and so
			// on, rather than overwriting one file.
			File.WriteAllText(id+"_levelDebugDump.csv", csv);
			id++;

			Debug.Log("All " + objects.Length);
			Debug.Log("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
			Debug.Log("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
			Debug.Log("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
			Debug.Log("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
			Debug.Log("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
			Debug.Log("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
		}
	}
}
