/*
 * Idle state for the wanted monster. It plays Idle, pins the monster's height to the party's each
 * frame, and calls StartGrowing on every frame the monster's z is less than m_fRunOutDistance
 * ahead of the party.
 */
using UnityEngine;

[System.Serializable]
public class StateMonWtd_Idle : IState<Monster_Wanted, MONSTERWTDSTATE_>
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Idle; }
    }


    public float m_fRunOutDistance = 5f;

    public override void BeginState()
    {
        m_Entity.animation.Play("Idle");
    }

    Vector3 t_vPos;

    public override void State()
    {
        t_vPos = m_Entity.transform.position;
        t_vPos.y = DDPartySystem.system.transform.position.y;
        m_Entity.transform.position = t_vPos;

        // With the party at z 0 and a distance of 5, the call happens on each frame the monster's
        // z is below 5.
        if (m_fRunOutDistance + DDPartySystem.system.transform.position.z > m_Entity.transform.position.z)
        {
            m_Entity.StartGrowing();
        }
    }

    public override void EndState()
    {
    }
}
