/*
 * Moves the boss during its melee attack; the attack itself is started by ActiveMeleeAttackState
 * on entry. Each frame, and only while m_bHorizontalMove is true, the boss steers its x toward the
 * party's x. Along z it moves at the run speed plus a correction that holds it m_fZDistanceToHero
 * ahead, scaled down the further ahead it is. EndState stops the "_CRMeleeAttack" coroutine by
 * name and silences the hammer swish sound if that clip is loaded.
 */
using UnityEngine;
using System;


[Serializable]
public class StateOgre_MeleeAttack : IState<Boss_Ogre, BOSSOGRESTATE_>
{

    [NonSerialized]
    public int m_iMeleeAttackCount;
    [NonSerialized]
    public float m_fAttackRange = 1.5f;
    float m_fZMoveSpeed;
    float m_fXMoveSpeed = 2f;
    [NonSerialized]
    public bool m_bHorizontalMove;

    public float m_fActiveAttackDistance = 3f;
    public AudioClip m_HammerSwishSnd;
    public AudioClip m_MeleeAttackSnd;


    protected float m_fStopForwardDistance = 10f;

    public float m_fZDistanceToHero = 10f;

    public float m_fZAdditialSpeed = 5f;

    public float m_fHammerSwishTime = 2f;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.MELEEATT_;
        }
    }


    void _MoveMeleeAttack()
    {
        Vector3 remain = Vector3.zero;


        float diffX = m_Entity.transform.position.x - DDPartySystem.system.transform.position.x;

        float xMoveSpeed = diffX < 0f ? m_fXMoveSpeed : -m_fXMoveSpeed;

        // Within 1 unit on x the boss stops steering, which keeps it from flipping direction back
        // and forth around the target.
        if (Mathf.Abs(diffX) < 1f)
        {
            xMoveSpeed = 0f;
        }

        remain.x = xMoveSpeed;



        remain.z = GetZMoveSpeed();



        float stopMaxDistance = m_fStopForwardDistance;

        float stopDiffDistance = m_Entity.transform.position.z - DDPartySystem.system.transform.position.z - m_fStopForwardDistance;



        // normalScale ends as 1 - clamp01((dz - 10) / 30), where dz is the boss's z minus the
        // party's. That gives full speed at dz <= 10, half at dz = 25 and none at dz >= 40.
        float normalScale = stopDiffDistance / (stopMaxDistance * 3f);
        normalScale = Mathf.Clamp01(normalScale);
        normalScale = 1f - normalScale;

        remain.z *= normalScale;



        m_Entity.transform.Translate(remain * Time.deltaTime, Space.World);
    }

    float GetZMoveSpeed()
    {
        float f = m_Entity.transform.position.z - DDPartySystem.system.transform.position.z;

        float zAdditialSpeed = 0f;
        // The correction is added only when one frame's step would not cross the target distance,
        // so the boss does not overshoot and swing around it.
        if (f < m_fZDistanceToHero && f + Time.deltaTime * m_fZAdditialSpeed < m_fZDistanceToHero)
        {
            zAdditialSpeed = m_fZAdditialSpeed;
        }
        else if (f > m_fZDistanceToHero && f - Time.deltaTime * m_fZAdditialSpeed > m_fZDistanceToHero)
        {
            zAdditialSpeed = -m_fZAdditialSpeed;
        }

        return (m_fZMoveSpeed + zAdditialSpeed);
    }

    public override void BeginState()
    {
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;

        m_fZMoveSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;

        m_Entity.ActiveMeleeAttackState();
    }

    public override void State()
    {
        if (m_bHorizontalMove)
        {
            _MoveMeleeAttack();
        }
    }

    public override void EndState()
    {
        m_Entity.StopCoroutine("_CRMeleeAttack");


        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;

        if (m_Entity.audio.clip == m_HammerSwishSnd)
        {
            m_Entity.audio.loop = false;
            m_Entity.audio.Stop();
        }
    }
}
