/*
 * Every frame, once SceneInfo exists, shows its levelTime formatted by StringUtils.FormatTime.
 */
using UnityEngine;

public class HUDShowTimer : MonoBehaviour {
	public TextMesh text;
	
	void Update()
	{
		if (SceneInfo.GetInstance() != null)
		{
			text.text = StringUtils.FormatTime(SceneInfo.GetInstance().levelTime);
		}
	}
}
