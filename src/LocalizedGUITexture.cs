/*
 * Shows the localized texture named textureName in the attached GUITexture, refreshed whenever the
 * language changes.
 */
using UnityEngine;


/// <summary>
/// Localized version of GUITexture. Set a texture name, and the localized texture with that name will appear
/// in the GUITexture.
/// </summary>
[RequireComponent (typeof (GUITexture))]
public class LocalizedGUITexture : LocalizedElement
{	
	public GUIElementPlacer placer; // optional placer script that can readjust screen position to compensate for size changes
	public string textureName = string.Empty; // texture name - prefix for the resource path
	
	public override void OnLanguageChanged()
	{

		Texture2D tex = Localization.GetTexture(textureName);
		
		// A missing texture keeps the current one, and the placer only runs when a texture was
		// swapped.
		if (tex != null)
		{
			this.guiTexture.texture = tex;

			if (placer != null)
				placer.Place();
		}

	}
}
