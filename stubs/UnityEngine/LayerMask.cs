// Stand-in for the Unity engine: LayerMask, a 32-bit mask of layers, and the layer names of the project settings.
namespace UnityEngine
{
	public struct LayerMask
	{
		private int mask;

		public int value
		{
			get
			{
				return mask;
			}
			set
			{
				mask = value;
			}
		}

		public static implicit operator int(LayerMask layerMask)
		{
			return layerMask.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask layerMask;
			layerMask.mask = intVal;
			return layerMask;
		}

		/// <summary>
		/// The layer number of a name from the project's layers, -1 if there is none.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return ProjectSettings.NameToLayer(layerName);
		}

		/// <summary>
		/// The name of a layer number, "" for a layer without a name.
		/// </summary>
		public static string LayerToName(int layer)
		{
			return ProjectSettings.LayerToName(layer);
		}
	}
}
