/*
 * Falling state for the wanted monster. Entry cross-fades to idle, calls RotateModel(false) and
 * starts a coroutine that after 1.2 s blends into Drop and enables movement. State then lowers the
 * monster in world space at m_fFallSpeed.
 */
using UnityEngine;
using System.Collections;

public class StateMonWtd_Fall : IState<Monster_Wanted, MONSTERWTDSTATE_>
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Fall; }
    }

    private float m_fFallSpeed = 10f;
    private bool m_bActiveMove;
    private Vector3 m_vMoveAmount;

    public override void BeginState()
    {
        m_Entity.animation.CrossFade("Idle2", 0.2f);
        m_Entity.StartCoroutine(_Drop());
        m_bActiveMove = false;

        m_Entity.RotateModel(false);
    }

    private IEnumerator _Drop()
    {
        yield return new WaitForSeconds(1.2f);
        m_Entity.animation.CrossFade("Drop", 0.5f);
        m_bActiveMove = true;
    }

    public override void State()
    {
        if (!m_bActiveMove)
            return;

        m_vMoveAmount.y = -Time.deltaTime * m_fFallSpeed;
        // This is a world-space move; at 10 units per second, a 0.02 s frame lowers the monster by
        // 0.2.
        m_Entity.transform.position += m_vMoveAmount;
    }

    public override void EndState()
    {
    }
}
