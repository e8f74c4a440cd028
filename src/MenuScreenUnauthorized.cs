/*
 * Shows a popup when the screen appears. After three seconds, the first key press quits the
 * application.
 */
using System.Collections;
using UnityEngine;

public class MenuScreenUnauthorized : MenuScreen {
	
	public ScreenPopup	popup;
	
	
	public override void ElementValidated (MenuElement element)
	{
	}
	
	public override void OnWillBeVisible ()
	{
		base.OnWillBeVisible ();
		ShowPopup(popup);
		StartCoroutine("Wait");
	}
	
	IEnumerator Wait()
	{
		yield return new WaitForSeconds(3.0f);
		while(!CustomInputManager.GetInstance().AnyKey())
		{
			yield return 0;	
		}
		
		Application.Quit();
	}
	
}
