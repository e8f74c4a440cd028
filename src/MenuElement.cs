/*
 * Base for a selectable menu item. The four neighbour fields form the graph that MenuScreen walks
 * with directional input, and selection is shown by swapping the material color of targetRenderer,
 * or of this object's renderer when none is set.
 */
using UnityEngine;

public class MenuElement : MonoBehaviour {
	
	public MenuScreen screen;
	public bool autoSave;
	public int param;
	
	public MenuElement meUp;
	public MenuElement meDown;
	public MenuElement meLeft;
	public MenuElement meRight;

	public Renderer targetRenderer;
	
	protected bool isActive;
	
	protected Color selectedColor = new Color (0.7294f, 0.152941f, 0.152941f);
	protected Color inactiveColor = Color.black;
	
	Renderer GetRenderer() {
		Renderer re = targetRenderer;
		if (re == null) {
			re = renderer;
			targetRenderer = re;
		}
		return re;
	}
	
	public virtual void SetActive()
	{
		// The color in use is saved before highlighting so SetInactive can put it back; the calls
		// only pair up in that order.
		inactiveColor = GetRenderer ().material.color;
		GetRenderer ().material.color = selectedColor;
		isActive = true;
	}
	
	public virtual void SetInactive()
	{
		GetRenderer ().material.color = inactiveColor;
		isActive = false;
	}
	
	public virtual void OnWillBeVisible()
	{
		
	}
	
	public virtual void Save()
	{
		
	}
	
	public virtual void OnActivated()
	{
		
	}
}
