/*
 * Rapid-fire variant of the run state. Entry starts a coroutine that fires m_iNumberOfShoot shots
 * m_fShootTerm seconds apart, playing RunAttack for each shot and queuing Run between shots. After
 * the last shot it stops movement for m_fTiredTime and returns to Run. ReboundShoot sets a z
 * force, and State decays that force by friction while also applying the inherited run movement.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateMonWtd_Attack : StateMonWtd_Run
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Attack; }
    }



    private Vector3 m_vPartySpeed;

    private int m_iShootCount;

    [System.NonSerialized]
    public int m_iNumberOfShoot = 5;

    Vector3 t_vBackstepMoveAmount;

    // 반대 방향으로 갈 힘인데 처음 주어진 힘
    private float m_fStartZForce = 10f;
    private float m_fFrictionalForce = 50f;
    private Vector3 m_vForce = Vector3.zero;

    [System.NonSerialized]
    public float m_fShootTerm = 1f;

    [System.NonSerialized]
    public float m_fTiredTime = 1f;

    private bool m_bMove = true;

    public override void BeginState()
    {
        base.BeginState();

        m_Entity.RotateModel(false, 2f);

        m_iShootCount = 0;

        m_Entity.StartCoroutine(_StartShoot());

        m_vForce.z = 0f;
        m_vPartySpeed.z = DDPartySystem.system.m_State_Foward.m_fRunSpeed;

        m_bMove = true;
    }

    /// <summary>
    /// Each call resets the force to its starting value. Once the count has reached the final shot,
    /// the call also plays the tired clip and effect.
    /// </summary>
    public void ReboundShoot()
    {
        m_vForce.z = m_fStartZForce;

        // Equality holds only after the coroutine has counted the last shot, so the tired pose
        // follows the final rebound.
        if ( m_iShootCount == m_iNumberOfShoot )
        {
            m_Entity.animation.CrossFade("Tired", 0.2f);
            m_Entity.CallTiredEffCaller();
        }
    }

    private IEnumerator _StartShoot()
    {
        yield return null;    // 반동 우선

        while (m_iShootCount < m_iNumberOfShoot)
        {
            if (m_Entity.FSM.currentStateFlag != MONSTERWTDSTATE_.Attack)    // 같은 상태이어야 한다.
                yield break;

            m_iShootCount++;

            m_Entity.animation.Stop();
            m_Entity.animation.CrossFade("RunAttack", 0.1f);

            // Nothing is queued after the last shot, so the RunAttack clip plays out on its own.
            if (m_iShootCount != m_iNumberOfShoot)
            {
                m_Entity.animation.CrossFadeQueued("Run", 0.2f);
            }

            m_Entity.ReadyShoot();

            yield return new WaitForSeconds(m_fShootTerm);
        }

        if (m_Entity.FSM.currentStateFlag != MONSTERWTDSTATE_.Attack)    // 같은 상태이어야 한다.
            yield break;

        // From here on State returns early, so neither run movement nor rebound is applied during
        // the tired wait.
        m_bMove = false;

        yield return new WaitForSeconds( m_fTiredTime );

        m_Entity.FSM.ChangeState(MONSTERWTDSTATE_.Run);
    }


    public override void State()
    {
        if (m_bMove == false)
            return;

        base.State();

        // A friction of 50 per second clears the starting force of 10 in 0.2 s; the clamp stops
        // the force from turning negative.
        m_vForce.z -= m_fFrictionalForce * Time.deltaTime;
        if (m_vForce.z < 0)
            m_vForce.z = 0;
        // The displacement is force times delta time; for example, a force of 10 over 0.02 s moves
        // 0.2 units along z.
        t_vBackstepMoveAmount = m_vForce * Time.deltaTime;
        m_Entity.transform.position += t_vBackstepMoveAmount;
    }

    public override void EndState()
    {
        base.EndState();

        // This stops every coroutine on the entity, including the shooting loop.
        m_Entity.StopAllCoroutines();

        m_Entity.RotateModel( true );
    }
}
