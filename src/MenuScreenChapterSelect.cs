/*
 * Forwards validation of the element with param 15 to the chapter-select element, which may then
 * load its selected level.
 */
using UnityEngine;

public class MenuScreenChapterSelect : MenuScreen
{
	public MenuElementChapterSelect chapterSelect;

	public override void ElementValidated(MenuElement element)
	{
		if(element.param == 15) {
			chapterSelect.Validate();
		}
	}
}
