/*
 * Periodically grants a critical bonus. _OnEvent0 advances a timer only while no bonus is active,
 * and _OnEvent1 applies m_fAddCritical and restarts the timer once it reaches m_fExposeCoolTime.
 */
using UnityEngine;

public class Ability_Expose : DDAbility
{
	public float m_fExposeCoolTime = 3.0f;
	public float m_fAddCritical = 0.3f;
	private float m_fDTime = 0.0f;
	
	public override void OnMount()
	{
		// Starting full lets the first _OnEvent1 apply the bonus immediately.
		m_fDTime = m_fExposeCoolTime;
	}
	
	public override void OnRemove()
	{
	}

	protected override void _OnEvent0()
	{
		if (m_Player.addCriticalPercetage != 0.0f)
			return;
		
		m_fDTime += Time.deltaTime;
	}
	
	protected override void _OnEvent1() 
	{
		if (m_fDTime >= m_fExposeCoolTime)
		{
			m_fDTime = 0.0f;
			m_Player.SetAddCritical(m_fAddCritical, this);
		}
	}
	
	public override void SetCoolDown(Button_IngameSkill button) 
	{
		button.SetCoolDown(m_fExposeCoolTime, m_fDTime);
	}
}
