/*
 * Keeps the player in the no-speed-down state through SetDontSpeedDown. Mounting sets the state,
 * removal clears it, and event 0 sets it again when it is lost. When m_bPermanent is false, event
 * 1 counts scaled time only while the state is off, and event 0 restores the state only after
 * m_fdontSpeedDownTime has passed, then resets the timer.
 */
using UnityEngine;

public class Ability_SuperArmor : DDAbility
{
	float	   m_fDTime;
	public bool    m_bPermanent = true;
	public float        m_fdontSpeedDownTime      = 5.0f; // 슈퍼아머 판정되는 시간.
	protected override void _OnEvent0()
	{
		//슈퍼아머는 항상 유지.
		if( m_Player.dontSpeedDown )//이미 슈퍼아머 상태인걸.
		{
			return;
		}
		if( !m_bPermanent )
		{
			if( m_fDTime < m_fdontSpeedDownTime )
				return;
		}
		m_Player.SetDontSpeedDown(true, this);
		if( !m_bPermanent )
		{
			m_fDTime = 0;
		}
	}
	public override void OnMount()
	{
		m_fDTime = m_fdontSpeedDownTime;  // 생기자마자 발동하게.
		m_Player.SetDontSpeedDown(true, this);
	}
	public override void OnRemove()
	{
		m_Player.SetDontSpeedDown(false, this);
	}
	protected override void _OnEvent1()
	{
		if( m_Player.dontSpeedDown )//슈퍼아머.
		{
			return;
		}
		if( m_fDTime >= m_fdontSpeedDownTime )
		{
			return;
		}
		m_fDTime += Time.deltaTime;
	}
	/// <summary>
	/// The button receives the full duration and the elapsed time.
	/// </summary>
	public override void SetCoolDown ( Button_IngameSkill button )
	{
		button.SetCoolDown(m_fdontSpeedDownTime,m_fDTime);
	}
}
