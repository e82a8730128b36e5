/*
 * At Start, sets this object's panel clip region to the screen size held by UIManager, keeping its
 * center. It then resets any scroll view so the content lines up with the new clip area.
 */
using UnityEngine;

public class FullScenePanel : MonoBehaviour {
	private float device_width;
	private float device_height;
    private float standard_width = Game.UIManager.StaticScreenWidth;
    private float standard_height = Game.UIManager.StaticScreenHeight;

	// Use this for initialization
	void Start () {
		device_width = Game.UIManager.ScreenWidth;
		device_height = Game.UIManager.ScreenHeight;
		SetBackgroundSize();
	}
	
	//=================================================================================
	// SetBackgroundSize
	//=================================================================================
	private void SetBackgroundSize()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null){
			panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, panel.baseClipRegion.y, device_width, device_height);
		}
		
		UIScrollView scrollView = GetComponent<UIScrollView>();
		if (scrollView != null){
			// Done after the resize, so the reset uses the new bounds.
			scrollView.ResetPosition();
		}
	}
}
