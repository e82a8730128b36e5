/*
 * Keeps a dodge available to the player. On mount it is granted at once. When _OnEvent0 runs and
 * no dodge is ready, it is re-granted immediately if permanent; otherwise only after _OnEvent1 has
 * accumulated m_fDodgeReadyTime seconds.
 */
using UnityEngine;

public class Ability_Dodge : DDAbility
{
	private float m_fDTime = 0.0f;
	public bool m_bPermanent = true;
	public float m_fDodgeReadyTime = 5.0f;

	protected override void _OnEvent0()
	{
		if (m_Player.dodgeReady)
			return;
		
		if (!m_bPermanent && m_fDTime < m_fDodgeReadyTime)
			return;
		
		m_Player.SetDodge(true, this);
		
		if (!m_bPermanent)
			m_fDTime = 0.0f;
	}

	public override void OnMount()
	{
		m_fDTime = m_fDodgeReadyTime;
		m_Player.SetDodge(true, this);
	}

	public override void OnRemove()
	{
		m_Player.SetDodge(false, this);
	}
	
	protected override void _OnEvent1()
	{
		if (m_Player.dodgeReady)
			return;
		
		if (m_fDTime >= m_fDodgeReadyTime)
			return;
		
		// Frame time is counted only while no dodge is ready, and stops at the ready time;
		// SetCoolDown reports this value.
		m_fDTime += Time.deltaTime;
	}

	public override void SetCoolDown(Button_IngameSkill button) 
	{
		button.SetCoolDown(m_fDodgeReadyTime, m_fDTime);
	}
}
