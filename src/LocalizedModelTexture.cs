/*
 * Puts the localized texture named textureName on one material of the renderer, refreshed whenever
 * the language changes.
 */
using UnityEngine;

/// <summary>
/// Applies the localized texture <textureName> to the renderer's <materialIndex>th material.
/// </summary>
[RequireComponent (typeof (GUITexture))]
public class LocalizedModelTexture : LocalizedElement
{	
	public int materialIndex; // index of the material in the renderer
	public string textureName = string.Empty; // name of the texture resource file
	public string textureId = "_MainTex"; // default texture slot - the main texture in Unity

	public override void OnLanguageChanged()
	{
		// Skips quietly when there is no renderer or materialIndex is past the last material.
		if (this.renderer == null || materialIndex >= this.renderer.materials.Length)
			return;
				
		Texture2D tex = Localization.GetTexture(textureName);
		if (tex != null)
		{
			Material mat = this.renderer.materials[materialIndex];
			// Uses the named texture slot when the shader has it, otherwise the main texture; a
			// missing texture changes nothing.
			if (mat.HasProperty(textureId))
			{
				mat.SetTexture(textureId, tex);
			}
			else
			{
				mat.mainTexture = tex;
			} 
			
			this.renderer.materials[materialIndex] = mat;
		}		
	}
}
