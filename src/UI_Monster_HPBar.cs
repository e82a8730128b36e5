using UnityEngine;

// UI_Monster_HPBar: the small HP bar over an elite monster.
public class UI_Monster_HPBar : MonoBehaviour
{
	public UISlider m_HPBar;

	public void UpdateHPBar(int iCurrentHp, int iMaxHp)
	{
		m_HPBar.value = iMaxHp <= 0 ? 0f : Mathf.Clamp01((float)iCurrentHp / iMaxHp);
	}
}
