/*
 * Drives a pet that follows the party during play and hosts the DDAbility components found under
 * it. InitPet refreshes stats, activates the object, registers every child ability with the
 * AbilityManager and initializes it. The resulting array is later used to pass kill-drop and
 * game-end events to each ability, so InitPet must run before those calls. OnGameStart puts the
 * pet at the start pivot, or hides it when pets are disabled. While a DDGameManager exists and
 * chasing is on, each frame moves and turns the pet toward the pivot for the current view mode.
 */
using UnityEngine;

public class DDPet : MonoBehaviour 
{
    public DDPetInfo m_PetInfo;
    AbilityManager m_AbilityManager = new AbilityManager();
    DDAbility[] m_Ability_Array;
    public AbilityManager abilityManager { get { return m_AbilityManager;} }

    bool m_bChasing = true;

    /// <summary>
    /// Indexed by the view mode cast to int, including VIEWMODE_MAX_ during forced moves, so it
    /// needs an entry at that index too.
    /// </summary>
    public float[] m_fViewDampList;

    /// <summary>
    /// Added to the party position to get the look target in helical view.
    /// </summary>
    Vector3 m_vLookHelicalOffset = new Vector3(0f, 2.0f, 5.0f);
    public float m_fRotateDamp = 2.5f;

    public Animation m_FlyAniPivot;
    public GameObject m_Body;
    public GameObject m_PaperPlane;

    public static PETCLASS_ GetClass(string strClassName)
    {
        switch(strClassName)
        {
            case "Attacker":
                return PETCLASS_.Attacker_;

            case "Helper":
                return PETCLASS_.Helper_;
        }

        // Any unrecognised name falls through to the Class_Max_ sentinel.
        return PETCLASS_.Class_Max_;
    }
    
    // 몬스터 죽였을 때, 아이템 드랍한거 예측처리 해주는데 사용됨.
    public void OnMonsterKill_DropItem(DDItem item)
    {
        // The array is only filled in InitPet and is null before that call.
        for ( int i = 0; i < m_Ability_Array.Length; ++i )
        {
            m_Ability_Array[i].OnMonsterKill_DropItem(item);
        }
    }

    public static PETUPGRADETYPE_ GetUpgradeType(string strUpgradeName)
    {
        switch(strUpgradeName)
        {
            case "stat":
                return PETUPGRADETYPE_.Stat_;

            case "act_cycle":
                return PETUPGRADETYPE_.ActCycle_;

            case "any":
                return PETUPGRADETYPE_.Any;
        }

        return PETUPGRADETYPE_.Type_Max_;
    }


    void Awake()
    {
        // Keeps the pet alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public virtual void InitPet()
    {
        UpdateStatRate();

        gameObject.SetActive(true);

        m_AbilityManager.InitAbilityManager(null, this);

        // The object was activated just above, which matters because this overload of
        // GetComponentsInChildren skips inactive objects.
        m_Ability_Array = gameObject.GetComponentsInChildren<DDAbility>();
        for ( int i = 0; i < m_Ability_Array.Length; ++i )
        {
            m_AbilityManager.AddAbility(m_Ability_Array[i]);
            m_Ability_Array[i].InitAbility();
        }
    }

    public void UpdateStatRate()
    {
        m_PetInfo.UpdateStatRate();
    }

    public int finalStat { get { return m_PetInfo.finalStat; } }
    public float finalActCycle { get { return m_PetInfo.finalActCycle; } }


    void Update()
    {
        if ( MonoSingleton<DDGameManager>.isCreated )
        {
            _UpdateInGame();
        }
    }

    public void ShowInLobby()
    {
        if ( m_PaperPlane != null )
        {
            m_PaperPlane.SetActive(false);
        }

        m_FlyAniPivot.Stop();
        m_FlyAniPivot.transform.localPosition = Vector3.zero;

        m_Body.animation.Play("Idle");
    }

    public void OnInGameEnd()
    {
        if ( MonoSingleton<DDGame>.instance.canUsePet == false )
        {
            // Undoes the hiding done in OnGameStart; abilities are not notified on this path.
            gameObject.SetActive(true);

            return;
        }

        for ( int i = 0; i < m_Ability_Array.Length; ++i )
        {
            m_Ability_Array[i].OnInGameEnd();
        }
    }

    public void OnGameStart()
    {
        if ( MonoSingleton<DDGame>.instance.canUsePet == false )
        {
            gameObject.SetActive(false);

            return;
        }

        Transform t = DDGameManager.instance.m_PetStartPivot;

        transform.position = t.position;
        transform.rotation = t.rotation;

        if (m_PetInfo.isGroundType)
        {
            if (m_PaperPlane != null)
            {
                m_PaperPlane.SetActive(true);
            }

            m_FlyAniPivot.Play();
        }

        m_Body.animation.Play("Idle");

        m_bChasing = true;
    }

    public bool chasingCharacter { get { return m_bChasing; } set { m_bChasing = value; } }

    void _UpdateInGame()
    {
        if ( m_bChasing )
        {
            _UpdateChasing();
        }
    }
    
    void _UpdateChasing()
    {
        VIEWMODE__ irView = ViewModeManager.GetManager().GetCurrentViewMode();

        bool bForceMove = false;
        if ( DDPartySystem.system.moveNode.bForceMoving )
        {
            // VIEWMODE_MAX_ serves as an extra index into both pivot and damp lists for forced
            // movement.
            irView = VIEWMODE__.VIEWMODE_MAX_;
            bForceMove = true;
        }

        Transform tParent = DDPartySystem.system.m_ViewChasingPivotList[(int)irView];
        float fViewDamp = m_fViewDampList[(int)irView];

        if (irView != VIEWMODE__.HELICAL_)
        {
            Vector3 vDir = (tParent.position - transform.position);

            bool bBridgeRegion = false;
            if (irView == VIEWMODE__.BRIDGE_DOWN_ || irView == VIEWMODE__.BRIDGE_UP_)
            {
                bBridgeRegion = true;
            }

            // Normally the direction is flattened to the XZ plane; on bridges z is dropped
            // instead, keeping it in the XY plane.
            if ( !bBridgeRegion )
            {
                vDir.y = 0.0f;
                vDir = vDir.normalized;
            }
            else
            {
                vDir.z = 0.0f;
                vDir = vDir.normalized;
            }

            // Vector3.Angle is unsigned (0 to 180), so the sign is flipped when the target lies to
            // the +x side. For vDir = (1,0,0) the angle is 90, becomes -90, and the roll is -153
            // degrees.
            float fAngleBetweenDirAndForwardAxis = Vector3.Angle(vDir, Vector3.forward);
            if (vDir.x > 0.0f)
            {
                fAngleBetweenDirAndForwardAxis = -fAngleBetweenDirAndForwardAxis;
            }

            float fMul = 1.70f;
            float fZRotationAngle = fAngleBetweenDirAndForwardAxis * fMul;

            if (!bBridgeRegion)
            {
                // LookAt snaps straight to the target; the roll is skipped while force moving.
                transform.LookAt(tParent);

                if ( !bForceMove )
                    transform.Rotate(Vector3.forward, fZRotationAngle);
            }
            else
            {
                // On bridges the up vector is forward, or back for BRIDGE_UP_, and the turn eases
                // in through Slerp instead of snapping.
                Vector3 vUp = Vector3.forward;
                if (irView == VIEWMODE__.BRIDGE_UP_)
                {
                    vUp = Vector3.back;
                }
                
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vDir, vUp), Time.deltaTime * m_fRotateDamp);
            }
        }
        else
        {
            transform.LookAt(DDPartySystem.system.transform.position + m_vLookHelicalOffset);
        }

        // Closes a fraction of the remaining distance each frame. With damp 5 and a frame time of
        // 0.02 it covers 10% per frame; once the product reaches 1 the pet lands on the pivot.
        transform.position = Vector3.Lerp(transform.position, tParent.position, Time.smoothDeltaTime * fViewDamp);
    }
}
