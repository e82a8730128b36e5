/*
 * A captive that, once freed with Escape, flies off in a gravity arc. The launch velocity and
 * landing height depend on the view mode the prisoner was placed in. Update moves it each frame
 * while m_bMove is set. Outside helical mode it stops on reaching the ground, and in boss game
 * mode it then drops a magnetised item. Deactivation stops the motion and clears its speed.
 */
using UnityEngine;

public class Prisoner : DDObject, IPrisonable
{
    private bool m_bMove = false;
    private float m_fGravity = 30.0f;
    private Vector3 m_vSpeed;

    /// <summary>
    /// Vector3 is a struct, so copying a start speed into m_vSpeed and then changing z leaves these
    /// templates unchanged.
    /// </summary>
    private Vector3 m_vForwardStartSpeed = new Vector3(0.0f, 12.0f, 12.0f);
    private Vector3 m_vSideStartSpeed = new Vector3(0.0f, 5.0f, 9.3f);
    private Vector3 m_vHelicalStartSpeed = new Vector3(5.0f, 8.0f, 9.0f);

    private float m_fGroundHeight;
    private Vector3 m_vPos;

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, DeactiveMode);
        // Each placement resets the prisoner to Idle and stationary, so a reused prisoner does not
        // keep moving.
        animation.Play("Idle");
        m_bMove = false;
    }

    public void Escape()
    {
        // The prisoner is detached first so it moves in world space, free of whatever carried it.
        transform.parent = null;
        animation.Play("Happy");
        _StartMove();
    }

    protected override void Update()
    {
        base.Update();
        if (m_bMove == true)
        {
            _UpdateMove();
        }
    }

    private void _StartMove()
    {
        m_bMove = true;
        switch (m_DeactiveMode)
        {
            case VIEWMODE__.FOWARD_:
                m_fGroundHeight = DDPartySystem.system.transform.position.y;
                m_vSpeed = m_vForwardStartSpeed;

                if (DDPartySystem.system.activeCharacter.isActiveDash == true)
                {
                    // Dashing doubles the forward push. For example, 12 becomes 24 in Z.
                    m_vSpeed.z += 12.0f;
                }

                break;

            case VIEWMODE__.BOSS_:
                m_fGroundHeight = DDPartySystem.system.transform.position.y;
                m_vSpeed = m_vForwardStartSpeed;

                if (DDPartySystem.system.activeCharacter.isActiveDash == true)
                {
                    m_vSpeed.z += 12.0f;
                }

                break;

            case VIEWMODE__.SIDE_:
                m_vSpeed = m_vSideStartSpeed;
                m_fGroundHeight = DDPartySystem.system.m_State_Side.m_fGroundHeight;

                if (DDPartySystem.system.activeCharacter.isActiveDash == true)
                {
                    // In side view, a dash raises Z from 9.3 to 15.3.
                    m_vSpeed.z += 6.0f;
                }

                break;

            case VIEWMODE__.HELICAL_:
                // No ground height is set for helical mode, because helical motion never checks
                // for landing.
                m_vSpeed = m_vHelicalStartSpeed;

                break;
        }
    }

    private void _UpdateMove()
    {
        if (m_DeactiveMode != VIEWMODE__.HELICAL_)
        {
            Vector3 vBeforePos = transform.position;
            m_vPos = vBeforePos;

            // Explicit Euler integration: gravity lowers the vertical speed first, then the
            // position advances. Launched from ground level at 12 up, the prisoner peaks after
            // about 0.4 s and lands after about 0.8 s, roughly 9.6 units ahead at Z speed 12.
            m_vSpeed.y -= m_fGravity * Time.deltaTime;
            m_vPos += m_vSpeed * Time.deltaTime;

            // Landing snaps the position to the ground and ends the motion. The item is given only
            // once, because m_bMove is now false.
            if (m_vPos.y <= m_fGroundHeight)
            {
                m_vPos.y = m_fGroundHeight;
                m_bMove = false;

                if (DDGame.instance.m_GameMode == DDGAMEMODE.BOSS_)
                {
                    _GiveItem();
                }
            }

            // The transform moves by the difference rather than being set outright, so the snap to
            // ground takes effect through the same Translate.
            Vector3 deltaPos = m_vPos - vBeforePos;
            transform.Translate(deltaPos, Space.World);
        }
        else
        {
            // Helical motion keeps falling under gravity until the object is deactivated.
            m_vPos = transform.position;

            m_vSpeed.y -= m_fGravity * Time.deltaTime;
            Vector3 vDelta = m_vSpeed * Time.deltaTime;
            
            m_vPos += vDelta;

            transform.Translate(vDelta, Space.World);
        }

    }

    private void _GiveItem()
    {
        
        DDOBJECT_TYPE__ DROP_TYPE = DDGame.instance.GetDropItemType_ForPrisoner();
        DDItem obj = Monster.DropItem(DROP_TYPE, transform.position, true);
        
        // When no item is dropped, the forced magnet effect is skipped.
        if (obj == null)
        {
            return;
        }

        obj.ForceMagnetEff();
        
    }

    protected override void _OnDeactive()
    {
        // The motion is cleared before the base deactivation runs, so a pooled prisoner starts
        // still.
        m_bMove = false;
        m_vSpeed = Vector3.zero;

        base._OnDeactive ();
    }
}
