using System.Globalization;

/// <summary>
/// Formats the numbers and times the HUD, level end and chapter select show.
/// </summary>
public class StringUtils
{
	/// <summary>
	/// Seconds as minutes, seconds and hundredths, "mm:ss:hh", as FXUtils.FormatTime writes them:
	/// 75.5 gives "01:15:50". Hundredths are cut, not rounded, so a time never shows less than it
	/// is.
	/// </summary>
	public static string FormatTime(float time)
	{
		int hundredths = ToHundredths(time);
		int minutes = hundredths / 6000;
		int seconds = (hundredths / 100) % 60;
		hundredths = hundredths % 100;
		return minutes.ToString("00", CultureInfo.InvariantCulture) + ":" + seconds.ToString("00", CultureInfo.InvariantCulture) + ":" + hundredths.ToString("00", CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// A count as plain digits, e.g. 1234 gives "1234".
	/// </summary>
	public static string FormatNumber(int number)
	{
		return number.ToString(CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Compares two times as FormatTime shows them, to the hundredth, so a time that reads the
	/// same as the target is not less than it.
	/// </summary>
	public static bool IsTimeLessThan(float time, float reference)
	{
		return ToHundredths(time) < ToHundredths(reference);
	}
	
	private static int ToHundredths(float time)
	{
		return (int)(time * 100f);
	}
}
