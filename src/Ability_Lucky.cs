/*
 * Triggers a random lucky effect for the player. Events 0 to 2 proceed only if CheckUseSkillGage
 * passes for m_iSkillGageCost, unless the cost is zero. _OnEvent3 skips that check. _ActiveLucky
 * plays the lucky effect, then picks healing, a rare-currency magnet for m_fMagnetTime, or a
 * shield.
 */
using UnityEngine;

public class Ability_Lucky : DDAbility
{
	public bool m_bMinor = false;
	public string m_strLuckyEffName = "Ef_Lucky";
	private DDEffectCaller m_LuckyEffCaller = new DDEffectCaller();
	public AudioClip m_HealPotionSnd	= null;
	public AudioClip m_ShieldItemSnd	= null;
	public AudioClip m_ShieldEndSnd	= null;
	public int m_iSkillGageCost = 50;		// 행운 스킬 비용

	public float m_fMagnetTime = 10.0f;		// 자석 효과 지속 시간

	public override void InitAbility()
	{
		base.InitAbility();
		m_LuckyEffCaller.InitEffectCaller(m_strLuckyEffName, EFFECTCALLTYPE_.ATTACH_, null);
	}
	
	protected override void _OnEvent0()
	{
		// A zero cost bypasses the gauge check entirely.
		if (m_iSkillGageCost != 0 && m_Player.CheckUseSkillGage(m_iSkillGageCost) == false)
		{
			return;
		}
		
		_ActiveLucky();		
	}
	
	protected override void _OnEvent1()
	{
		if (m_iSkillGageCost != 0 && m_Player.CheckUseSkillGage(m_iSkillGageCost) == false)
		{
			return;
		}

		_ActiveLucky();
	}
	
	protected override void _OnEvent2()
	{
		if (m_iSkillGageCost != 0 && m_Player.CheckUseSkillGage(m_iSkillGageCost) == false)
		{
			return;
		}

		_ActiveLucky();
	}

	protected override void _OnEvent3()
	{
		_ActiveLucky();
	}
	
	private void _ActiveLucky()
	{
		m_LuckyEffCaller.Play(m_Player.m_AttackEffectPoint);

		int rnd = 0;
		
		// Int ranges exclude the upper bound, giving 0 to 2 normally and 0 to 1 when m_bMinor is
		// set, so the minor variant never rolls the shield.
		if (m_bMinor == false)
		{
            rnd = UnityEngine.Random.Range(0, 3);
		} else
		{
			rnd = UnityEngine.Random.Range(0, 2);
		}
			
		switch (rnd)
		{
		case 0:	// 체력 회복
			SoundListener.Play2D(m_HealPotionSnd);
			m_Player.Recovery();
			break;
		case 1:	// 레어 재화 자석
			m_Player.StartMagnetItem(m_fMagnetTime);
			break;
		case 2:	// 보호막
			SoundListener.Play2D(m_ShieldItemSnd);
			m_Player.StartShieldItem(m_ShieldEndSnd);
			break;
		}
	}

	void OnDestroy()
	{
		if (m_LuckyEffCaller != null)
		{
			m_LuckyEffCaller.UnloadEffect();
		}
	}
}
