// Stand-in for the Standard Assets mobile script Joystick: only the stick position the game reads.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	/// <summary>
	/// Where the stick is pushed, each axis from -1 to 1; zero at rest.
	/// </summary>
	public Vector2 position;
}
