/*
 * Serializable achievement metadata exposed through Unity's IAchievementDescription. The id is
 * stored as an Achievements enum value, and the text fields hold integer keys that are resolved
 * through Localization.GetString on every read.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class GenericAchievementDescription : IAchievementDescription
{
	public Achievements id;
	public Texture2D image;
	public bool hidden = false;
	public int titleId;
	public int achievedDescriptionId;
	public int unachievedDescriptionId;
	public int points;
	
	string IAchievementDescription.id {
		get {
			return id.ToString();
		}
		set {
			// Enum.Parse throws on a string that names no Achievements member, so a bad id fails
			// here and is never stored.
			id = (Achievements)Enum.Parse(typeof(Achievements),value);	
		}
	}
	string IAchievementDescription.title {
		get {
			return Localization.GetString(titleId);
		}
	}
	Texture2D IAchievementDescription.image {		
		get {
			return image;		
		}
	}
	string IAchievementDescription.achievedDescription {
		get {
			return Localization.GetString(achievedDescriptionId);
		}
	}
	string IAchievementDescription.unachievedDescription {		
		get {
			return Localization.GetString(unachievedDescriptionId);
		}
	}
	bool IAchievementDescription.hidden {
		get {
			return hidden;
		}
	}
	int IAchievementDescription.points {
		get {
			return points;
		}
	}
}
