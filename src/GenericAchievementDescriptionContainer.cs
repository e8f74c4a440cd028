/*
 * Component whose public array carries achievement descriptions, serialized by Unity with its
 * object.
 */
using UnityEngine;

public class GenericAchievementDescriptionContainer : MonoBehaviour
{

	public GenericAchievementDescription[] descriptions;
}
