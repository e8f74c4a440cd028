/*
 * Declares a MonoBehaviour subclass whose only member is an empty constructor.
 */
using UnityEngine;

public class UnityPluginTests : MonoBehaviour
{
	public UnityPluginTests()
	{
	}
}
