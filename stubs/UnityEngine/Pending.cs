// TEMPORARY placeholders until the other stand-in parts land.
namespace UnityEngine
{
}
