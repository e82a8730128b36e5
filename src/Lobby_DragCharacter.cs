/*
 * Lets a sideways drag spin a lobby character around its local Y axis, then eases it back to rest
 * after release; slot 3 spins the pet. OnPress picks the target from the player's slot data unless
 * SetCharacter fixed it. OnDrag adds up the horizontal movement, and Update applies it each frame
 * or, after release, runs _UpdateReturn. While held, the pet is moved under the main-menu pet
 * pivot, and it is detached when the return ends. A target given by SetCharacter stays after the
 * return; a target found by lookup is dropped.
 */
using UnityEngine;

public class Lobby_DragCharacter : MonoBehaviour
{
    /// <summary>
    /// Index into m_charSlotNumber; the value 3 selects the pet instead.
    /// </summary>
    public int m_iSlot = 0;
    private float m_fRotateScale = 1f;
    private float m_fScreenWidth = 0;
    /// <summary>
    /// Length of the return animation, in seconds.
    /// </summary>
    private float m_fReturnTime = 0.25f;
    Vector3 m_vRotateAxis = new Vector3(0, 1, 0);

    /// <summary>
    /// SetCharacter sets this, and OnPress then skips the slot lookup; nothing here sets it back to
    /// false.
    /// </summary>
    private bool m_bForceSetCharacter = false;
    private bool m_bCheckCharacter = false;
    private GameObject m_TargetCharacter = null;

    /// <summary>
    /// Snapshot of the accumulated drag taken at release, which the return scales down to zero.
    /// </summary>
    private float m_fStartRotateAccure = 0f;
    private Quaternion m_qtRotateReturnStart = Quaternion.identity;
    private float m_fRotateAmount = 0;
    private float m_fRotateAccure = 0;
    private bool m_bReturn = false;
    private float m_fReturnDTime = 0f;

    /// <summary>
    /// Return progress from the previous frame, which _UpdateReturn2 uses to get each frame's step.
    /// </summary>
    private float m_fLastT = 0f;

    public void SetCharacter( DDPlayerCharacter character )
    {
        // Puts the previous target back to rest before switching to the new one.
        _Reset();

        m_bForceSetCharacter = true;
        m_TargetCharacter = character.gameObject;
        m_bCheckCharacter = true;
    }


    private void _Reset()
    {
        m_bReturn = false;
        m_fReturnDTime = 0f;
        m_fRotateAccure = 0f;

        if( m_TargetCharacter != null )
        {
            m_TargetCharacter.transform.localRotation = Quaternion.identity;
        }
    }


    void Start()
    {
        m_fScreenWidth = Screen.width;
        // A drag across the full screen width turns 1250 degrees; for example, the scale is 1 on a
        // 1250-pixel screen and 0.5 on a 2500-pixel one.
        m_fRotateScale = 1250 / m_fScreenWidth;
    }

    private bool _CheckCharacter()
    {
        CHARACTERSLOT_NUMBER_ num = (CHARACTERSLOT_NUMBER_)MonoSingleton<DDPlayer>.instance.m_charSlotNumber[m_iSlot];

        // NONE_ means the slot is empty, so OnPress clears the target and ignores the press.
        if (num == CHARACTERSLOT_NUMBER_.NONE_)
        {
            return false;
        }

        return true;
    }

    void OnPress( bool isPressed )
    {
        if( isPressed )
        {
            if( !m_bForceSetCharacter )
            {
                m_bCheckCharacter = _CheckCharacter();

                if( m_bCheckCharacter == false )
                {
                    m_TargetCharacter = null;
                    return;
                }

                if( m_iSlot != 3 )
                {
                    m_TargetCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[m_iSlot]).gameObject;
                }
                else
                {
                    if( MonoSingleton<DDPlayer>.instance.m_Pet != null )
                    {
                        m_TargetCharacter = MonoSingleton<DDPlayer>.instance.m_Pet.gameObject;
                        // Moves the pet under the menu pivot so it turns in place; _UpdateReturn
                        // detaches it again.
                        Transform newPivot = MonoSingleton<CharacterRoot>.instance.m_MainMenuPetPivot.transform;
                        m_TargetCharacter.transform.parent = newPivot;
                    }
                    else
                        m_TargetCharacter = null;
                }
            }

            // A new press cancels any running return, and zeroing m_fReturnDTime lets
            // _UpdateRotate apply rotation again.
            m_bReturn = false;

            m_fReturnDTime = 0f;
        }
        else
        {
            if( m_TargetCharacter != null )
            {
                _StartReturn();
            }
        }
    }


    private void _StartReturn()
    {
        m_bReturn = true;
        m_fReturnDTime = 0f;

        // Saves the starting rotation that _UpdateReturn slerps from toward identity.
        m_qtRotateReturnStart = m_TargetCharacter.transform.localRotation;
        m_fStartRotateAccure = m_fRotateAccure;
        m_fLastT = 0f;
    }


    void OnDrag( Vector2 delta )
    {
        if( m_bCheckCharacter == false )
            return;

        // Only the x component counts; the amount is applied once in the next Update.
        m_fRotateAmount = delta.x * m_fRotateScale;
        m_fRotateAccure += m_fRotateAmount;
    }


    void Update()
    {
        if( m_TargetCharacter == null )
            return;

        if( !m_bReturn )
        {
            _UpdateRotate();
        }
        else
        {
            _UpdateReturn();
        }
    }


    private void _UpdateReturn()
    {
        m_fReturnDTime += Time.deltaTime;

        // t goes from 0 to 1 over m_fReturnTime; with 0.25 s, t is 0.5 after 0.125 s.
        float t = m_fReturnDTime / m_fReturnTime;

        // The square root eases the return out, so t = 0.5 becomes about 0.707 and most of the
        // turn happens early.
        t = Mathf.Pow( t, 0.5f );

        m_fRotateAccure = (1f - t) * m_fStartRotateAccure;

        m_TargetCharacter.transform.localRotation = Quaternion.Slerp( m_qtRotateReturnStart, Quaternion.identity, t );

        // t can pass 1 on the last frame, so the rotation is snapped exactly to identity.
        if( t >= 1f )
        {
            m_bReturn = false;
            m_TargetCharacter.transform.localRotation = Quaternion.identity;
            m_fRotateAccure = 0f;

            if( m_iSlot == 3 )
            {
                m_TargetCharacter.transform.parent = null;
            }

            if( m_bForceSetCharacter == false )
            {
                m_TargetCharacter = null;
            }
        }

        return;
     
    }

    private void _UpdateReturn2()
    {
        m_fReturnDTime += Time.deltaTime;

        float t = m_fReturnDTime / m_fReturnTime;

        float dt = t - m_fLastT;

        // Turns by the share of the starting drag that matches this frame's change in t.
        float rotate = m_fStartRotateAccure * dt;

        m_TargetCharacter.transform.Rotate(m_vRotateAxis, rotate);

        if (t >= 1f)
        {
            m_bReturn = false;
            m_TargetCharacter.transform.localRotation = Quaternion.identity;
            m_fRotateAccure = 0f;

            if (m_iSlot == 3)
            {
                m_TargetCharacter.transform.parent = null;
            }

            if(m_bForceSetCharacter == false)
            {
                m_TargetCharacter = null;
            }
        }

        m_fLastT = t;
    }


    private void _UpdateRotate()
    {
        // After a return finishes, m_fReturnDTime stays at or above m_fReturnTime, which blocks
        // rotation until OnPress zeros it.
        if( m_fReturnDTime >= m_fReturnTime )
            return;

        m_TargetCharacter.transform.Rotate(m_vRotateAxis, -m_fRotateAmount);

        // Clearing the amount stops one drag step from being applied on more than one frame.
        m_fRotateAmount = 0f;
    }

    void OnDisable()
    {
        if( m_TargetCharacter != null)
            m_TargetCharacter.transform.localRotation = Quaternion.identity;
    }
}
