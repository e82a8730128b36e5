/*
 * Falling state for a normal monster in the forward FSM. On entry it cross-fades to an idle pose
 * and starts a coroutine that, after 0.7 s, plays the drop animation and enables movement, which
 * State then applies each frame as a steady downward move.
 */
using UnityEngine;
using System.Collections;

public class StateMonFwd_Fall : IState<Monster_Normal, MONSTERFWDSTATE_>
{
    public override MONSTERFWDSTATE_ StateID
    {
        get { return MONSTERFWDSTATE_.FALL_; }
    }

    private float m_fFallSpeed = 10f;
    private bool m_bActiveMove;
    private Vector3 m_vMoveAmount;

    public override void BeginState()
    {
        m_Entity.animation.CrossFade("Idle2", 0.2f);
        // Clearing the flag after starting the coroutine still works, because the coroutine's
        // first step is a wait and cannot set the flag before this line runs.
        m_Entity.StartCoroutine(_Drop());
        m_bActiveMove = false;
    }

    private IEnumerator _Drop()
    {
        yield return new WaitForSeconds(0.7f);
        m_Entity.animation.Play("Drop");
        m_bActiveMove = true;
    }

    public override void State()
    {
        if (!m_bActiveMove)
            return;
        
        // Translate moves in the entity's local space; at 10 units per second, a 0.02 s frame
        // lowers it by 0.2.
        m_vMoveAmount.y = - Time.deltaTime * m_fFallSpeed;
        m_Entity.transform.Translate(m_vMoveAmount);
    }
}
