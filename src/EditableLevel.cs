using System;
using UnityEngine;

/// <summary>
/// Root of a level scene: which level it is, where the player starts, its checkpoints, and the
/// camera zones and distance that Setup hands to CameraTraveling when the level starts.
/// </summary>
public class EditableLevel : MonoBehaviour
{
	/// <summary>
	/// One camera zone. While the camera target is inside bounds (x, y in world units) the camera
	/// stays in it; a closed side keeps the screen edge, not the camera centre, inside. The
	/// offsets apply only with enableOffset, and realBounds measures the view at z =
	/// realBoundsDepth instead of at the near plane.
	/// </summary>
	[Serializable]
	public class CameraBoundaries
	{
		public Rect bounds;
		public bool enabled = true;
		
		public bool openLeft;
		public bool openRight;
		public bool openTop;
		public bool openBottom;
		
		public bool underwater;
		
		public bool enableOffset;
		public Vector3 positionOffset;
		public Vector3 rotationOffset;
		
		public bool realBounds;
		public float realBoundsDepth;
	}
	
	public LevelNames level;
	
	/// <summary>
	/// Where the player starts.
	/// </summary>
	public Transform spawnPoint;
	
	/// <summary>
	/// Set only to try the level from another place: the player starts here instead, and the
	/// beginning cage is skipped.
	/// </summary>
	public Transform editorSpawn;
	
	public CheckPoint[] checkpoints = new CheckPoint[0];
	
	/// <summary>
	/// A secondary weapon the player starts the level with, 20 rounds of it.
	/// </summary>
	public Weapons preLoadedSecondaryWeapon = Weapons.NONE;
	
	public Cutscene beginningCutscene;
	
	/// <summary>
	/// False keeps the noise effect off in this level whatever the settings say.
	/// </summary>
	public bool noise = true;
	
	/// <summary>
	/// How far in front of the level plane the camera stands.
	/// </summary>
	public float cameraDistance = 20.0f;
	
	public CameraBoundaries[] cameraBoundaries = new CameraBoundaries[0];
	
	/// <summary>
	/// Called by LevelLoader before the player starts. The distance is set first so that the
	/// camera reset done by SetBoundaries already uses it.
	/// </summary>
	public void Setup()
	{
		CameraTraveling.GetInstance().SetDistance(cameraDistance);
		CameraTraveling.GetInstance().SetBoundaries(cameraBoundaries);
	}
	
	public Transform GetSpawnPoint()
	{
		if (editorSpawn != null)
		{
			return editorSpawn;
		}
		return spawnPoint;
	}
}
