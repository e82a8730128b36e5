/*
 * Return-jump state for a normal monster; it reports RETURN_JUMP_ as its ID and passes each
 * lifecycle call straight to the base state.
 */
using UnityEngine;

public class StateMonFwd_ReturnJump : IState<Monster_Normal, MONSTERFWDSTATE_>
{
    public override MONSTERFWDSTATE_ StateID
    {
        get { return MONSTERFWDSTATE_.RETURN_JUMP_; }
    }

    public override void BeginState()
    {
        base.BeginState();
    }

    public override void EndState()
    {
        base.EndState();
    }

    public override void State()
    {
        base.State();
    }
}
