// Stand-in for the Standard Assets image effect GlowEffect: a camera effect the game only switches on and off with enabled.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
}
