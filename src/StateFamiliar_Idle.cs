/*
 * Idle state for all three act types. IDLE_ stands still, and SPAWN_ drifts along z at a
 * percentage of hero speed, 90 by default. ORBIT_ is parented to the master, eases back to its
 * stored orbit slot, then circles a point 0.5 above the master; a return right after an attack
 * arcs upward. isOrbitReturned reports whether the return has finished.
 */
using UnityEngine;

[System.Serializable]
public class StateFamiliar_Idle : IState<Familiar, FAMILIARSTATE_>
{
    //Attack Return
    bool m_bAttackReturn;
    Vector3 m_vStartReturnPos;
    Vector3 m_vEndReturnPos;
    float m_fReturnDTime;
    float m_fReturnTime = 0.0f;

    [System.NonSerialized]
    public bool m_bReturn;
    public float m_fSpeedPercentage = 90.0f;

    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.IDLE_; } }
    public override void BeginState()
    {
        m_Entity.animation.Play("Idle");
        if (m_Entity.m_ActType == FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            m_Entity.transform.parent = m_Entity.m_Master.transform;

            // Zero means no slot is recorded, as after deactivation, so the current local position
            // becomes the slot.
            if (m_Entity.m_vOrbitLocalPos == Vector3.zero)
            {
                m_Entity.m_vOrbitLocalPos = m_Entity.transform.localPosition;
            }
            m_bReturn = false;
            float fDist = (m_Entity.m_vOrbitLocalPos - m_Entity.transform.localPosition).magnitude;
            m_vStartReturnPos = m_Entity.transform.localPosition;
            m_vEndReturnPos = m_Entity.m_vOrbitLocalPos;
            m_fReturnDTime = 0.0f;
            // Return takes 0.4 s per unit of distance; example: 2.5 units takes 1 s.
            m_fReturnTime = fDist * 0.4f;
        }
        else
        {
            if (m_Entity.m_MeshRenderer.enabled == false) m_Entity.m_MeshRenderer.enabled = true;
        }

        // Takes the flag set by the attack-orbit state and clears it, so only the first return
        // after an attack arcs.
        m_bAttackReturn = m_Entity.isOrbitAttacked;
        m_Entity.isOrbitAttacked = false;
    }

    public override void State()
    {
        // Nothing moves while the active character is dead.
        if (DDPartySystem.system.activeCharacter.isDead == true) return;

        switch (m_Entity.m_ActType)
        {
            case FAMILIAR_ACT_TYPE_.IDLE_: break;
            case FAMILIAR_ACT_TYPE_.ORBIT_: _MoveOrbit(); break;
            case FAMILIAR_ACT_TYPE_.SPAWN_: m_Entity.transform.position += new Vector3(0, 0, m_Entity.GetHeroSideSpeed() * (m_fSpeedPercentage * 0.01f) * Time.smoothDeltaTime); break;
        }
    }

    void _MoveOrbit()
    {
        //궤도 진입 상태가 아닐 땐
        if (m_bReturn == false)
        {
            _MoveReturn();
            return;
        }

        Vector3 vMasterPos = m_Entity.m_Master.transform.position;
        vMasterPos.y += 0.5f;
        Vector3 vPos = m_Entity.transform.position - vMasterPos;
        // Rotates the offset about the world x axis at 120 degrees per second, so one loop takes 3
        // seconds.
        Quaternion qRot = Quaternion.Euler(Time.deltaTime * 120, 0, 0);
        vPos = qRot * vPos;

        m_Entity.transform.position = vMasterPos + vPos;
    }

    void _MoveReturn()
    {
        m_fReturnDTime += Time.deltaTime;
        float fAmount = m_fReturnDTime / m_fReturnTime;
        // The 0.7 power front-loads progress; at half the time, 0.5^0.7 ≈ 0.62.
        fAmount = Mathf.Pow(fAmount, 0.7f);

        if (fAmount >= 1.0f)
        {
            fAmount = 1.0f;
            m_bReturn = true;
        }

        Vector3 vTempPos = Vector3.Lerp(m_vStartReturnPos, m_vEndReturnPos, fAmount);

        if (m_bAttackReturn == true)
        {
            // The arc peaks at 1.7 units when fAmount is 0.5 and is zero at both ends.
            float fHeight = Mathf.Sin(Mathf.PI * fAmount) * 1.7f; //1.7f는 조금 높게 올라가기 위함입니다.
            vTempPos.y += fHeight;
        }

        m_Entity.transform.localPosition = vTempPos;
    }

    public override void EndState()
    {
        // After circling, the slot becomes the point where the minion left the circle, so the next
        // return heads there.
        if (m_bReturn) m_Entity.m_vOrbitLocalPos = m_Entity.transform.localPosition;

        if (m_Entity.m_ActType == FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            m_Entity.transform.parent = null;
        }
        m_bReturn = false;
    }
    #endregion
}
