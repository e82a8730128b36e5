/*
 * Wind-up before the dive. It plays the angry effect, parents the minion to the master, and bobs
 * its local y for 0.7 seconds. It then waits 0.18 seconds more before switching to attack-orbit,
 * and unparents on exit.
 */
using UnityEngine;

public class StateFamiliar_Ready_Attack : IState<Familiar, FAMILIARSTATE_>
{
    float m_fDTime;

    Vector3 m_vStartPos;
    Vector3 m_vTempPos;

    float m_fMaxTime = 0.7f;
    float m_fDelay = 0.18f;

    public string m_strAngryEffName = "Ef_Angry";
    DDEffectCaller m_AngryEffCaller = new DDEffectCaller();

    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.READY_ATTACK_; } }

    protected override void OnRegisterEntity()
    {
        m_AngryEffCaller.InitEffectCaller(m_strAngryEffName, EFFECTCALLTYPE_.ATTACH_, null);
    }

    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();
        if (m_AngryEffCaller != null)
        {
            m_AngryEffCaller.UnloadEffect();
        }
    }

    public override void BeginState()
    {
        m_AngryEffCaller.Play(m_Entity.GetHitEffectPoint());

        m_fDTime = 0.0f;

        m_Entity.transform.parent = m_Entity.m_Master.transform;
        m_vStartPos = m_Entity.transform.localPosition;
        m_vTempPos = m_vStartPos;
    }

    public override void EndState()
    {
        m_Entity.transform.parent = null;
    }

    public override void State()
    {
        // After the bob only the timer advances, so the switch happens at 0.88 s.
        if (m_fDTime >= m_fMaxTime)
        {
            m_fDTime += Time.deltaTime;
            if (m_fDTime >= m_fMaxTime + m_fDelay)
            {
                m_Entity.GetFSM().ChangeState(FAMILIARSTATE_.ATTACK_ORBIT_);
            }
            return;
        }

        m_fDTime += Time.deltaTime;

        float fRate = m_fDTime / m_fMaxTime;
        if (fRate >= 1.0f) fRate = 1.0f;

        // Scaling the rate to 4π gives two full sine cycles of ±0.32, ending at the start height
        // when the rate reaches 1.
        fRate *= (Mathf.PI * 4.0f);
        float fHeight = Mathf.Sin(fRate) * 0.32f;

        m_vTempPos.y = m_vStartPos.y + fHeight;

        m_Entity.transform.localPosition = m_vTempPos;
    }
    #endregion
}
