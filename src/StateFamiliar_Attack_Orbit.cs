/*
 * Dive attack for an orbit minion. On entry it flags the minion as having attacked and fires one
 * bullet. Each frame it returns to idle once the minion's z is at or behind the hero's.
 */
using UnityEngine;

public class StateFamiliar_Attack_Orbit : IState<Familiar, FAMILIARSTATE_>
{
    float m_fHeroSpeed;

    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.ATTACK_ORBIT_; } }

    public override void BeginState()
    {
        m_fHeroSpeed = m_Entity.GetHeroSideSpeed();
        m_Entity.isOrbitAttacked = true;
        Shoot();
    }

    public override void EndState()
    {

    }

    public override void State()
    {
        _CheckDistance();
    }

    #endregion

    void _CheckDistance()
    {
        // Skips the check while no party system exists.
        if (DDPartySystem.system == null) return;

        float fMyPos = m_Entity.transform.position.z;
        float fHeroPos = DDPartySystem.system.transform.position.z;
        if (fMyPos <= fHeroPos)
        {
            m_Entity.GetFSM().ChangeState(FAMILIARSTATE_.IDLE_);
        }

    }

    void Shoot()
    {
        float fMyPos = m_Entity.transform.position.z;
        float fHeroPos = DDPartySystem.system.transform.position.z;
        float fDist = fMyPos - fHeroPos;

        // Arrival time is the z gap divided by hero speed. Example: 8 units ahead at speed 4 gives
        // 2 s. FireToHero then leads the hero by 4 × 2 = 8 units, which aims the shot at the
        // minion's own z.
        m_Entity.FireToHero(fDist / m_fHeroSpeed);
    }
}
