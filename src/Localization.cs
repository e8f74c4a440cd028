/*
 * Keeps one loaded language as static state and builds localized strings and texture, sound and
 * video paths from it. The first lookup of any kind loads a language lazily through
 * SetDefaultLanguage, which uses the choice saved in PlayerPrefs if it parses and otherwise maps
 * the device language to a supported one. SetLanguage reads <language>.xml from a
 * platform-dependent data folder into a LocalizationData, saves the choice, and tells every
 * LocalizedElement in the scene to refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;

/// <summary>
/// Provides static functions for getting localized strings, images, videos and audio files.
/// Scripts can fetch resources from this class without worrying about the current language -
/// the language can be set or changed whenever necessary.
/// </summary>
public class Localization
{
	// List each available language here:
	public enum Languages
	{
		en,
		fr,
		es,
		it,
		de
	}
	
	/// <summary>
	/// Reassigned from the device language inside SetDefaultLanguage before it is read there.
	/// </summary>
	static Languages defaultLanguage = Languages.fr; // default language
	
	static string texturePath = "LocExport/Textures/"; // resource folder for localized textures
	static string soundPath = "LocExport/Sounds/"; // resource folder for localized sounds
	
	static Languages currentLanguage;	// the language that is currently loaded
	/// <summary>
	/// Null until SetLanguage has loaded a file; IsLanguageSet tests only this.
	/// </summary>
	static LocalizationData currentData; // the localization dataset that is currently loaded
	
	/// <summary>
	/// Tries to load the default language from PlayerPrefs. If no language had previously been set,
	/// picks a language from the device language and loads it.
	/// </summary>
	public static void SetDefaultLanguage()
	{
		Debug.Log("SetDefaultLanguage ()");
		// With no saved preference Enum.Parse throws; that, and any exception from SetLanguage
		// while loading the file, is swallowed and detection falls through to the device language.
		try {
			string strLanguage = PlayerPrefs.GetString("Language" , null);
			Localization.Languages lang = (Localization.Languages)System.Enum.Parse(typeof(Localization.Languages) , strLanguage);
			Debug.Log("Found language " + lang.ToString());
			SetLanguage(lang);
			return;
		} catch {
	
		}
		
		// get device default locale

		string devLanguage = NativeLibrary.GetDefaultLanguage( );

		LogManager.Log( "Localization::SetDefaultLanguage() : default device language : " + devLanguage);

		string lan = null;

		// 1, check if device language corresponds to one of handled languages

		switch( devLanguage )
		{
		    case "fr":
			case "it":
			case "de":
			case "es":
				lan = devLanguage;
				break;
		
			// 2, if not, check if we need to expand to a similar language ( eg : sp => es )

			case "sp": 
				lan = "es";
			break;

			// 3, if we didn't find anything, set en as default

			default:
				lan = "en";
				break;
		}

		// Every value of lan is an enum name, so this parse cannot throw.
		Localization.defaultLanguage = (Localization.Languages)System.Enum.Parse(typeof(Localization.Languages) , lan);

		SetLanguage(defaultLanguage);
	}
	
	public static bool IsLanguageSet()
	{
		return currentData != null;
	}
	
	/// <summary>
	/// Sets the language from an enum.
	/// </summary>
	public static void SetLanguage(Languages newLanguage)
	{
		currentLanguage = newLanguage;
		
		// Example on a desktop player: Application.dataPath + "/fr.xml".
		string filename = GetStreamingFolderPath() + newLanguage.ToString() + ".xml";
		
		LogManager.Log("Localisation : Loading " + filename + " ...");
		
		currentData = (LocalizationData) Persist.deserializeObjectFromFile( filename , typeof( LocalizationData ));

		// Saved so the next SetDefaultLanguage picks this language before trying the device
		// language.
		PlayerPrefs.SetString("Language", newLanguage.ToString());
		
		// currentData is assigned before this loop, so elements calling GetString during their
		// refresh read the new data instead of re-entering SetDefaultLanguage.
		LocalizedElement[] elts = (LocalizedElement[])GameObject.FindSceneObjectsOfType(typeof(LocalizedElement));
		foreach (LocalizedElement elt in elts)
		{
			elt.OnLanguageChanged();
		}
	}
	
	public static Languages GetLanguage()
	{
		return currentLanguage;
	}

	public static string GetVideoPath( string videoName )
	{
		string vidPath = "";

		if( !IsLanguageSet() )
			SetDefaultLanguage();


		// Returns an empty path when no language data could be loaded.
		if( currentData != null )
		{
			vidPath = "ExportVideos/" + currentLanguage.ToString() + "/" + videoName + ".mp4";
		}
			
		return vidPath;
	}
	
	/// <summary>
	/// Gets a localized string from the LocalizationData.
	/// </summary>
	public static string GetString(int id)
	{	
		if( !IsLanguageSet() )
			SetDefaultLanguage();
		
		if (currentData != null)
		{
			return currentData.GetString(id);
		}
		// Null when no data is loaded, the same as for an unknown id.
		return null;
	}
	
	/// <summary>
	/// Gets a localized texture from texturePath.
	/// Returns the image file with at path "<texturePath>/<language name>/<textureName>".
	/// For example: "LocExport/Textures/en/Back"
	/// </summary>
	/// <param name='textureName'>
	/// Texture name.
	/// </param>
	public static Texture2D GetTexture(string textureName)
	{
		if( !IsLanguageSet() )
			SetDefaultLanguage();
				
		string path = texturePath + GetLanguage().ToString() + "/" + textureName;
		LogManager.Log("Loading texture at path " + path + "...");
		return (Texture2D) Resources.Load(path, typeof(Texture2D));
	}
	
	/// <summary>
	/// Gets a  localized sound file from soundPath.
	/// Returns the sound file with at path "<soundPath>/<folder>/<language name>/<soundName>",
	/// or "<soundPath>/<language name>/<soundName>" if no folder is given.
	/// For example: "LocExport/Sounds/en/Header"
	/// </summary>
	/// <param name='soundName'>
	/// Sound name.
	/// </param>
	public static AudioClip GetSound(string folder, string soundName)
	{
		if( !IsLanguageSet() )
			SetDefaultLanguage();
		
		string path;
		// Example with folder "Menu" in English: "LocExport/Sounds/Menu/en/Header".
		if (folder == string.Empty)
			path = soundPath + GetLanguage().ToString() + "/" + soundName;
		else
			path = soundPath + folder + "/" + GetLanguage().ToString() + "/" + soundName;
		
		LogManager.Log("Loading sound at path " + path + "...");
		return (AudioClip) Resources.Load(path, typeof(AudioClip));
	}

	public static AudioClip GetSound(string soundName)
	{
		return GetSound(string.Empty, soundName);
	}

	/// <summary>
	/// The editor reads from Assets/Editor/Data, iOS players from the Raw folder, and every other
	/// platform from the data folder itself.
	/// </summary>
	static string GetStreamingFolderPath()
	{
		if (Application.isEditor)
		{
			return Application.dataPath + "/Editor/Data/";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Application.dataPath + "/Raw/";
		}
		return Application.dataPath + "/";
	}
}
