/*
 * Shows or hides the tooltip object on request; m_Label is not touched here.
 */
using UnityEngine;

public class SkillToolTip : MonoBehaviour {
	public GameObject m_ToolTip;
	public UILabel m_Label;
	
	public void ShowLabel() {
		m_ToolTip.SetActive(true);
	}
	
	public void HideLabel() {
		m_ToolTip.SetActive(false);
	}
}
