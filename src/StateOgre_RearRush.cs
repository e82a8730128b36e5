/*
 * Runs a charge along positive z in two phases. On entry the boss, with super armor, plays the
 * rear-rush animation and waits in world movement until it is more than 10 units behind the party.
 * It then snaps x near the lane center, switches to local movement, drops super armor, turns off
 * hit detection, and starts the looping rush sound, the dash effect and the warning. Next it moves
 * forward each frame until it is m_fStateEndDistance ahead of the party, then hands over to
 * SPAWNBLOCK_ for pattern 3 or IDLE_ otherwise. EndState restores the sound, hit detection and
 * flags.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_RearRush : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    float m_fHeroSpeed;
    float m_fRushSpeed;

    bool m_bRush;

    public float m_fRushSpeedPercentage = 120f;

    public float m_fStateEndDistance = 27f;


    public float m_fRushXRange = 1.6f;


    public AudioClip m_RushBeginSnd;

    public AudioClip m_RushSnd;


    public string m_strWarningEffName = "Ef_RushWarning";
    DDEffectCaller m_WarningEffectCaller = new DDEffectCaller();

    public string m_strDashEffName = "Ef_RearDashLine";
    DDEffectCaller m_DashEffCaller = new DDEffectCaller();

    Vector3 m_vSpeed = Vector3.zero;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.REARRUSH_;
        }
    }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();

        m_WarningEffectCaller.InitEffectCaller(m_strWarningEffName, EFFECTCALLTYPE_.ATTACH_, m_Entity.transform);

        m_DashEffCaller.InitEffectCaller(m_strDashEffName, EFFECTCALLTYPE_.ATTACH_, m_Entity.m_RearDashEffPoint);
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


        m_fHeroSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
        // Here the factor is 0.01, so the default 120 gives 1.2 times the run speed; a run speed
        // of 10 gives a rush speed of 12.
        m_fRushSpeed = m_fRushSpeedPercentage * 0.01f * m_fHeroSpeed;

        m_bRush = false;


        m_vSpeed.z = m_fRushSpeed;

        m_Entity.m_bAttackMonster = true;
        m_Entity.superArmor = true;
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;

        m_Entity.animation.CrossFade("RearRush", 0.2f);
    }

    public override void State()
    {
        if (!m_bRush)
        {
            // The trigger compares world z: with the party at z = 50, the rush begins once the
            // boss is below z = 40.
            if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z - 10f)
            {
                m_Entity.animation.CrossFade("RearRush", 0.2f);

                m_Entity.audio.clip = m_RushSnd;
                m_Entity.audio.loop = true;
                m_Entity.audio.Play();

                m_DashEffCaller.Play();


                // Local_ has to be set here because the rush branch below moves the boss by adding
                // to localPosition.
                m_Entity.m_MoveState = BOSSMOVESTATE_.Local_;


                m_bRush = true;



                float randomSide = UnityEngine.Random.Range(-m_fRushXRange, m_fRushXRange);

                Vector3 pos = m_Entity.transform.position;
                float horizontalCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;

                // Only x changes, to m_fXCenterPoint plus or minus up to m_fRushXRange; y and z
                // are kept, so the rush continues from where the boss waited.
                m_Entity.transform.position = new Vector3(horizontalCenter + randomSide, pos.y, pos.z);



                m_Entity.SetHitEnable(false);

                // Super armor covers only the waiting phase; from this point hit detection is off
                // instead.
                m_Entity.superArmor = false;


                m_WarningEffectCaller.Play(m_Entity.transform);
            }

        }
        else
        {
            m_Entity.transform.localPosition += Time.deltaTime * m_vSpeed;

            // With the default 27 and the party at z = 50, the rush ends when the boss passes z =
            // 77.
            if (m_Entity.transform.position.z > DDPartySystem.system.transform.position.z + m_fStateEndDistance)
            {
                if (m_Entity.m_iPatternNumber != 3)
                {
                    m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.IDLE_);
                }
                else
                {
                    m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.SPAWNBLOCK_);
                }
            }
        }
    }
    public override void EndState()
    {
        m_Entity.audio.loop = false;
        m_Entity.audio.Stop();

        m_Entity.SetHitEnable(true);

        m_DashEffCaller.Stop();


        m_Entity.m_bAttackMonster = false;
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
        m_Entity.superArmor = false;
    }
}
