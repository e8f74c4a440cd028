using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Turns objects into XML text and back with XmlSerializer: save games, input configurations,
/// animation event parameters and the localisation files. Reading gives null when the text or file
/// cannot be read as the requested type; only a file that cannot be read is logged.
/// </summary>
public class Persist
{
	public static string serializeObjectToString(object o)
	{
		XmlSerializer serializer = new XmlSerializer(o.GetType());
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, o);
		writer.Close();
		return writer.ToString();
	}
	
	public static object deserializeObjectFromString(string serialized, Type type)
	{
		try
		{
			XmlSerializer serializer = new XmlSerializer(type);
			StringReader reader = new StringReader(serialized);
			object o = serializer.Deserialize(reader);
			reader.Close();
			return o;
		}
		catch (Exception)
		{
			return null;
		}
	}
	
	public static object deserializeObjectFromFile(string filename, Type type)
	{
		try
		{
			XmlSerializer serializer = new XmlSerializer(type);
			FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
			try
			{
				return serializer.Deserialize(stream);
			}
			finally
			{
				stream.Close();
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("Persist : could not read " + type.Name + " from " + filename + " : " + e.Message);
			return null;
		}
	}
}
