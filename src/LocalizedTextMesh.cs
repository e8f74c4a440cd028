/*
 * Shows the localized string for stringId in the attached TextMesh, refreshed on language change
 * or through SetStringId. Capitalization and re-placement work as in the GUIText variant;
 * showEmptyStrings also clears the text when no string is found.
 */
using UnityEngine;

/// <summary>
/// Localized version of TextMesh. Set a string ID, and the localized string corresponding to that ID will appear
/// in the TextMesh.
/// </summary>
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (TextMesh))]
public class LocalizedTextMesh : LocalizedElement
{		
	public int stringId; // ID of the string
	public GUIElementPlacer placer; // optional placer script that can readjust screen position to compensate for size changes
	public bool UCWord = false; // set text to upper-case
	public bool UCFirstLetter = false; // set first letter to upper-case
	public bool showEmptyStrings = false; // set blank text even if the string doesn't exist in the localization dataset
	
	/// <summary>
	/// Sets the string ID. Updates the text properties.
	/// </summary>
	public void SetStringId(int id)
	{
		stringId = id;
		OnLanguageChanged();
	}
	
	public override void OnLanguageChanged()
	{
		string st = Localization.GetString(stringId);
		
		// A null result means the id is missing or no language could be loaded.
		if (!string.IsNullOrEmpty(st))
		{
			// UCWord wins over UCFirstLetter, which raises only the first character.
			if (UCWord)
				st = st.ToUpper();
			
			else if ( UCFirstLetter )
			{
				char[] charArray = st.ToCharArray();
				charArray[0] = char.ToUpper(charArray[0]);
				
				st = new string( charArray );
			}
			
			this.GetComponent<TextMesh>().text = st;
			
			if (placer != null)
				placer.Place();
		}
		else if (showEmptyStrings)
		{
			this.GetComponent<TextMesh>().text = string.Empty;
		}
	}
}
