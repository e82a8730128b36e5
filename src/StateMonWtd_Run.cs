/*
 * Run state for the wanted monster and the base class of both attack states. Each frame it builds
 * a move vector from a side-to-side x sweep and an eased z speed, scales x by the z ratio, applies
 * passive-stat slow and immobilize timers, and moves the monster. Unless the monster is jumping, a
 * shoot timer then picks AimAttack or Attack at random. The z speed routine also sets the Run clip
 * speed and swaps between Run and Idle when the speed reaches zero.
 */
using UnityEngine;

[System.Serializable]
public class StateMonWtd_Run : IState<Monster_Wanted, MONSTERWTDSTATE_>
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Run; }
    }



    /// <summary>
    /// Seconds spent in Run since entry; reset in BeginState and compared with m_fShootMaxTime.
    /// </summary>
    private float m_fShootTime = 0f;

    [System.NonSerialized]
    public float m_fShootMaxTime = 5f;

    Vector3 t_vMoveAmount = Vector3.zero;
    private float t_fZMoveScale = 0f;

    private float m_fXCenter = 0f;

    private float m_fXForwardMaxDistance = 0f;

    [HideInInspector]
    public float m_fZMoveSpeed = 0f;

    /// <summary>
    /// Because this is zero, the catch-up band applies whenever the monster's z is behind the
    /// party's.
    /// </summary>
    private float m_fZMinDistance = 0f;
    

    /// <summary>
    /// The eased z speed; it starts at 0 on each entry and moves toward m_fZMoveSpeed.
    /// </summary>
    [HideInInspector]
    public float m_fZModifiedZMoveSpeed;

    private float t_fHeroMoveSpeed;

    /// <summary>
    /// Slow timer pair: sumtime holds the slow duration in seconds and monstermoderatetime the
    /// elapsed part, with a sumtime of 0 meaning no slow is running.
    /// </summary>
    private float monstermoderatetime = 0f;
    private float sumtime = 0f;

    /// <summary>
    /// The same pair of timers, used for immobilize.
    /// </summary>
    private float nomovetime = 0f;
    private float nomovesumtime = 0f;

    /// <summary>
    /// A percentage compared with Random.Range(0, 100), which gives 0 to 99; a value of 30 picks
    /// AimAttack for rolls 0 to 29.
    /// </summary>
    [System.NonSerialized]
    public int m_iAimAttackRate = 30;   // 30% 확룰로 AimAttack

    [HideInInspector]
    public bool m_bXMoveDirLeft = true;

    private float m_fXMoveSpeed = 1f;

    /// <summary>
    /// The distance ahead of the party in z beyond which the z speed decays toward zero.
    /// </summary>
    private float m_fZMaxDistance = 10f;

    public override void BeginState()
    {
        // The sweep bounds and base speed are read once per entry, so later changes to the party's
        // values apply on the next entry.
        m_fXCenter = DDPartySystem.system.m_State_Foward.m_fXCenterPoint;
        m_fXForwardMaxDistance = DDPartySystem.system.m_fFowardSideMaxDistance;

        m_fZMoveSpeed = DDPartySystem.system.m_State_Foward.m_fRunSpeed;
        // Starting from zero, the speed in the neutral band reaches the base speed after 0.25 s at
        // four times base per second.
        m_fZModifiedZMoveSpeed = 0f;

        m_Entity.RotateModel(true);

        m_Entity.animation.Stop();
        m_Entity.animation.CrossFade("Run", 0.2f);

        m_fShootTime = 0f;

        // Clears the heavy-hit flag that Hit sets and reads.
        m_Entity.m_bHeavyHit = false;
    }

    public override void State()
    {
        // X축 이동
        t_vMoveAmount.x = _GetXMoveSpeed();

        // Y(Z)축 이동
        t_vMoveAmount.z = _GetZMoveSpeed();

        // Z축 속도에 따라 X축 속도가 변화
        t_fZMoveScale = m_fZMoveSpeed / m_fZModifiedZMoveSpeed;
        // Base divided by eased speed gives NaN when both are 0 and infinity when only the eased
        // speed is 0; both cases fall back to 1, so x is never amplified. For example, base 10 and
        // eased 20 give 0.5, halving the sideways speed.
        if (t_fZMoveScale > 1.0f || float.IsNaN(t_fZMoveScale))
            t_fZMoveScale = 1.0f;
        t_vMoveAmount.x *= t_fZMoveScale;

        
        float monstermoderateRatio = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.monstermoderate);
        // A duration is loaded only when no slow is running, so a positive stat does not restart
        // an active slow. The stored value is divided by 1000, so 1500 becomes 1.5 s.
        if (monstermoderateRatio > 0f && sumtime == 0f)
        {
            // sec초 동안의 시간을 넣는다.
            sumtime = (float)DDPartySystem.system.activeCharacter.PassiveStatData[21] / 1000;
        }
        // 값이 있는동안 체크타임을 넣어서
        if (sumtime != 0)
        {
            // The whole move vector is halved until elapsed time reaches the duration. Then both
            // timers reset, and the next frame can start a new slow if the stat is still positive.
            monstermoderatetime += Time.deltaTime;
            if (monstermoderatetime < sumtime)
            {
                // 속도 감소
                t_vMoveAmount = t_vMoveAmount * 0.5f;
            }
            else
            {
                monstermoderatetime = 0f;
                sumtime = 0f;
            }
        }

        float monsterimmobilize = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.monsterimmobilize);
        // Same pattern for immobilize. While this timer is set the position update below is
        // skipped entirely, including on the frame it expires.
        if (monsterimmobilize > 0f && nomovesumtime == 0f)
        {
            // sec초 동안의 시간을 넣는다.
            nomovesumtime = (float)DDPartySystem.system.activeCharacter.PassiveStatData[22] / 1000;
        }
        // 값이 있는동안 체크타임을 넣어서
        if (nomovesumtime != 0)
        {
            nomovetime += Time.deltaTime;
            if (nomovetime < nomovesumtime)
            {
                // 값 있으면 등록된 시간체크가 풀릴때 까지 이동 안
            }
            else
            {
                nomovetime = 0f;
                nomovesumtime = 0f;
            }
        }
        else
        {
            // Movement is applied only when no immobilize timer is set.
            m_Entity.transform.position += t_vMoveAmount * Time.deltaTime;
        }

        // The shoot timer does not advance while the monster is jumping.
        if (m_Entity.bJumping == false)
            _CheckShootTime();
    }

    private void _CheckShootTime()
    {
        // Attack's State calls this class's State, so this check keeps the timer from counting
        // during Attack.
        if (m_Entity.FSM.currentStateFlag != MONSTERWTDSTATE_.Run)
            return;

        m_fShootTime += Time.deltaTime;
        // After more than 5 s in Run it switches state; the timer starts over because BeginState
        // resets it on the next entry.
        if (m_fShootTime > m_fShootMaxTime && m_Entity.bJumping == false)
        {
            int t_irandom = Random.Range(0, 100);

            if (t_irandom < m_iAimAttackRate)
            {
                // 30% 조조쏘맨으로 변신한다
                m_Entity.FSM.ChangeState(MONSTERWTDSTATE_.AimAttack);
            }
            else
            {
                // 70%로 난사
                m_Entity.FSM.ChangeState(MONSTERWTDSTATE_.Attack);
            }
        }
    }


    /// <summary>
    /// XOR with true toggles the direction once the monster passes the edge it is heading toward.
    /// With centre 0 and distance 2, it moves left until x &lt; -2, then right until x &gt; 2.
    /// </summary>
    private float _GetXMoveSpeed()
    {
        bool changeCheckDefaultValue = true;
        
        if (m_bXMoveDirLeft)
        {
            if (m_fXCenter - m_fXForwardMaxDistance > m_Entity.transform.position.x)
            {
                m_bXMoveDirLeft ^= changeCheckDefaultValue;
            }
        }
        else
        {
            if (m_fXCenter + m_fXForwardMaxDistance < m_Entity.transform.position.x)
            {
                m_bXMoveDirLeft ^= changeCheckDefaultValue;
            }
        }

        if ( m_bXMoveDirLeft )
            return -m_fXMoveSpeed;
        else
            return m_fXMoveSpeed;
    }

    /// <summary>
    /// There are three z bands relative to the party. Beyond m_fZMaxDistance ahead, the eased speed
    /// falls by base per second down to 0. Behind m_fZMinDistance, it rises to at least the party's
    /// scaled speed and then grows by 1.5 times base per second. Otherwise it moves toward base at
    /// 4 times base per second.
    /// </summary>
    private float _GetZMoveSpeed()
    {
        float t_fBaseSpeed = m_fZMoveSpeed;

        if (m_fZMaxDistance + DDPartySystem.system.transform.position.z < m_Entity.transform.position.z)
        {
            // Z-축 간격이 너무 멀어지게 되면 0 까지만 감소된다.
            m_fZModifiedZMoveSpeed -= t_fBaseSpeed * Time.deltaTime * 1f;
            if (m_fZModifiedZMoveSpeed < 0f)
            {
                m_fZModifiedZMoveSpeed = 0f;
            }
        }
        else
        {
            if (m_fZMinDistance + DDPartySystem.system.transform.position.z > m_Entity.transform.position.z)
            {
                // Z-축 간격이 너무 가까운 경우, 파티를 따라잡기로 함
                // 파티의 Z이동 속도 보다 작지 않도록 함, 파티 정지 시 몹도 정지
                t_fHeroMoveSpeed = DDPartySystem.system.m_State_Foward.m_fRunSpeed * DDPartySystem.system.m_State_Foward.m_fSpeedScale;
                // For example, a run speed of 10 and a scale of 1.5 give a floor of 15 before any
                // growth.
                if (m_fZModifiedZMoveSpeed < t_fHeroMoveSpeed)
                {
                    m_fZModifiedZMoveSpeed = t_fHeroMoveSpeed;
                }
                else
                {
                    m_fZModifiedZMoveSpeed += t_fBaseSpeed * Time.deltaTime * 1.5f;
                }
            }
            else
            {
                // With base 10, eased 15 and a 0.02 s frame, it drops by 0.8 to 14.2 and is
                // clamped to exactly 10 when it would pass it.
                if (m_fZModifiedZMoveSpeed > t_fBaseSpeed)
                {
                    m_fZModifiedZMoveSpeed -= t_fBaseSpeed * Time.deltaTime * 4.0f;
                    if (m_fZModifiedZMoveSpeed < t_fBaseSpeed)
                    {
                        m_fZModifiedZMoveSpeed = t_fBaseSpeed;
                    }
                }
                else if (m_fZModifiedZMoveSpeed < t_fBaseSpeed)
                {
                    m_fZModifiedZMoveSpeed += t_fBaseSpeed * Time.deltaTime * 4.0f;
                    if (m_fZModifiedZMoveSpeed > t_fBaseSpeed)
                    {
                        m_fZModifiedZMoveSpeed = t_fBaseSpeed;
                    }
                }
            }
        }

        // While the monster is jumping, the eased speed is forced to base, overriding the bands
        // above.
        if (m_Entity.bJumping == true)
            m_fZModifiedZMoveSpeed = t_fBaseSpeed;

        // With eased 10 and x speed 1 the clip speed is 10 × 0.7 + 0.3 = 7.3, and a stopped
        // monster gives 0.3.
        m_Entity.animation["Run"].normalizedSpeed = m_fZModifiedZMoveSpeed / m_fXMoveSpeed * 0.7f + 0.3f;

        // The Idle/Run swap only happens in Run itself, so the subclasses keep their own clips;
        // the model rotation follows the swap.
        if (m_Entity.FSM.currentStateFlag == MONSTERWTDSTATE_.Run)
        {
            if (m_fZModifiedZMoveSpeed == 0f && m_Entity.animation.IsPlaying("Run"))
            {
                m_Entity.animation.CrossFade("Idle", 0.2f);
                m_Entity.RotateModel(false);
            }
            if (m_fZModifiedZMoveSpeed != 0f && m_Entity.animation.IsPlaying("Idle"))
            {
                m_Entity.animation.CrossFade("Run", 0.2f);
                m_Entity.RotateModel(true);
            }
        }
        return m_fZModifiedZMoveSpeed;
    }

    public override void EndState()
    {
    }
}
