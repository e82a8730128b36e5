/*
 * Forward-run state for running up a bridge. It moves along the positive Y axis at a default speed
 * of 3, slower than the downward state's 5, and uses the BridgeUp clips. Button input raises the
 * bridge direction-change event.
 */
using UnityEngine;

public class StatePC_Bridge_Up : StatePC_Foward
{
    public override VIEWMODE__ StateID { get { return VIEWMODE__.BRIDGE_UP_; } }

    protected override StatePC_Foward.MOVE_AXIS__ m_MoveAxis { get { return StatePC_Foward.MOVE_AXIS__.Y_AXIS_; } }
    protected override StatePC_Foward.MOVE_DIR__ m_MoveDir { get { return StatePC_Foward.MOVE_DIR__.POSITIVE; } }
    float _fBrUpRunSpeed = 3.0f;
    public override float m_fRunSpeed { get { return _fBrUpRunSpeed; } set { _fBrUpRunSpeed = value; } }

    protected override void _OnButtonEvent()
    {
        DDPartySystem.LaunchEvent(ABILITY_EVENT_.CHANGE_DIRECTION_BRIDGE_);
    }
    protected override void _InitAnimationName()
    {
        m_strFowardAni_Arr[0] = "BridgeUp_Run";
        m_strFowardAni_Arr[1] = "BridgeUp_Left";
        m_strFowardAni_Arr[2] = "BridgeUp_Right";
    }
}
