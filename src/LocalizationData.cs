/*
 * Holds one language's strings as an int-to-string map serialized to and from XML, one file per
 * language. AddString overwrites an existing id, and GetString returns null for a missing id,
 * which the localized components treat like an empty string and skip.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Security.Cryptography;

/// <summary>
/// Localization data is a simple class that translates a string ID (a int) to an actual string.
/// Essentially, it serves as a dictionary.
/// 
/// Different instances of this class can be created for different languages, and will be serialized as XMl files.
/// This XMl file needs to have the same name as the Languages enum, eg, fr.xml.
/// </summary>
[System.Serializable]
public class LocalizationData
{
	public SerializableDictionary<int, string> strings = new SerializableDictionary<int, string>(); // translation dictionary
	
	/// <summary>
	/// Adds a string to the translation dictionary.
	/// </summary>
	public void AddString(int id, string str)
	{
		strings[id] = str;
	}
	
	/// <summary>
	/// Gets a string from the current language based on its ID.
	/// </summary>
	public string GetString(int id)
	{		
		string result = string.Empty;
		if (strings.TryGetValue(id, out result))
		{
			return result;
		}
		
		return null;
	}
}
