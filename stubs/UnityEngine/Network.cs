// Stand-in for the Unity engine: the legacy Network, which here only instantiates locally.
namespace UnityEngine
{
	public static class Network
	{
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate(prefab, position, rotation);
		}

		public static void RemoveRPCs(NetworkPlayer playerID, int group)
		{
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
		}
	}

	public struct NetworkPlayer
	{
	}
}
