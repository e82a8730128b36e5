using System;
using UnityEngine;

// HUD_BossStatePanel: the mission bar at the top of a run. In boss
// mode it shows the target boss's name and HP; in collect mode (hunt, collect, rescue missions) it
// counts the mission targets taken against the stage's goal. Lua reads the count through
// Getm_CurrentCount.
public class HUD_BossStatePanel : MonoSingleton<HUD_BossStatePanel>
{
	public GameObject m_BossModePivot;
	public UILabel m_BossNameLabel;
	public UISlider m_BossHPBar;

	public GameObject m_CollectModePivot;
	public UILabel m_CollectTargetLabel;
	public UILabel m_CollectCountLabel;
	public UISlider m_CollectBar;

	// Shown when the last mission of the stage is done.
	public GameObject m_EndMissionEffect;

	[NonSerialized] public Monster m_TargetMonster;
	[NonSerialized] public int m_CurrentCount = 0;
	[NonSerialized] public int m_TotalCount = 0;
	[NonSerialized] public bool m_bEndMission = false;

	public void OpenHPBar_BossMode(string strName, Monster mon)
	{
		m_TargetMonster = mon;
		m_CollectModePivot.SetActive(false);
		m_BossModePivot.SetActive(true);
		m_BossNameLabel.text = strName != null ? strName : mon.m_MonsterInfo.name;
		OnHitTarget_BossMode(mon);
	}

	public void OnHitTarget_BossMode(Monster mon)
	{
		int iMaxHp = mon.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
		m_BossHPBar.value = iMaxHp <= 0 ? 0f : Mathf.Clamp01((float)mon.hp / iMaxHp);
	}

	public void OpenHPBar_CollectMode(int iCurrentCount, int iTotalCount, string strTargetName)
	{
		m_CurrentCount = iCurrentCount;
		m_TotalCount = iTotalCount;
		m_BossModePivot.SetActive(false);
		m_CollectModePivot.SetActive(true);
		m_CollectTargetLabel.text = strTargetName;
		_UpdateCollect();
	}

	public void OnAddMissionCount()
	{
		m_CurrentCount++;
		_UpdateCollect();
	}

	public void OnEndMission()
	{
		m_bEndMission = true;
		m_EndMissionEffect.SetActive(true);
	}

	void _UpdateCollect()
	{
		m_CollectCountLabel.text = m_CurrentCount + "/" + m_TotalCount;
		m_CollectBar.value = m_TotalCount <= 0 ? 0f : Mathf.Clamp01((float)m_CurrentCount / m_TotalCount);
	}

	[AOT.MonoPInvokeCallback(typeof(Game.lua.lua_CFunction))]
	public static int Getm_CurrentCount(IntPtr L)
	{
		Game.lua.lua_pushnumber(L, isCreated ? instance.m_CurrentCount : 0);
		return 1;
	}
}
