// Stand-in for the Unity engine: Light and the lightmap settings.
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public enum LightmapsMode
	{
		Single = 0,
		Dual = 1,
		Directional = 2
	}

	/// <summary>
	/// The properties only store values here; unlike Unity's Light, nothing is lit or shadowed.
	/// </summary>
	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;

		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public float intensity { get; set; } = 1f;

		public float range { get; set; } = 10f;

		public LightShadows shadows { get; set; }
	}

	public static class LightmapSettings
	{
		public static LightmapsMode lightmapsMode { get; set; }
	}

	public sealed partial class GameObject
	{
		public Light light
		{
			get { return GetComponent<Light>(); }
		}
	}

	public partial class Component
	{
		public Light light
		{
			get { return GetComponent<Light>(); }
		}
	}
}
