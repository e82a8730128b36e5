/*
 * Ability that starts whirlwind attacks on player events and can launch lightning sub-abilities.
 * Events 0 to 2 each return early if a nonzero m_iSkillGageCost fails CheckUseSkillGage. Otherwise
 * they may launch the lightning ability, start a small whirlwind and set the whirlwind trigger's
 * damage rate. Event 3 starts a dash whirlwind with _ChainLightning as its callback. Event 4
 * launches lightning at a fixed interval. Both sub-abilities are bound to this player on init and
 * mount and unbound on removal.
 */
using UnityEngine;
using System;

public class Ability_WhirlWind : DDAbility
{
	public DDAbility	m_LightningAbility;
	public DDAbility	m_ChainLightningAbility;
	public bool			m_bMinor;
	float				m_fLightningTime;
	public string		m_strWhirlWindEff = "Ef_Whilrwind";

	DDEffectCaller		m_EffCaller = new DDEffectCaller();
	public float		m_fDamageRate = 1.0f;
	public bool			m_bUseEndAttack = true;

	public int			m_iSkillGageCost = 10;

	public float		m_fLightningDelay = 0.3f;

	public override void InitAbility()
	{
		base.InitAbility();
		
		m_EffCaller.InitEffectCaller(m_strWhirlWindEff,EFFECTCALLTYPE_.ATTACH_,null);

		// Each sub-ability gets this player and is initialised, so its LaunchEvent(0) has a bound
		// callback.
		if( m_LightningAbility != null )
		{
			m_LightningAbility.m_Player = m_Player;
			m_LightningAbility.InitAbility();
		}
		if( m_ChainLightningAbility != null )
		{
			m_ChainLightningAbility.m_Player = m_Player;
			m_ChainLightningAbility.InitAbility();
		}
	}
	public override void OnMount()
	{
		if( m_LightningAbility != null )
		{
			m_LightningAbility.m_Player = m_Player;
		}
		if( m_ChainLightningAbility != null )
		{
			m_ChainLightningAbility.m_Player = m_Player;
		}

		m_Player.m_WhirlWindTrigger.m_fDamageRate = m_fDamageRate;
	}

	public override void OnRemove()
	{
		if( m_LightningAbility != null )
		{
			m_LightningAbility.m_Player = null;
		}
		if( m_ChainLightningAbility != null )
		{
			m_ChainLightningAbility.m_Player = null;
		}
		// Removal puts the trigger's damage rate back to 1.0.
		m_Player.m_WhirlWindTrigger.m_fDamageRate = 1.0f;
	}


	// 대쉬 .
	protected override void _OnEvent0()
	{
		// A cost of 0 skips the gauge check entirely.
		if( m_iSkillGageCost!=0 && !m_Player.CheckUseSkillGage( m_iSkillGageCost )  )
			return;
		if( m_LightningAbility != null )
		{
			if( m_bMinor )
			{
				// Random.Range(0, 2) on ints returns 0 or 1, so in minor mode lightning launches
				// on about half of the events.
				if( UnityEngine.Random.Range( 0, 2 ) != 1 )
				{
					m_LightningAbility.LaunchEvent(0);
				}
			}
			else
			{
				m_LightningAbility.LaunchEvent(0);
			}
		}

		m_Player.SmallWhirlWind(m_EffCaller);
		m_Player.m_WhirlWindTrigger.m_fDamageRate = m_fDamageRate;

	}

	// 평타 끝났을 때.
	protected override void _OnEvent1()
	{
		if( m_iSkillGageCost!=0 && !m_Player.CheckUseSkillGage( m_iSkillGageCost )  )
			return;
		if( m_LightningAbility != null )
		{
			if( m_bMinor )
			{
				if( UnityEngine.Random.Range( 0, 2 ) != 1 )
				{
					m_LightningAbility.LaunchEvent(0);
				}
			}
			else
			{
				m_LightningAbility.LaunchEvent(0);
			}
		}

		m_Player.SmallWhirlWind(m_EffCaller);
		m_Player.m_WhirlWindTrigger.m_fDamageRate = m_fDamageRate;
	}

	// 에어본 끝났을 때.
	protected override void _OnEvent2()
	{
		if( m_iSkillGageCost!=0 && !m_Player.CheckUseSkillGage( m_iSkillGageCost )  )
			return;
		if( m_LightningAbility != null )
		{
			if( m_bMinor )
			{
				if( UnityEngine.Random.Range( 0, 2 ) != 1 )
				{
					m_LightningAbility.LaunchEvent(0);
				}
			}
			else
			{
				m_LightningAbility.LaunchEvent(0);
			}
		}

		m_Player.SmallWhirlWind(m_EffCaller);
		m_Player.m_WhirlWindTrigger.m_fDamageRate = m_fDamageRate;
	}

	protected override void _OnEvent3()
	{
		// The chain lightning sub-ability fires only through this callback, whenever DashWhirlWind
		// invokes it.
		m_Player.DashWhirlWind(m_EffCaller,_ChainLightning,m_bUseEndAttack );
		m_Player.m_WhirlWindTrigger.m_fDamageRate = m_fDamageRate;
	}

	void _ChainLightning()
	{
		if( m_ChainLightningAbility != null )
		{
			m_ChainLightningAbility.LaunchEvent(0);
		}
	}
	protected override void _OnEvent4()
	{
		m_fLightningTime += Time.deltaTime;
		
		if( m_fLightningTime >= m_fLightningDelay )
		{
			// The modulo keeps the overshoot. For example, with a delay of 0.3 and an accumulated
			// 0.35, 0.05 is carried over.
			m_fLightningTime %= m_fLightningDelay;
			if( m_LightningAbility != null )
			{
				m_LightningAbility.LaunchEvent( 0 );
			}
			
		}
		
		
	}

	/// <summary>
	/// Unloads the whirlwind effect when the component is destroyed.
	/// </summary>
	void			OnDestroy()
	{
		if( m_EffCaller != null )
		{
			m_EffCaller.UnloadEffect();
		}
	}
}
