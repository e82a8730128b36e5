// The game's own UI_StageShadow (missing from the first commit), written from its callers: the dim
// shadow of the stage map. A tap on it runs its callback: at first the map's own Close (Init);
// a popup on the map raises it to just under its own depth with its own close (UpdateShadow), and
// ReturnShadow puts the first depth and callback back.
using UnityEngine;

public class UI_StageShadow : MonoBehaviour
{
	public UIPanel m_Panel;

	EventDelegate.Callback m_InitCallBack;
	EventDelegate.Callback m_CallBack;
	int m_iInitDepth;

	public void Init(EventDelegate.Callback callBack)
	{
		m_InitCallBack = callBack;
		m_CallBack = callBack;
		m_iInitDepth = m_Panel.depth;
	}

	public void UpdateShadow(EventDelegate.Callback callBack, int iDepth)
	{
		m_CallBack = callBack;
		m_Panel.depth = iDepth;
	}

	public void ReturnShadow()
	{
		m_CallBack = m_InitCallBack;
		m_Panel.depth = m_iInitDepth;
	}

	// NGUI sends OnClick to the tapped shadow.
	void OnClick()
	{
		if( m_CallBack != null )
			m_CallBack();
	}
}
