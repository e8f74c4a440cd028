/*
 * Paged achievement list: three cloned rows are filled from SocialManager by absolute index (page
 * × 3 + row), and rows that get no description are hidden. While the element is active, up and
 * down input step through pages, pulsing the arrow only when the page actually changes.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MenuElementAchievementList : MenuElement
{
	public MenuElementAchievementListAchievement template;
	public Pulse upPulse;
	public Pulse downPulse;
	
	private MenuElementAchievementListAchievement[] displayedAchievements;
	private int currentPage = 0;
	private int pageSize = 3;
	
	/// <summary>
	/// Rows are stacked 0.052 apart on local z; even rows (0 and 2) flip their background texture
	/// horizontally, so the rows alternate.
	/// </summary>
	void Awake()
	{
		template.gameObject.SetActiveRecursively(false);
		displayedAchievements = new MenuElementAchievementListAchievement[pageSize];
		for (int i = 0; i < pageSize; ++i)
		{
			GameObject newAchievement = (GameObject)Instantiate(template.gameObject);
			newAchievement.transform.parent = template.transform.parent;
			newAchievement.transform.localRotation = template.transform.localRotation;
			newAchievement.transform.localPosition = template.transform.localPosition + new Vector3(0, 0, 0.052f * i);
			displayedAchievements[i] = newAchievement.GetComponent<MenuElementAchievementListAchievement>();
			
			float xScale = 1.0f;
			if ((i % 2) == 0)
			{
				xScale = -1.0f;
			}
			displayedAchievements[i].backgroundRenderer.material.mainTextureScale = new Vector2(xScale, 1);
		}
	}
	
	public void Validate()
	{
	}
	
	public override void OnWillBeVisible()
	{
		template.gameObject.SetActiveRecursively(false);
		SetPageData();
	}
	
	private void SetPageData()
	{
		for (int i = 0; i < pageSize; ++i)
		{
			IAchievementDescription description;
			IAchievement achievement;
			SocialManager.Instance.FetchAchievementData(currentPage * pageSize + i, out description, out achievement);
			if (description == null)
			{
				displayedAchievements[i].gameObject.SetActiveRecursively(false);
			}
			else
			{
				displayedAchievements[i].gameObject.SetActiveRecursively(true);
				displayedAchievements[i].SetData(description, achievement);
			}
		}
	}
	
	/// <summary>
	/// Up wins if both inputs report in the same frame.
	/// </summary>
	void Update()
	{
		if (isActive)
		{
			if (CustomInputManager.GetInstance().GetGenericUp())
			{
				PreviousPage();
			}
			else if (CustomInputManager.GetInstance().GetGenericDown())
			{
				NextPage();
			}
		}
	}
	
	/// <summary>
	/// A page is kept only if its first index is below the total. With 7 achievements, page 2
	/// starts at index 6; stepping to page 3 gives 9 ≥ 7, so it stays on page 2 with no pulse but
	/// still refreshes.
	/// </summary>
	private void NextPage()
	{
		currentPage += 1;
		if ((currentPage * pageSize) >= SocialManager.Instance.GetTotalAchievementCount())
		{
			currentPage -= 1;
		}
		else
		{
			downPulse.PulseNow();
		}
		SetPageData();
	}
	
	private void PreviousPage()
	{
		currentPage -= 1;
		if (currentPage < 0)
		{
			currentPage = 0;
		}
		else
		{
			upPulse.PulseNow();
		}
		SetPageData();
	}
}
