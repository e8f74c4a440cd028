// Stand-in for the Standard Assets script Water: only the quality settings the game sets.
using UnityEngine;

public class Water : MonoBehaviour
{
	public enum WaterMode
	{
		Simple = 0,
		Reflective = 1,
		Refractive = 2,
	}
	
	public WaterMode m_WaterMode = WaterMode.Refractive;
	
	/// <summary>
	/// Size in pixels of the reflection and refraction textures.
	/// </summary>
	public int m_TextureSize = 256;
}
