/*
 * Side-view variant for helical sections. It overrides the jump, bounce, gravity and move-speed
 * tuning and raises its own double-jump event. On entry it takes the character's current height as
 * ground and turns forward motion off, so StatePC_Side's physics move the character only
 * vertically. While this state is current, double jumps also get the extra 0.4 multiplier in
 * StatePC_Side.
 */
using UnityEngine;
public class StatePC_Helical : StatePC_Side
{
    public override VIEWMODE__ StateID { get { return VIEWMODE__.HELICAL_; } }
    float _fHelicalJumpForce = 17.0f;
    float _fHelicalBounceForce = 6.0f;
    float _fHelicalGravityForce = 51.0f;
    float _fHelicalMoveSpeed = 8.0f;
    public override float m_fJumpForce { get { return _fHelicalJumpForce; } set { _fHelicalJumpForce = value; } }
    public override float m_fBounceForce { get { return _fHelicalBounceForce; } set { _fHelicalBounceForce = value; } }
    public override float m_fGravityForce { get { return _fHelicalGravityForce; } set { _fHelicalGravityForce = value; } }
    public override float m_fMoveSpeed { get { return _fHelicalMoveSpeed; } set { _fHelicalMoveSpeed = value; } }
    protected override void _OnDoubleJumpEvent()
    {
        DDPartySystem.LaunchEvent(ABILITY_EVENT_.DOUBLEJUMP_HELICAL_);
    }
    protected override void OnBeginState()
    {
        m_fGroundHeight = m_Entity.transform.position.y;
        m_bIsForwardRun = false;
    }
}
