/*
 * Holds speed, launch direction, launch height and a hit manager; no behaviour of its own.
 */
using UnityEngine;

public class SecondaryWeapon : MonoBehaviour
{
	
	public float speed;

	public float launchDirection;
	
	public float launchHeight;
	
	public HitTargetManager hitManager;
}
