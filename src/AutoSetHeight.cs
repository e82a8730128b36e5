/*
 * Once at Start, grows this object's widget height and its panel clip height by the screen height
 * minus the UI root's active height, then disables itself. isInit stops a second run.
 */
using UnityEngine;

public class AutoSetHeight : MonoBehaviour {
    private UIRoot mRoot;
	public bool isInit;
 
	public void Start()
	{
		if(isInit)
		{
			return;
		}
		isInit = true;
        mRoot = Game.UIManager.GetInstance().uiRoot;
		UIWidget thisWidget = this.GetComponent<UIWidget>();
		if(thisWidget)
		{
			thisWidget.pivot = UIWidget.Pivot.Top;
			thisWidget.height += (int)Game.UIManager.ScreenHeight - mRoot.activeHeight;
            thisWidget.height = thisWidget.height < 0 ? 1 : thisWidget.height;
		}
		UIPanel thisPanel = this.GetComponent<UIPanel>();
		if(thisPanel)
		{
			Vector4 cilpRegion = thisPanel.baseClipRegion;
			cilpRegion.w += Game.UIManager.ScreenHeight - mRoot.activeHeight;
            cilpRegion.w = cilpRegion.w < 0 ? 1 : cilpRegion.w;
			// Moves the clip center down by half the growth so the top edge stays put; for
			// example, 80 more height shifts y by -40.
			cilpRegion.y -= (cilpRegion.w - thisPanel.baseClipRegion.w)/2;
			thisPanel.baseClipRegion = cilpRegion;
		}
		
		enabled = false;
	}
	
	private void Update()
	{
		
	}
}
