/*
 * Tired state for the wanted monster; it plays the tired clip and effect on entry and has no
 * per-frame override.
 */
using UnityEngine;

public class StateMonWtd_Grueling : IState<Monster_Wanted, MONSTERWTDSTATE_>
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Grueling; }
    }

    public override void BeginState()
    {
        m_Entity.animation.Play("Tired");

        m_Entity.CallTiredEffCaller();
    }
}
