/*
 * Idle state for the mage: it crossfades to the Idle clip over 0.2 seconds and has no per-frame
 * logic, so other code must change its state.
 */
using UnityEngine;

[System.Serializable]
public class StateDarkMage_Idle : IState<DarkMage, DARKMAGESTATE_>
{
    #region state
    public override DARKMAGESTATE_ StateID
    { get { return DARKMAGESTATE_.IDLE_; } }

    public override void BeginState()
    {
        m_Entity.animation.CrossFade("Idle", 0.2f);
    }

    public override void State()
    { }
    public override void EndState()
    { }
    #endregion
}
