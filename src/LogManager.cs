using UnityEngine;

/// <summary>
/// Static switches gate each level. By default only errors reach the Unity console; logs and
/// warnings are dropped.
/// </summary>
public class LogManager : MonoBehaviour {
	
	/// <summary>
	/// Whether common debug logs are written.
	/// </summary>
	private static bool logs = false;
	
	/// <summary>
	/// Whether debug log warnings are written.
	/// </summary>
	private static bool warnings = false;
	
	/// <summary>
	/// Whether debug log errors are written.
	/// </summary>
	private static bool errors = true;
	
	/// <summary>
	/// Log the specified message.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Log(string message)
	{
		if(logs)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// Logs the warning.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogWarning(string message)
	{
		if(warnings)
		{
			Debug.LogWarning(message);
		}
	}

	/// <summary>
	/// Logs the error.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogError(string message)
	{
		if(errors)
		{
			Debug.LogError(message);
		}
	}
}
