/*
 * Dodge hop. The minion rises from its start local y by the target's vertical gap plus 0.4 over
 * 0.5 seconds, then comes back down over the same time and returns to idle. SetTargetPos must be
 * called before entering, because BeginState measures the gap from it.
 */
using UnityEngine;

[System.Serializable]
public class StateFamiliar_DodgeStone : IState<Familiar, FAMILIARSTATE_>
{
    Vector3 m_vStartLocalPos = Vector3.zero;
    Vector3 m_vTargetPos;

    float m_fMoveHeightDistance;
    float m_fMoveHeightOffset = 0.4f;
    float m_fDTime;
    float m_fMoveTime = 0.5f;
    bool m_bUpDir = true;

    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.DODGESTONE_; } }

    public void SetTargetPos(Vector3 vPos)
    {
        m_vTargetPos = vPos;
    }

    public override void BeginState()
    {
        m_vStartLocalPos = m_Entity.transform.localPosition;

        Vector3 vVec = (m_vTargetPos - m_Entity.transform.position);
        // Example: a target 1 unit above or below gives a hop height of 1.4.
        m_fMoveHeightDistance = Mathf.Abs(vVec.y) + m_fMoveHeightOffset;

        m_fDTime = 0.0f;
        m_bUpDir = true;
    }

    public override void State()
    {
        if (m_bUpDir)
        {
            m_fDTime += Time.deltaTime;
        }
        else
        {
            // On the way down the timer runs backward, mirroring the rise.
            m_fDTime -= Time.deltaTime;
        }

        float fHeightRate = m_fDTime / m_fMoveTime;

        //Up Phase
        if (fHeightRate > 1.0f)
        {
            fHeightRate = 1.0f;
            m_bUpDir = false;
        }
        //Down Phase
        else if (fHeightRate < 0)
        {
            // Below zero the rate clamps to the start height, which is still written this frame
            // before idle takes over.
            fHeightRate = 0;

            //IDLE로 복귀
            m_Entity.GetFSM().ChangeState(FAMILIARSTATE_.IDLE_);
        }

        // Only y changes; x and z stay at the local start position.
        Vector3 vTempPos = m_vStartLocalPos;
        vTempPos.y = Mathf.Lerp(m_vStartLocalPos.y, m_vStartLocalPos.y + m_fMoveHeightDistance, fHeightRate);

        m_Entity.transform.localPosition = vTempPos;
    }
    #endregion
}
