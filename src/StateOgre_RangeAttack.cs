/*
 * Keeps the boss moving along z at the run speed, corrected toward m_fZDistanceToHero ahead of the
 * party, while it plays its range-attack animation. On entry it picks one random, shuffled x slot
 * per hammer in m_OgreHammerList and stores the slots in m_ShootPos_Array. If the boss stays
 * closer than m_fApproachDistance ahead of the party for more than m_fApproachTime seconds, the
 * state machine jumps to m_ApproachNode.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_RangeAttack : IState<Boss_Ogre, BOSSOGRESTATE_>
{

    public int m_iMaxShootCount = 3;
    public float m_fShootTime = 1f;

    public float m_fZDistanceToHero = 10f;

    public float m_fZAdditialSpeed = 5f;

    public int m_iShootCount;

    public float m_fSpeed;
    public Vector3[] m_ShootPos_Array;


    float m_fZMoveSpeed;

    float m_fDTime;


    private float m_fApproachTime = 2f;

    private Vector3 m_vMoveAmount = Vector3.zero;

    public IStateNode<Boss_Ogre, BOSSOGRESTATE_> m_ApproachNode;
    float m_fApproachDistance = 3f;
    bool m_bApproached;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.RANGEATT_;
        }
    }

    public float m_fXRangeOffset = 0.2f;
    public float m_fZRandomRangePos = 0.2f;


    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
        m_fSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
    }

    public override void BeginState()
    {
        m_iShootCount = 0;

        m_Entity.animation.CrossFade("RangeAttack", 0.2f);


        _DetermineShootPos();

        m_fZMoveSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;

        m_fDTime = 0f;
        // Resetting both on entry makes each visit start the approach timer from zero.
        m_bApproached = false;
    }

    float GetZMoveSpeed()
    {
        float f = m_Entity.transform.position.z - DDPartySystem.system.transform.position.z;

        float zAdditialSpeed = 0f;
        // The correction of plus or minus m_fZAdditialSpeed is added only when a frame's step
        // keeps the boss on the same side of m_fZDistanceToHero. With the defaults, a boss 8 units
        // ahead moves at run speed + 5.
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

    public override void State()
    {
        m_vMoveAmount.z = GetZMoveSpeed() * Time.deltaTime;
        m_Entity.transform.Translate(m_vMoveAmount, Space.World);



        _CheckKeepApproach();
    }

    void _CheckKeepApproach()
    {
        if (!m_bApproached)
        {
            // Entering the zone only sets the flag; the block below advances the timer in the same
            // frame.
            if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z + m_fApproachDistance)
            {
                m_bApproached = true;
            }
        }
        if (m_bApproached)
        {
            if (m_Entity.transform.position.z >= DDPartySystem.system.transform.position.z + m_fApproachDistance)
            {
                // Leaving the zone clears the timer, so the boss must stay inside the zone without
                // a break for more than 2 seconds to trigger the switch.
                m_bApproached = false;
                m_fDTime = 0f;
            }
            else
            {
                m_fDTime += Time.deltaTime;

                if (m_fDTime > m_fApproachTime)
                {
                    m_Entity.m_FSM.ChangeNode(m_ApproachNode);
                }
            }
        }
    }

    public override void EndState()
    {
    }


    void _DetermineShootPos()
    {
        m_ShootPos_Array = new Vector3[m_Entity.m_OgreHammerList.Length];



        float horizontalCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
        float bossDefaultSideMaxDistance = DDPartySystem.system.m_fBossSideMaxDistance;

        Vector3 heroPos = DDPartySystem.system.transform.position;


        float rightSideXPos = horizontalCenter - bossDefaultSideMaxDistance;

        // The span from the center to its side limit is split into m_iMaxShootCount steps, and
        // slot i is centered at (center - max) + step + 2 * step * i. With center 0, max 3 and 3
        // shots, the step is 1 and the slot centers are -2, 0 and 2.
        float distanceStep = bossDefaultSideMaxDistance / m_iMaxShootCount;
        float doubleStep = distanceStep * 2f;


        for (int i = 0; i < m_ShootPos_Array.Length; i++)
        {
            // The jitter stays m_fXRangeOffset inside each slot's half-width. With step 1 and
            // offset 0.2, each x varies by up to 0.8 (for example -2.8 to -1.2), so neighbouring
            // slots stay at least 0.4 apart.
            float randomX = rightSideXPos + distanceStep + (doubleStep * i) + UnityEngine.Random.Range(-distanceStep + m_fXRangeOffset, distanceStep - m_fXRangeOffset);
            float y = heroPos.y;
            // With the defaults, z is drawn from -0.2 to 0.2; only y is taken from the party
            // position.
            float z = UnityEngine.Random.Range(-m_fZRandomRangePos, m_fZRandomRangePos);

            m_ShootPos_Array[i] = new Vector3(randomX, y, z);
        }


        for (int i = 0; i < m_ShootPos_Array.Length; i++)
        {
            Vector3 temp = m_ShootPos_Array[i];

            // Integer Random.Range excludes its maximum, so this is a Fisher-Yates shuffle: each
            // position swaps with itself or a later one, which puts the slots in random order.
            int random = UnityEngine.Random.Range(i, m_ShootPos_Array.Length);

            m_ShootPos_Array[i] = m_ShootPos_Array[random];
            m_ShootPos_Array[random] = temp;
        }
    }
}
