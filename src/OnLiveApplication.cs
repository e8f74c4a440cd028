/*
 * Declares an empty class with only a public parameterless constructor.
 */
using System.Xml.Serialization;

public class OnLiveApplication
{
	public OnLiveApplication()
	{

	}
}
