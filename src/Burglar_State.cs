/*
 * Three Burglar states. Idle plays the idle clip and opens the boss HP bar when it ends. Run picks
 * Idle or Run depending on whether helical rotation is on, and resets the origin the rotation step
 * uses. Hit plays the Dead clip fast, zeroes the speed weight to halt it, returns to RUN_ after a
 * set time and restores weight 1 on exit.
 */
using UnityEngine;

[System.Serializable]
public class StateBurglar_Idle : IState< Burglar , BURGLARSTATE >
{
	public override BURGLARSTATE StateID { get { return BURGLARSTATE.IDLE_; } }

	public override void BeginState()
	{
		m_Entity.animation.Play( "Idle" );
	}

	public override void State() {}

	public override void EndState()
	{
    	HUD_BossStatePanel.instance.OpenHPBar_BossMode( null , m_Entity );		
	}
}

[System.Serializable]
public class StateBurglar_Run : IState< Burglar , BURGLARSTATE >
{
	public override void BeginState()
	{
		if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_
		    && m_Entity.bRotateHelical == false )
		{
			m_Entity.animation.CrossFade( "Idle" , 0.1f);
		}
		else
		{
			m_Entity.animation["Run"].speed = 1.0f;
			m_Entity.animation.CrossFade( "Run" ,0.1f);
		}
		m_Entity.InitOriginPos();
	}

	public override void State() {}

	public override void EndState() {}

    public override BURGLARSTATE StateID { get { return BURGLARSTATE.RUN_; }}
}

[System.Serializable]
public class StateBurglar_Hit : IState< Burglar , BURGLARSTATE > 
{
	float m_fDeadAniLength;
	float m_fDeadAniScale = 0.35f;
	float m_fDTime;

	/// <summary>
	/// Hit lasts 0.35 of the Dead clip, played at 1/0.35 speed so it finishes just then: a 2 s clip
	/// gives 0.7 s at about 2.86x.
	/// </summary>
	protected override void OnRegisterEntity ()
	{
		m_fDeadAniLength = m_Entity.animation[ "Dead" ].length * m_fDeadAniScale;
	}

	public override void BeginState()
	{
		m_Entity.animation.Play( "Dead" );

		m_Entity.animation[ "Dead" ].speed = 1f / m_fDeadAniScale;

		m_Entity.m_fBurglarSpeedWeight = 0;
		m_fDTime = 0;
	}

	public override void State()
	{
		m_fDTime += Time.deltaTime;

		if( m_fDTime > m_fDeadAniLength )
			m_Entity.FSM.ChangeState( BURGLARSTATE.RUN_ );
	}

	public override void EndState()
	{
		m_Entity.m_fBurglarSpeedWeight = 1;
	}

    public override BURGLARSTATE StateID { get { return BURGLARSTATE.HIT_; }}
}
