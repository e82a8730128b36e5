/*
 * Drives a charge along negative z. On entry the boss snaps to a random x near the lane center,
 * shows a warning, turns off hit detection and turns on its weapon collider. For m_fRushReadyTime
 * seconds it only waits. It then plays the rush animation, a looping rush sound and the dash-line
 * effect, and moves its local position each frame. Once it is more than m_fStateEndDistance behind
 * the party system's z, the state machine switches to RETURN_. EndState then restores hit
 * detection, the collider, the audio, the dash effect and the move flags.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_FrontRush : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    float m_fHeroSpeed;
    float m_fRushSpeed;

    bool m_bRush;


    float m_fRushDTime;
    public float m_fRushReadyTime = 3f;

    float m_fRushSpeedPercentage = 250f;

    float m_fStateEndDistance = 10.5f;


    public float m_fRushXRange = 1.6f;


    public AudioClip m_RushSnd;
    public AudioClip m_RushBeginSnd;

    public string m_strWarningEffName = "Ef_FrontRushWarning";
    DDEffectCaller m_WarningEffectCaller = new DDEffectCaller();

    public string m_strDashLineEffName = "Ef_DashLine";
    DDEffectCaller m_DashEffCaller = new DDEffectCaller();

    Vector3 m_vRushVelo = Vector3.zero;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.FRONTRUSH_;
        }
    }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();

        m_WarningEffectCaller.InitEffectCaller(m_strWarningEffName, EFFECTCALLTYPE_.ATTACH_, m_Entity.transform, false);

        m_DashEffCaller.InitEffectCaller(m_strDashLineEffName, EFFECTCALLTYPE_.ATTACH_, m_Entity.m_DashEffPoint, false);
    }
    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_WarningEffectCaller != null)
        {
            m_WarningEffectCaller.UnloadEffect();
        }

        if (m_DashEffCaller != null)
        {
            m_DashEffCaller.UnloadEffect();
        }
    }

    public override void BeginState()
    {
        SoundListener.Play2D(m_RushBeginSnd);

        // The offset is drawn uniformly from -1.6 to 1.6 by default, so with a center of 0 the
        // boss lands anywhere from x = -1.6 to 1.6 and keeps its y and z.
        float randomSide = UnityEngine.Random.Range(-m_fRushXRange, m_fRushXRange);

        Vector3 pos = m_Entity.transform.position;
        float horizontalCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;

        m_Entity.transform.position = new Vector3(horizontalCenter + randomSide, pos.y, pos.z);


        m_fHeroSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
        // The factor 0.02 turns the default 250 into 250 * 0.02 = 5 times the run speed, so a run
        // speed of 6 gives a rush speed of 30.
        m_fRushSpeed = m_fRushSpeedPercentage * 0.02f * m_fHeroSpeed;

        m_bRush = false;

        m_WarningEffectCaller.Play(m_Entity.transform);

        m_fRushDTime = 0f;

        m_Entity.SetHitEnable(false);

        m_Entity.m_WeaponCollider.SetActive(true);

        // The velocity is negative z, so during the rush the boss moves toward and past the party
        // system along z.
        m_vRushVelo.z = -m_fRushSpeed;


        m_Entity.m_bAttackMonster = true;
        // Local_ is kept through the rush because State moves the boss by adding to localPosition.
        m_Entity.m_MoveState = BOSSMOVESTATE_.Local_;
    }

    public override void State()
    {
        if (!m_bRush)
        {
            m_fRushDTime += Time.deltaTime;

            // With the default 3 seconds, the charge starts on the first frame after the timer
            // passes 3.
            if (m_fRushDTime > m_fRushReadyTime)
            {
                m_Entity.animation.CrossFade("FrontRush", 0.2f);
                m_bRush = true;

                m_Entity.audio.clip = m_RushSnd;
                m_Entity.audio.loop = true;
                m_Entity.audio.Play();

                m_DashEffCaller.Play();
            }

        }
        else
        {
            m_Entity.transform.localPosition += Time.deltaTime * m_vRushVelo;


            // The end test uses world z: with the default 10.5 and the party at z = 100, the rush
            // ends once the boss is below z = 89.5.
            if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z - m_fStateEndDistance)
            {
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.RETURN_);
            }
        }
    }
    public override void EndState()
    {
        m_Entity.SetHitEnable(true);

        m_Entity.m_WeaponCollider.SetActive(false);


        m_Entity.audio.loop = false;
        m_Entity.audio.Stop();

        m_DashEffCaller.Stop();

        m_Entity.m_bAttackMonster = false;
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
    }
}
