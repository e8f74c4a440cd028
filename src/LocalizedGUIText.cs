/*
 * Shows the localized string for stringId in the attached GUIText, refreshed on language change or
 * through SetStringId.
 */
using UnityEngine;

/// <summary>
/// Localized version of GUIText. Set a string ID, and the localized string corresponding to that ID will appear
/// in the GUIText.
/// </summary>
[RequireComponent (typeof (GUIText))]
public class LocalizedGUIText : LocalizedElement
{		
	public int stringId; // ID of the string
	public GUIElementPlacer placer; // optional placer script that can readjust screen position to compensate for size changes
	public bool UCWord = false; // set text to upper-case
	public bool UCFirstLetter = false; // set first letter to upper-case
	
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
	
		// A missing or empty string leaves the previous text in place.
		if (!string.IsNullOrEmpty(st))
		{
			// UCWord wins over UCFirstLetter, which raises only the first character, e.g. "hello
			// world" becomes "Hello world".
			if (UCWord)
				st = st.ToUpper();
			
			else if ( UCFirstLetter )
			{
				char[] charArray = st.ToCharArray();
				charArray[0] = char.ToUpper(charArray[0]);

				st = new string( charArray );
			}
			
			this.guiText.text = st;
	
			// The placer runs again because the new text may have a different size.
			if (placer != null)
				placer.Place();
		}
	}
}
