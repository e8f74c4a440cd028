// Stand-in for the water package's camera script Water3UnderwaterEffect: an underwater camera effect the game only switches on and off with enabled.
using UnityEngine;

public class Water3UnderwaterEffect : MonoBehaviour
{
}
