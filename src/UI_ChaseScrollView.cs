/*
 * After each frame's updates, moves the target to this object's position and copies this panel's
 * clip offset to it, so both scroll together.
 */
using UnityEngine;

public class UI_ChaseScrollView : MonoBehaviour
{
	public GameObject m_ChaseTarget;

	UIPanel m_TargetPanel;
	UIPanel m_Panel;

	protected void Awake()
	{
		m_TargetPanel = m_ChaseTarget.GetComponent< UIPanel >();
		m_Panel = GetComponent< UIPanel >();
	}

	protected void LateUpdate()
	{
		m_ChaseTarget.transform.position = transform.position;
		m_TargetPanel.clipOffset = m_Panel.clipOffset;
		m_TargetPanel.Refresh();
	}
}
