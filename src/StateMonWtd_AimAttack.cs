/*
 * Aimed-shot variant of the wanted monster's run state. For the first m_fRunTime seconds it surges
 * along z ahead of the party. Then a one-time coroutine either returns to Run when the monster is
 * not far enough ahead of the active character, or plays the shot and tired clips, fires, waits
 * m_fTiredTime and returns to Run. EndState stops the entity's coroutines and restores the model
 * rotation.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateMonWtd_AimAttack : StateMonWtd_Run
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.AimAttack; }
    }



    [System.NonSerialized]
    public bool m_bRunning;
    private float m_fDTime = 0f;
    private float m_fRunTime = 1f;

    private Vector3 m_vPartySpeed;

    private bool m_bShoot = false;

    [System.NonSerialized]
    public float m_fTiredTime = 0.7f;

    public override void BeginState()
    {
        base.BeginState();

        m_bShoot = false;

        m_fDTime = 0f;
        // Only z is set, so the surge goes straight along z at the party's run speed.
        m_vPartySpeed.z = DDPartySystem.system.m_State_Foward.m_fRunSpeed;

        m_bRunning = true;
    }

    public override void State()
    {
        m_fDTime += Time.deltaTime;

        if (m_fDTime > m_fRunTime)
        {
            if (m_bShoot == false)
            {
                m_bShoot = true;
                // m_bShoot makes this start only once per entry, even though State keeps running
                // past m_fRunTime.
                m_Entity.StartCoroutine(_StartShoot());
                m_bRunning = false;
            }
        }
        else
        {
            // This moves at 1.7 times the party's run speed; a run speed of 10 gives 17 units per
            // second for the first second.
            m_Entity.transform.position += m_vPartySpeed * Time.deltaTime * 1.7f;
        }
    }

    private IEnumerator _StartShoot()
    {
        yield return null;    // 반동 우선

        // The monster must be at least 3 units ahead of the active character in z, otherwise no
        // shot is fired.
        if (m_Entity.transform.position.z < DDPartySystem.system.activeCharacter.transform.position.z + 3f)
        {
            // Skips the transition if another state took over during the frame skipped above.
            if (m_Entity.FSM.currentStateFlag != MONSTERWTDSTATE_.AimAttack)    // 같은 상태이어야 한다.
                yield break;

            m_Entity.FSM.ChangeState(MONSTERWTDSTATE_.Run);
            yield break;
        }

        m_Entity.animation.Stop();

        m_Entity.animation.CrossFade("Attack_Shot", 0.1f);

        m_Entity.ReadyShoot(true);
        m_Entity.RotateModel(false, 4f);

        m_Entity.animation.CrossFadeQueued("Tired", 0.2f);
        m_Entity.CallTiredEffCaller();

        yield return new WaitForSeconds( m_fTiredTime );

        // The wait covers the tired clip, and this check keeps a late coroutine from overriding
        // whichever state replaced this one.
        if (m_Entity.FSM.currentStateFlag != MONSTERWTDSTATE_.AimAttack)   // 몬스터 정리에서 안꺼주는 경우가 있으면...
            yield break;

        m_Entity.FSM.ChangeState(MONSTERWTDSTATE_.Run);
        
    }

    public override void EndState()
    {
        // This stops every coroutine on the entity, not only this state's shot coroutine.
        m_Entity.StopAllCoroutines();

        m_Entity.RotateModel(true);

        base.EndState();
    }
}
