/*
 * Defines only the escape state's ID; entering, updating and leaving this state do nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_Escape : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.ESCAPE_;
        }
    }

    public override void BeginState()
    {
    }

    public override void State()
    {
    }

    public override void EndState()
    {
    }
}
