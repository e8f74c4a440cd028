// Stand-in for the Standard Assets image effect NoiseEffect: a camera effect the game only switches on and off with enabled.
using UnityEngine;

public class NoiseEffect : MonoBehaviour
{
}
