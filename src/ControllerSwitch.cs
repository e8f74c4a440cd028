using UnityEngine;

/// <summary>
/// A trigger that hands the player's place to another controller (the submarine) where that one
/// stands, when the player walks in. PlayerManager swaps the old one back when the level changes.
/// </summary>
public class ControllerSwitch : MonoBehaviour
{
	public PlatformerController controller;

	void OnTriggerEnter(Collider other)
	{
		PlayerManager player = PlayerManager.GetInstance();
		if (other.tag == "Player" && player.controller != controller)
		{
			// SetController places the new controller at the physic body.
			player.physicParent.transform.position = controller.transform.position;
			player.SetController(controller);
		}
	}
}
