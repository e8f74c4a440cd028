/*
 * Base for components that refresh localized content on Awake, on every enable, and when
 * SetLanguage notifies them.
 */
using UnityEngine;

/// <summary>
/// Base class for localized elements. Elements that use localized resources must inherit from this class.
/// </summary>
public class LocalizedElement : MonoBehaviour 
{	
	void Awake()
	{
		OnLanguageChanged();
	}

	void OnEnable()
	{
		OnLanguageChanged();
	}

	public virtual void OnLanguageChanged()
	{
		
	}
}
