/*
 * Runs the party along positive Z in the boss section with its own run speed (8) and side speed
 * (6). It also eases the side-move limit between the entity's forward width and its boss width.
 * BeginState starts the widening and BossLevelOutEvent starts the narrowing. The inherited State
 * calls _CalculateSideMaxDistance on each update, which steps the active transition until it
 * finishes. It then returns to state 0, where the limit keeps its last value.
 */
using UnityEngine;

public class StatePC_Boss : StatePC_Foward
{
    float _fLevelInOutMaxTime = 0.7f;         // 0.7초가 최대
    private float m_fLevelInOutTime = 0.0f;
    /// <summary>
    /// 0 holds the current limit, 1 eases from the forward width to the boss width, and 2 eases
    /// back; both transitions share m_fLevelInOutTime.
    /// </summary>
    private int m_iSideDistanceState = 0;    // 통행로 넓이 현재 상태
    float _fBossRunSpeed = 8.0f;
    float m_fBossSideMoveSpeed = 6.0f;

    public StatePC_Boss()
    {

    }
    public override VIEWMODE__ StateID { get { return VIEWMODE__.BOSS_; } }

    public float m_fLevelInOutMaxTime { get { return _fLevelInOutMaxTime; } set { _fLevelInOutMaxTime = value; } }
    
    public override float m_fRunSpeed { get { return _fBossRunSpeed; } set { _fBossRunSpeed = value; } }
    protected override MOVE_AXIS__ m_MoveAxis { get { return MOVE_AXIS__.Z_AXIS_; } }
    protected override MOVE_DIR__ m_MoveDir { get { return MOVE_DIR__.POSITIVE; } }

    public void BossLevelOutEvent()
    {
        m_iSideDistanceState = 2;
    }

    public override float m_fSideMoveSpeed { get { return m_fBossSideMoveSpeed; } set { m_fBossSideMoveSpeed = value; } }
    protected override void _CalculateSideMaxDistance()
    {
        switch (m_iSideDistanceState)
        {
            case 1:
                m_fLevelInOutTime += Time.smoothDeltaTime;
                // Example: with the 0.7 s default, 0.35 s of accumulated smoothDeltaTime gives a
                // ratio of 0.5, halfway between the two widths.
                float fRadio = m_fLevelInOutTime / m_fLevelInOutMaxTime;
                fRadio = Mathf.Clamp(fRadio, 0.0f, 1.0f);

                m_fSideMaxDistance = Mathf.Lerp(m_Entity.m_fFowardSideMaxDistance, m_Entity.m_fBossSideMaxDistance, fRadio);

                // Clamp returns exactly 1.0 once the time passes the maximum, so this equality
                // ends the transition and zeroes the timer for the next one.
                if (fRadio == 1.0f)
                {
                    m_fLevelInOutTime = 0.0f;
                    m_iSideDistanceState = 0;
                }
                break;
            case 2:
                m_fLevelInOutTime += Time.smoothDeltaTime;
                float fRadio2 = m_fLevelInOutTime / m_fLevelInOutMaxTime;
                fRadio2 = Mathf.Clamp(fRadio2, 0.0f, 1.0f);

                m_fSideMaxDistance = Mathf.Lerp(m_Entity.m_fBossSideMaxDistance, m_Entity.m_fFowardSideMaxDistance, fRadio2);

                if (fRadio2 == 1.0f)
                {
                    m_fLevelInOutTime = 0.0f;
                    m_iSideDistanceState = 0;
                }
                break;
        }
    }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
    }

    public override void BeginState()
    {
        base.BeginState();

        m_fLevelInOutTime = 0.0f;
        m_iSideDistanceState = 1;
    }

    public override void State()
    {
        base.State();
    }

    public override void EndState()
    {

    }
}
