/*
 * Holds the waiting popup that input-binding elements fetch by casting their screen to this type.
 */
using UnityEngine;

public class MenuScreenInput : MenuScreen
{
	public ScreenPopup waitingMessage;	
}
