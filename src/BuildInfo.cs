/// <summary>
/// The build's version string, shown by DisplayBuildInfos.
/// </summary>
public class BuildInfo
{
	public static string version = "1.0";
}
