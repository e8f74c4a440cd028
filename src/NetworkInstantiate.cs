/*
 * Spawns the player prefab for everyone at this object's position once the level loads, and clears
 * a leaving player's buffered calls and objects.
 */
using UnityEngine;

public class NetworkInstantiate : MonoBehaviour {
	public Transform playerTransform;

	void OnNetworkLoadedLevel () {
		Network.Instantiate(playerTransform, transform.position, transform.rotation, 0);
	}
	
	void OnPlayerDisconnected(NetworkPlayer player) {
		Network.RemoveRPCs(player, 0);
		Network.DestroyPlayerObjects(player);
	}
}
