/*
 * Runs the boss's death sequence. Entering the state marks the ogre dead, fades to the "Dead"
 * animation, plays the death and explosion sounds, and starts two effects: one at the dead-effect
 * point and one at the hit-effect point. Each frame adds the elapsed time, and once more than 4
 * seconds have passed, the dead effect is detached from its parent and the boss is deactivated.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_Clear : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    public string m_strDeadEffName = "Ef_BossDestroy";
    DDEffectCaller m_EffCaller = new DDEffectCaller();
    public string m_strFinishEff = "Ef_FiniSh";
    DDEffectCaller m_FinishEffCaller = new DDEffectCaller();
    public AudioClip m_DeadSnd;
    float m_fDeadTime;
    public AudioClip m_BossExpSnd;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.CLEAR_;
        }
    }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();

        // Both callers are set up with no attach transform; BeginState passes the transform later,
        // when it calls Play.
        m_EffCaller.InitEffectCaller(m_strDeadEffName, EFFECTCALLTYPE_.ATTACH_, (Transform)null);
        m_FinishEffCaller.InitEffectCaller(m_strFinishEff, EFFECTCALLTYPE_.ATTACH_, (Transform)null);
    }
    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_EffCaller != null)
        {
            m_EffCaller.UnloadEffect();
        }

        if (m_FinishEffCaller != null)
        {
            m_FinishEffCaller.UnloadEffect();
        }
    }

    public override void BeginState()
    {
        m_Entity.SetDead(true);

        m_Entity.animation.CrossFade("Dead", 0.2f);

        SoundListener.Play2D(m_DeadSnd);

        // Restarting the timer on every entry makes each death wait the full 4 seconds.
        m_fDeadTime = 0f;

        SoundListener.Play2D(m_BossExpSnd);


        m_EffCaller.Play(m_Entity.m_DeadEffPoint);

        m_FinishEffCaller.Play(m_Entity.GetHitEffectPoint());


        m_Entity.m_MoveState = BOSSMOVESTATE_.Local_;
    }

    public override void State()
    {
        m_fDeadTime += Time.deltaTime;

        if (m_fDeadTime > 4f)
        {
            m_Entity.m_MoveState = BOSSMOVESTATE_.World_;

            // Detaching first takes the dead effect out of the boss's hierarchy before OnDeactive
            // runs.
            m_EffCaller.GetEffect().transform.parent = null;

            m_Entity.OnDeactive();
        }
    }

    public override void EndState()
    {
    }
}
