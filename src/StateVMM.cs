/*
 * Defines the view-mode states that the view manager's state machine switches between, each naming
 * its mode through StateID. The boss, side and helical states turn off the camera's Y-axis chase
 * on entry, realign the chase node, and turn Y chase back on when they end. The side state keeps a
 * list of side-mode monsters for target picking. The helical state steps through normal, slow,
 * fast and decreasing speeds, and the manager exposes its current speed to levels as their spin
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StateVMM_Boss : IState<ViewModeManager, VIEWMODE__>
{
	
	public override VIEWMODE__ StateID
	{
		get{ return VIEWMODE__.BOSS_; }
	}
	
    public override void BeginState()
	{
		CameraControll.GetCamControl().m_bYAxisChase = false;
		ChaseXZNode.GetChaseNode().RevisionNodePosition();
		MonoSingleton<DDGameManager>.instance.OnBattleViewStart();
	}
		
    public override void State()
	{
	}
		
    public override void EndState()
	{
		CameraControll.GetCamControl().m_bYAxisChase = true;

		// Each boss instance is null-checked before its clear state is entered.
		if (Boss_Ogre.st_boss != null && Boss_Ogre.st_boss.gameObject.activeSelf)
		{
			Boss_Ogre.st_boss.m_FSM.ChangeState(BOSSOGRESTATE_.CLEAR_);
		}

		if (Boss_Spector.st_Boss != null && Boss_Spector.st_Boss.gameObject.activeSelf)
		{
			Boss_Spector.st_Boss.FSM.ChangeState(BOSSSPECTORSTATE_.Clear);
		}
	}
}

[System.Serializable]
public class StateVMM_Side : IState<ViewModeManager, VIEWMODE__>
{
    public bool DeathSpeed = false;

	private List<Monster> m_SideModeMonster_List = new List<Monster>();
	
	public override VIEWMODE__ StateID
	{
		get{ return VIEWMODE__.SIDE_; }
	}
	
	/// <summary>
	/// Returns the nearest listed monster that is active and not dead, measured by squared distance
	/// to the party. Because the starting bound is 1,000,000, a monster more than 1,000 units away
	/// is never picked, and null comes back when none qualify.
	/// </summary>
	public Monster SearchAttckTarget()
	{
		float	fMin = 1000000;
		Monster ReturnMon = null;
		Vector3 vPartyPos = DDPartySystem.system.transform.position;
		for( int i = 0; i < m_SideModeMonster_List.Count; ++i )
		{
			Monster TempMon = m_SideModeMonster_List[i] as Monster;
			if( ! TempMon.gameObject.activeSelf )
				continue;
			
			if( TempMon.IsDead() )
				continue;
			
			Vector3 vDist = vPartyPos - TempMon.transform.position;
			float	fTempMin = vDist.sqrMagnitude;
			if( fMin > fTempMin )
			{
				ReturnMon = TempMon;
				fMin = fTempMin;
			}
		}
		return ReturnMon;
	}
	
	/// <summary>
	/// Walks the whole list and ends on the entry at the last index, or null for an empty list.
	/// </summary>
	public Monster GetFirstAttackTarget()
	{
		Monster ReturnMon = null;
		for( int i = 0; i < m_SideModeMonster_List.Count; ++i )
		{
			ReturnMon = m_SideModeMonster_List[i] as Monster;
		}
		return ReturnMon;
	}
	
	public void AddSideModeMonster_List( Monster mon )
	{
		m_SideModeMonster_List.Add( mon );	
	}
	
    /// <summary>
    /// The subclass hook runs after Y chase is off and before the chase node is realigned.
    /// </summary>
    public override void BeginState()
	{
		CameraControll.GetCamControl().m_bYAxisChase = false;
		OnBeginState();
		ChaseXZNode.GetChaseNode().RevisionNodePosition();
		MonoSingleton<DDGameManager>.instance.OnBattleViewStart();
	}
	
	protected virtual void OnBeginState(){}
		
    public override void State()
	{

	}
	
    /// <summary>
    /// Only the first listed monster is forced back to its pool; the list is then emptied for the
    /// next side section.
    /// </summary>
    public override void EndState()
	{
		CameraControll.GetCamControl().m_bYAxisChase = true;
		
		if( m_SideModeMonster_List.Count != 0 )
		{
			m_SideModeMonster_List[0].ForceDeactive();
			m_SideModeMonster_List.Clear();
			
		}
		
	}
	
	public void ClearSideMonsterList()
	{
		m_SideModeMonster_List.Clear();	
	}
}

[System.Serializable]
public class StateVMM_Helical : IState<ViewModeManager, VIEWMODE__>
{
    /// <summary>
    /// Seconds the burglar may be missing before slow mode ends on its own.
    /// </summary>
    private const float m_fStunSlowMaxTime = 0.5f;

    private float m_fHelicalRotateSpeed = 0.8f;
    private float m_fMaxSpeed = 1.5f;
    private float m_fNormalSpeed = 0.8f;
    private float m_fFastSpeedTime = 1f;

    private float m_fMinSpeed;
    public bool m_bAniStopFlag = false;
    private int m_iSpeedScaleState = 0; // 0 nomal, 1 down, 2 up
    private float m_fDTime = 0;
    private float m_fStunSlowTime = 0;
    private bool isDeadSpeed = false;

    public override VIEWMODE__ StateID
    {
        get { return VIEWMODE__.HELICAL_; }
    }

    public float fNormalSpeedScale
    {
        get
        {
            return m_fNormalSpeed;
        }
    }

    public float fRotateSpeed
    {
        get
        {
            return m_fHelicalRotateSpeed;
        }
    }

    /// <summary>
    /// Drops to the minimum speed and enters slow mode. The burglar check runs at once, so slow
    /// mode can end on this same call if the burglar's origin is already over 2 units above the
    /// party's ground height.
    /// </summary>
    public void SpeedDown()
    {
        m_fHelicalRotateSpeed = m_fMinSpeed;
        m_iSpeedScaleState = 1;

        _CheckSlowDistance();
    }

    /// <summary>
    /// Pins the speed at maximum for fSpeedUpTime seconds, restarting the timer even if a burst is
    /// already running.
    /// </summary>
    public void SpeedUp(float fSpeedUpTime, bool isDeadSpeed = false)
    {
        m_fFastSpeedTime = fSpeedUpTime;
        m_fHelicalRotateSpeed = m_fMaxSpeed;
        m_fDTime = 0;
        m_iSpeedScaleState = 2;
        this.isDeadSpeed = isDeadSpeed;
    }

    public void ResetSpeed()
    {
        m_fHelicalRotateSpeed = m_fNormalSpeed;
        m_iSpeedScaleState = 0;
    }

    public override void BeginState()
    {
        CameraControll.GetCamControl().m_bYAxisChase = false;
        ChaseXZNode.GetChaseNode().RevisionNodePosition();
        m_bAniStopFlag = false;
        m_fHelicalRotateSpeed = 0.8f;
        // The battle view is only started from here while stage progress is 0.
        if (MonoSingleton<DDGameManager>.instance.stageProgress == 0)
            MonoSingleton<DDGameManager>.instance.OnBattleViewStart();
    }

    /// <summary>
    /// State 3 is the ramp back down after a fast burst. A dead active character overrides the
    /// chosen step every frame, forcing slow mode at zero speed.
    /// </summary>
    public override void State()
    {
        switch (m_iSpeedScaleState)
        {
            case 0:
                StateNormal();
                break;
            case 1:
                StateSlow();
                break;
            case 2:
                StateFast();
                break;
            case 3:
                StateDecrease();
                break;
        }

        if (DDPartySystem.system.activeCharacter.isDead)
        {
            m_iSpeedScaleState = 1;
            m_fHelicalRotateSpeed = 0f;
        }
    }

    /// <summary>
    /// Ends slow mode once the burglar is absent or inactive for more than 0.5 s, or when its origin is more
    /// than 2 units above the party's ground height.
    /// </summary>
    private void _CheckSlowDistance()
    {
        if (Burglar.burglar == null || !Burglar.burglar.gameObject.activeSelf)
        {
            m_fStunSlowTime += Time.deltaTime;

            if (m_fStunSlowTime > m_fStunSlowMaxTime)
            {
                StatePC_Foward.SpeedEnd();
                m_fStunSlowTime = 0;
                m_fHelicalRotateSpeed = m_fNormalSpeed;
                m_iSpeedScaleState = 0;
            }

            return;
        }

        Vector3 vPcPos = DDPartySystem.system.activeCharacter.transform.position;
        vPcPos.y = DDPartySystem.system.m_State_Helical.m_fGroundHeight;

        Vector3 vThefPos = Burglar.burglar.m_vOriginPos;

        float fDistance = vThefPos.y - vPcPos.y;

        if (fDistance > 2f)
        {
            StatePC_Foward.SpeedEnd();
            m_fHelicalRotateSpeed = m_fNormalSpeed;
            m_iSpeedScaleState = 0;
        }
    }

    private void StateSlow()
    {
        // Gains a tenth of the normal-to-minimum gap per second, so closing the whole gap takes
        // ten seconds; only the burglar check leaves this mode.
        m_fHelicalRotateSpeed += Time.deltaTime * (m_fNormalSpeed - m_fMinSpeed) * 0.1f;


        _CheckSlowDistance();
    }

    private void StateNormal()
    {

    }

    /// <summary>
    /// Example: SpeedUp(2) holds speed 1.5 until the timer passes 2 seconds, then hands over to the
    /// decrease step.
    /// </summary>
    private void StateFast()
    {
        m_fHelicalRotateSpeed = m_fMaxSpeed;

        m_fDTime += Time.deltaTime;

        if (m_fDTime > m_fFastSpeedTime)
        {
            m_fDTime = 0;
            m_iSpeedScaleState = 3;
        }
    }

    /// <summary>
    /// Falls by 0.7 per second, the max-to-normal gap, so from 1.5 it drops under 0.8 after about
    /// one second, then snaps to normal and ends the speed effect.
    /// </summary>
    private void StateDecrease()
    {
        m_fHelicalRotateSpeed -= Time.deltaTime * (m_fMaxSpeed - m_fNormalSpeed);

        if (m_fHelicalRotateSpeed < m_fNormalSpeed)
        {
            StatePC_Foward.SpeedEnd();
            m_iSpeedScaleState = 0;
            m_fHelicalRotateSpeed = m_fNormalSpeed;
        }
    }

    public override void EndState()
    {
        CameraControll.GetCamControl().m_bYAxisChase = true;
        m_bAniStopFlag = false;
        // Emptying the spawner's helical control list keeps this section's entries from carrying
        // into the next one.
        LevelSpawner.GetLevelSpawner().ClearHelicalControlList();
    }
}

[System.Serializable]
public class StateVMM_Bridge_Up : IState<ViewModeManager, VIEWMODE__>
{
	
	public override VIEWMODE__ StateID
	{
		get{ return VIEWMODE__.BRIDGE_UP_; }
	}
	    public override void BeginState()
		{
		}
		
    public override void State()
	{
		
	}
	
    public override void EndState()
		{
		}
}

[System.Serializable]
public class StateVMM_Bridge_Down : IState<ViewModeManager, VIEWMODE__>
{
	
	public override VIEWMODE__ StateID
	{
		get{ return VIEWMODE__.BRIDGE_DOWN_; }
	}
	    public override void BeginState()
	{
		}
		
    public override void State()
	{
		
	}
	
    public override void EndState()
	{
		}
}
