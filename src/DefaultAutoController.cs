/*
 * Plays the party automatically while auto is on. Each Update ticks timers that tag out a low-HP
 * character, sometimes switch characters at random, and make the party turn or jump, with the
 * behavior picked by the current view mode. Sensor hits from AutoPartyController bring an
 * immediate turn or jump when the touched object is a hazard for that mode. On a mode change it
 * asks AutoPartyController to switch sensors, and boss view turns auto off.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion


public class DefaultAutoController : IAutoController
{
    /// <summary>
    /// The low-HP tag check runs once every 3 seconds.
    /// </summary>
    private readonly float m_fCheckTagTime = 3f;
    private float m_fCheckTagDTime;
    private float m_fJumpDTime;
    private float m_fJumpTime;
    /// <summary>
    /// Starts at VIEWMODE_MAX_, so the first Update with a real mode switches the sensors.
    /// </summary>
    private VIEWMODE__ m_PartyViewMode = VIEWMODE__.VIEWMODE_MAX_;
    private float m_fRandomTagDTime;
    /// <summary>
    /// The first random switch comes after 100 seconds, and later ones after 90 to 150.
    /// </summary>
    private float m_fRandomTagTime = 100f;
    private float m_fSideDirTernDTime;
    private float m_fSideDirTernTime = 1f;

    /// <summary>
    /// Side jumps come every 1.0 to 2.0 seconds of ground time, helical ones every 2.0 to 4.0.
    /// </summary>
    private readonly float m_fSideJumpTime = 1.5f;
    private readonly float m_fSideJumpTimeRange = 0.5f;
    private readonly float m_fHelicalJumpTime = 3.0f;
    private readonly float m_fHelicalJumpTimeRange = 1f;

    /// <summary>
    /// Characters already tagged out for low HP; each is auto-tagged at most once until Init clears
    /// the list.
    /// </summary>
    private readonly List<DDPlayerCharacter> m_TagEndCharacterList = new List<DDPlayerCharacter>();

    public void Init()
    {
        m_fCheckTagDTime = 0f;
        m_fJumpDTime = 0f;
        m_fJumpTime = 0f;
        m_fSideDirTernDTime = 0f;
        m_TagEndCharacterList.Clear();
        m_fRandomTagDTime = 0f;
    }

    private void _ActiveCollider()
    {
        VIEWMODE__ viewMode = DDPartySystem.system.GetFSM().currentStateFlag;

        if (m_PartyViewMode == viewMode)
        {
            return;
        }

        m_PartyViewMode = viewMode;
        AutoPartyController.instance.ChangeCollider(m_PartyViewMode);
    }

    public void Update()
    {
        if (DDPartySystem.system == null)
        {
            return;
        }

        if (!DDPartySystem.system.bIsStateControlAnimation)
        {
            return;
        }

        m_fCheckTagDTime += Time.deltaTime;
        if (m_fCheckTagDTime > m_fCheckTagTime)
        {
            m_fCheckTagDTime = 0f;
            _CheckTagCondition();
        }

        m_fRandomTagDTime += Time.deltaTime;
        if (m_fRandomTagDTime > m_fRandomTagTime)
        {
            // Random.Range with ints excludes the upper bound, so this is 0 or 1, an even left or
            // right pick.
            DDPartySystem.system.ChangeCharacterDirection(Random.Range(0, 2) == 0);
            m_fRandomTagDTime = 0f;
            m_fRandomTagTime = Random.Range(90f, 150f);
        }

        _ActiveCollider();

        switch (m_PartyViewMode)
        {
            case VIEWMODE__.FOWARD_:
                _UpdateForwardState(DDPartySystem.system.m_State_Foward);
                break;
            case VIEWMODE__.BOSS_:
                // Boss view turns auto off; AutoPartyController stops calling Update from its next
                // frame.
                AutoPartyController.st_bActiveAuto = false;
                break;
            case VIEWMODE__.BRIDGE_DOWN_:
                _UpdateForwardState(DDPartySystem.system.m_State_Bridge_Down);
                break;
            case VIEWMODE__.BRIDGE_UP_:
                _UpdateForwardState(DDPartySystem.system.m_State_Bridge_Up);
                break;
            case VIEWMODE__.SIDE_:
                _UpdateSideState(DDPartySystem.system.m_State_Side);
                break;
            case VIEWMODE__.HELICAL_:
                _UpdateHelicalState(DDPartySystem.system.m_State_Helical);
                break;
        }
    }

    private void _UpdateForwardState(StatePC_Foward state)
    {
        m_fSideDirTernDTime += Time.deltaTime;
        if (m_fSideDirTernDTime > m_fSideDirTernTime)
        {
            m_fSideDirTernDTime = 0f;
            m_fSideDirTernTime = Random.Range(0.5f, 1.3f);

            // Turn attempts are made only while the party is at a side position.
            if (state.isSidePosition)
            {
                state.TryTern();
            }
        }
    }

    public void _UpdateSideState(StatePC_Side state)
    {
        _UpdateJumpState(m_fSideJumpTime, m_fSideJumpTimeRange, state);
    }

    private void _UpdateHelicalState(StatePC_Helical state)
    {
        _UpdateJumpState(m_fHelicalJumpTime, m_fHelicalJumpTimeRange, state);
    }

    /// <summary>
    /// The jump clock runs only on the ground and not while falling. An interval of 0 means none
    /// has been drawn yet; for side mode it is drawn with Random.Range(1.0, 2.0). After a jump both
    /// the clock and the interval reset, so the next interval is drawn fresh.
    /// </summary>
    private void _UpdateJumpState(float fJumpTime, float fJumpRange, StatePC_Side state)
    {
        if (state.m_bFall)
        {
            return;
        }

        if (!state.IsGround())
        {
            return;
        }

        if (m_fJumpTime == 0f)
        {
            m_fJumpTime = Random.Range(fJumpTime - fJumpRange, fJumpTime + fJumpRange);
        }

        m_fJumpDTime += Time.deltaTime;
        if (m_fJumpDTime > m_fJumpTime)
        {
            state.TryJump();
            m_fJumpDTime = 0f;
            m_fJumpTime = 0f;
        }
    }

    private void _CheckTagCondition()
    {
        DDPlayerCharacter activeCharacter = DDPartySystem.system.activeCharacter;
        for (int i = 0; i < m_TagEndCharacterList.Count; i++)
        {
            if (m_TagEndCharacterList[i] == activeCharacter)
            {
                return;
            }
        }

        int maxHP = activeCharacter.GetFinalStat(DDSTAT_.Hp);
        int currentHP = activeCharacter.iHP;
        // Converted to float so the division isn't integer division. Example: max 1000 and current
        // 300 give 0.3, which is not above 0.3, so a tag is tried; 301 gives 0.301 and returns.
        float max = maxHP;
        float cur = currentHP;
        float rate = cur / max;

        if (rate > 0.3f)
        {
            return;
        }

        bool right = Random.Range(0, 2) == 0;
        bool bChanged = DDPartySystem.system.ChangeCharacterDirection(right);
        // Recorded only when the switch succeeded, so a failed attempt is retried 3 seconds later.
        if (bChanged)
        {
            m_TagEndCharacterList.Add(activeCharacter);
        }
    }

    public void OnForwardTriggerEnter(Collider refColl)
    {
        // && binds tighter than ||, so a rolling stone always counts and a barricade counts only
        // while unbroken.
        bool bAvaliable = refColl.CompareTag("ROLLINGSTONE") || refColl.CompareTag("BARICATE") &&
                          !(refColl.GetComponent<Baricate>().m_bBaricateBreak);
        if (!bAvaliable)
        {
            return;
        }

        Vector3 vPCPos = DDPartySystem.system.transform.position;
        Vector3 vBreakerPos = refColl.transform.position;

        // Both flags are true when the object is within 0.5 of the party on x.
        bool right = vBreakerPos.x - vPCPos.x >= -0.5f;
        bool left = vBreakerPos.x - vPCPos.x <= 0.5f;

        StatePC_Foward stateFw = DDPartySystem.system.m_State_Foward;
        bool bSidePosition = stateFw.isSidePosition;
        bool bRightDir = DDPartySystem.system.bIsSideDirRight;
        bool bTernOn = false;
        // Turn when already at a side position, or when the object lies on the side matching
        // bIsSideDirRight.
        if (bSidePosition)
        {
            bTernOn = true;
        }
        else if (bRightDir && right)
        {
            bTernOn = true;
        }
        else if (!bRightDir && left)
        {
            bTernOn = true;
        }

        float sideDistance = stateFw.sideMaxDistance;
        float centerX = stateFw.m_fXCenterPoint;
        float leftBorder = centerX - sideDistance;
        float rightBorder = centerX + sideDistance;

        // Each border flag covers the 0.5-wide strip just inside that border. Example: with center
        // 0 and side distance 2, the left strip runs from -2 up to -1.5.
        bool currentPCAtLeftBorder = vPCPos.x >= leftBorder && leftBorder + 0.5f > vPCPos.x;
        bool currentPCAtRightBorder = vPCPos.x <= rightBorder && rightBorder - 0.5f < vPCPos.x;

        if (!bSidePosition)
        {
            // At the left border with bIsSideDirRight set, a turn is dropped when the object is
            // less than 0.7 to the right on x, and the right border mirrors this. Example: party
            // at -1.8 and object at -1.3 differ by 0.5, so no turn.
            if (currentPCAtLeftBorder && bRightDir && vBreakerPos.x - vPCPos.x < 0.7f)
            {
                if (bTernOn)
                {
                    CLogger.Log("Turn Block - Left");
                }

                bTernOn = false;
            }
            else if (currentPCAtRightBorder && !bRightDir && vBreakerPos.x - vPCPos.x > -0.7f)
            {
                if (bTernOn)
                {
                    CLogger.Log("Turn Block - Right");
                }

                bTernOn = false;
            }
        }

        if (bTernOn)
        {
            CLogger.Log("Trigger On:: Turn");
            stateFw.TryTern();
        }
    }

    public void OnSideTriggerEnter(Collider refColl)
    {
        bool bAvaliable = refColl.CompareTag("FIREWALL") || refColl.CompareTag("MONSTER_BULLET") ||
                          refColl.CompareTag("ROLLINGSTONE");
        if (!bAvaliable)
        {
            return;
        }

        StatePC_Side stateSide = DDPartySystem.system.m_State_Side;
        stateSide.TryJump();
    }

    public void OnHelicalTriggerEnter(Collider refColl)
    {
        bool bAvaliable = refColl.CompareTag("ROLLINGSTONE") || refColl.CompareTag("TRIGGER_FALL") ||
                          refColl.CompareTag("BARICATE") && !(refColl.GetComponent<Baricate>().m_bBaricateBreak);
        if (!bAvaliable)
        {
            return;
        }

        StatePC_Side stateSide = DDPartySystem.system.m_State_Helical;
        stateSide.TryJump();
    }
}
