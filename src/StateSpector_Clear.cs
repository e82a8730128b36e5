/*
 * Death state for the Spector boss. On entry it plays two sounds, marks the entity dead,
 * cross-fades to the Dead animation and starts a destroy effect and a finish effect. After 4 s it
 * detaches the destroy effect and the boss from their parents and deactivates the boss. The
 * effects are set up once when the state is registered and unloaded when the entity is destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class StateSpector_Clear : IState<Boss_Spector, BOSSSPECTORSTATE_>
{
    public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.Clear; } }

    private float m_fDeadTime;

    public AudioClip m_DeadSnd;
    public AudioClip m_ExplosionSnd;

    private DDEffectCaller m_EffCaller = new DDEffectCaller();
    public string m_strDeadEffName = "Ef_BossDestroy";

    private DDEffectCaller m_FinishEffCaller = new DDEffectCaller();
    public string m_strFinishEffName = "Ef_FiniSh";

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
        m_EffCaller.InitEffectCaller(m_strDeadEffName, EFFECTCALLTYPE_.ATTACH_, null);
        // The finish effect is tied to the boss's hit-effect point here, which is why Play in
        // BeginState needs no position.
        m_FinishEffCaller.InitEffectCaller(m_strFinishEffName, EFFECTCALLTYPE_.ATTACH_, m_Entity.GetHitEffectPoint());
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
        SoundListener.Play2D(m_ExplosionSnd);
        SoundListener.Play2D(m_DeadSnd);
        m_Entity.SetDead(true);
        m_Entity.animation.CrossFade("Dead", 0.2f);
        m_fDeadTime = 0f;
        m_EffCaller.Play(m_Entity.m_MeleeWarningEffPoint);
        m_FinishEffCaller.Play();
    }

    public override void State()
    {
        m_fDeadTime += Time.deltaTime;
        if (m_fDeadTime > 4f)
        {
            // The effect is detached first, so it can keep playing after the boss is turned off.
            m_EffCaller.GetEffect().transform.parent = null;
            m_Entity.transform.parent = null;
            m_Entity.OnDeactive();
        }
    }

    public override void EndState()
    {
        
    }
}
