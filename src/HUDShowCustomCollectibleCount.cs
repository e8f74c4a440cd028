/*
 * Once SceneInfo exists, rewrites the GUIText only when the custom collectible count changes; the
 * starting value of -1 forces the first write.
 */
using UnityEngine;

public class HUDShowCustomCollectibleCount : MonoBehaviour {
	
	public GUIText countText;
	private int lastCount = -1;

	void Update()
	{
		if (SceneInfo.GetInstance() != null)
		{
			if (SceneInfo.GetInstance().customCollectible != lastCount)
			{
				lastCount = SceneInfo.GetInstance().customCollectible;
				countText.text = lastCount.ToString();
			}
		}
	}
}
