// TEMPORARY placeholders until the other stand-in parts land.
namespace UnityEngine
{
	public static partial class Physics { internal static void Simulate(float dt) { } }
	public partial class GUI { internal static void BeginFrame() { } internal static void EndFrame() { } }
	public partial class Texture2D : Object { public Texture2D(int w, int h) { } public byte[] EncodeToPNG() { return new byte[0]; } }
	public static partial class Screen { public static int width = 1280; public static int height = 720; }
}
