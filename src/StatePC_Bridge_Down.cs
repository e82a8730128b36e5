/*
 * Forward-run state for running down a bridge. It moves along the negative Y axis at a default
 * speed of 5 and uses the BridgeDown run, left and right clips. Button input raises the same
 * bridge direction-change event as the upward state.
 */
using UnityEngine;

public class StatePC_Bridge_Down : StatePC_Foward
{
    public override VIEWMODE__ StateID { get { return VIEWMODE__.BRIDGE_DOWN_; } }

    protected override StatePC_Foward.MOVE_AXIS__ m_MoveAxis { get { return StatePC_Foward.MOVE_AXIS__.Y_AXIS_; } }
    protected override StatePC_Foward.MOVE_DIR__ m_MoveDir { get { return StatePC_Foward.MOVE_DIR__.NEGATIVE; } }
    float _fBrDownRunSpeed = 5.0f;
    public override float m_fRunSpeed { get { return _fBrDownRunSpeed; } set { _fBrDownRunSpeed = value; } }
    protected override void _OnButtonEvent()
    {
        DDPartySystem.LaunchEvent(ABILITY_EVENT_.CHANGE_DIRECTION_BRIDGE_);
    }
    protected override void _InitAnimationName()
    {
        m_strFowardAni_Arr[0] = "BridgeDown_Run";
        m_strFowardAni_Arr[1] = "BridgeDown_Left";
        m_strFowardAni_Arr[2] = "BridgeDown_Right";
    }
}
