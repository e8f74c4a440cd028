/*
 * Fills one achievement row. Completed entries get the complete colour, shader, border and
 * achieved text. Others get incomplete styling, a rounded progress percentage and, while still
 * hidden, a placeholder icon and a localized title.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MenuElementAchievementListAchievement : MonoBehaviour
{
	public Renderer iconRenderer;
	public TextMesh titleText;
	public TextMesh descriptionText;
	public TextMesh percentageText;
	
	public Texture2D hiddenAchievementIcon;
	
	//Background
	public Renderer backgroundRenderer;
	
	public Color completeColor;
	public Color incompleteColor;
	
	public Shader completeShader;
	public Shader incompleteShader;
	
	public Texture2D completeBorder;
	public Texture2D incompleteBorder;
	public Renderer borderRenderer;
	
	void Start()
	{
	}

	void Update()
	{
	}
	
	/// <summary>
	/// A null achievement counts as 0 % and not achieved, and a completed achievement is never
	/// shown as hidden, even if its description is.
	/// </summary>
	public void SetData(IAchievementDescription description, IAchievement achievement)
	{
		double percentage = 0;
		bool achieved = false;
		bool hidden = description.hidden;
		if (achievement != null)
		{
			percentage = achievement.percentCompleted;
			// Clamped to 0..100 before rounding.
			percentage = Mathf.Max((float)percentage, 0.0f);
			percentage = Mathf.Min((float)percentage, 100.0f);
			if (hidden && achievement.completed)
			{
				hidden = false;
			}
			achieved = achievement.completed;
		}
		
		if (achieved)
		{
			titleText.renderer.material.color = completeColor;
			iconRenderer.material.shader = completeShader;
			borderRenderer.material.mainTexture = completeBorder;
			percentageText.text = string.Empty;
			iconRenderer.material.mainTexture = description.image;
			titleText.text = description.title;
			descriptionText.text = description.achievedDescription;
		}
		else
		{
			titleText.renderer.material.color = incompleteColor;
			iconRenderer.material.shader = incompleteShader;
			borderRenderer.material.mainTexture = incompleteBorder;
			
			int scorePercent = Mathf.RoundToInt((float)percentage);
			// The percentage shows only when it rounds above zero: 0.4 shows nothing, and 37.6
			// shows "38 %".
			if (scorePercent > 0)
			{
				percentageText.text = Mathf.RoundToInt((float)percentage).ToString() + " %";
			}
			else
			{
				percentageText.text = string.Empty;
			}
			
			if (hidden)
			{
				iconRenderer.material.mainTexture = hiddenAchievementIcon;
				titleText.text = Localization.GetString(2010);
			}
			else
			{
				iconRenderer.material.mainTexture = description.image;
				titleText.text = description.title;
			}
			// The unachieved description is shown even for hidden entries; only the icon and title
			// are masked.
			descriptionText.text = description.unachievedDescription;
		}
	}
}
