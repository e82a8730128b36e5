/*
 * Runs auto-play for the party. A static on/off flag gates each frame, and while it is on an
 * m_OnRingPivot object spins and a DefaultAutoController gets its Update tick. Sensor hits arrive
 * through AutoControlCollider at the three OnXTriggerEnter methods, which pass them to that same
 * controller. The controller in turn calls ChangeCollider when the party's view mode changes. The
 * controller is initialized in Start only when auto is already on, and again through Reset.
 */
#region

using UnityEngine;

#endregion

public class AutoPartyController : MonoSingleton<AutoPartyController>
{
    /// <summary>
    /// Static, so the on/off choice is shared by every instance and outlives a scene's singleton.
    /// </summary>
    private static bool _bActiveAuto;

    public static bool st_bActiveAuto
    {
        get { return _bActiveAuto; }
        set { _bActiveAuto = value; }
    }

    /// <summary>
    /// The only controller used; every AI call below goes through it.
    /// </summary>
    private readonly IAutoController m_AutoController = new DefaultAutoController();

    public DDPartySystem m_PartySystem;
    public GameObject m_ForwardCollider;
    public GameObject m_HelicalCollider;
    public GameObject m_SideCollider;
    public GameObject m_OffPivot;
    public GameObject m_OnPivot;
    public GameObject m_OnRingPivot;
    private Vector3 m_vRotEulur;

    private void Start()
    {
        CheckAutoMode();

        UpdateUI();

        if (st_bActiveAuto)
        {
            _InitAI();
        }
    }

    private void Update()
    {
        // With auto off, neither the spin nor the controller tick runs, so the controller's timers
        // stand still.
        if (!st_bActiveAuto)
        {
            return;
        }

        _RotateRing();
        _UpdateAI();
    }

    public void CheckAutoMode()
    {
    }

    /// <summary>
    /// Forces auto off in a tutorial, on a boss-mission stage or in boss view, checked in that
    /// order with the first match returning.
    /// </summary>
    private void _CheckAutoMode()
    {
        if (MonoSingleton<TutorialManager>.isCreated)
        {
            st_bActiveAuto = false;
            return;
        }

        if (MonoSingleton<DDGameManager>.instance.currentStageMissionType == DD_Stage_Mission_Type_.Boss_)
        {
            st_bActiveAuto = false;
            return;
        }

        if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.BOSS_)
        {
            st_bActiveAuto = false;
            return;
        }

        int iCurrStageId = MonoSingleton<DDGame>.instance.m_iStageID;
    }

    public void ClickOffButton()
    {
        // Turns auto on, despite the button's name.
        st_bActiveAuto = true;
        CheckAutoMode();
    }

    public void ClickOnButton()
    {
        // Turns auto off; Update stops ticking the controller from the next frame.
        st_bActiveAuto = false;
    }

    public void UpdateUI()
    {
    }

    private void _RotateRing()
    {
        // Spins at 180 degrees per second about z, scaled by frame time: at 60 frames per second a
        // deltaTime of about 0.0167 gives about -3 degrees per frame.
        m_vRotEulur.z = -Time.deltaTime * 180f;
        m_OnRingPivot.transform.Rotate(m_vRotEulur);
    }

    public void OnForwardTriggerEnter(Collider refColl)
    {
        m_AutoController.OnForwardTriggerEnter(refColl);
    }

    public void OnSideTriggerEnter(Collider refColl)
    {
        m_AutoController.OnSideTriggerEnter(refColl);
    }

    public void OnHelicalTriggerEnter(Collider refColl)
    {
        m_AutoController.OnHelicalTriggerEnter(refColl);
    }

    private void _InitAI()
    {
        m_AutoController.Init();
    }

    private void _UpdateAI()
    {
        m_AutoController.Update();
    }

    /// <summary>
    /// Restarts the controller's timers and clears its list of characters already tagged out.
    /// </summary>
    public void Reset()
    {
        m_AutoController.Init();
    }

    public void ChangeCollider(VIEWMODE__ viewMode)
    {
        // Forward, side and helical each leave only their own sensor active, and boss turns all
        // three off. Any other mode, such as a bridge mode, leaves them as they are. SetActive is
        // called only when a sensor's state must change.
        switch (viewMode)
        {
            case VIEWMODE__.FOWARD_:
                if (!m_ForwardCollider.activeSelf)
                {
                    m_ForwardCollider.SetActive(true);
                }

                if (m_SideCollider.activeSelf)
                {
                    m_SideCollider.SetActive(false);
                }

                if (m_HelicalCollider.activeSelf)
                {
                    m_HelicalCollider.SetActive(false);
                }

                break;
            case VIEWMODE__.SIDE_:
                if (m_ForwardCollider.activeSelf)
                {
                    m_ForwardCollider.SetActive(false);
                }

                if (!m_SideCollider.activeSelf)
                {
                    m_SideCollider.SetActive(true);
                }

                if (m_HelicalCollider.activeSelf)
                {
                    m_HelicalCollider.SetActive(false);
                }

                break;
            case VIEWMODE__.HELICAL_:
                if (m_ForwardCollider.activeSelf)
                {
                    m_ForwardCollider.SetActive(false);
                }

                if (m_SideCollider.activeSelf)
                {
                    m_SideCollider.SetActive(false);
                }

                if (!m_HelicalCollider.activeSelf)
                {
                    m_HelicalCollider.SetActive(true);
                }

                break;
            case VIEWMODE__.BOSS_:
                if (m_ForwardCollider.activeSelf)
                {
                    m_ForwardCollider.SetActive(false);
                }

                if (m_SideCollider.activeSelf)
                {
                    m_SideCollider.SetActive(false);
                }

                if (m_HelicalCollider.activeSelf)
                {
                    m_HelicalCollider.SetActive(false);
                }

                break;
        }
    }
}
