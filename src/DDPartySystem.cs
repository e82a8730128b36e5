/*
 * Runs the player's party in a Unity level: up to three characters in m_Party, where slot 0 is the
 * one on screen and the other two wait off screen. A view-mode state machine drives each frame,
 * and an opt-in friend character is shown only after every party member has died. InitPartySystem
 * is the entry point and must run before Update. It registers the singleton, applies boost-item
 * percentage rates, registers the view states, builds the party and starts the first stage's view
 * mode. Character swaps run as a chain of coroutines that share the m_bChangingCharacter,
 * m_bTagEnable and movement flags, and these flags block a second swap until the chain ends. A
 * timer coroutine turns tagging back on after a cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

public class DDPartySystem : MonoBehaviour
{
    /// <summary>
    /// Sizes both fellow arrays, so at most this many fellow characters can hold a pivot at once.
    /// </summary>
    const int m_iNumberOfMaxFellowCharacter = 3;

    /// <summary>
    /// Inspector reference; no code in this class reads it.
    /// </summary>
    public  ParticleSystem          m_MissionCompleteParticle;
    public  Transform               m_BurglarSpawnPoint;
    public  Transform[]             m_ViewChasingPivotList;
    public  Transform               m_MissionCompleteActPivot;
    public  Transform               m_MissionCollectActPivot;

    /// <summary>
    /// Backing field for _SetReduceHpFlag; this class only stores it and hands it back.
    /// </summary>
    public Boolean ReduceHpFlag;

    public GameObject m_SideAttackCollider;
    public GameObject m_AttackCollider;

    //***************************************************************************
    // World Object
    //***************************************************************************
    private CharacterController   m_CharController;
    /*<! View State Machine Controller */
    private FSM<DDPartySystem , VIEWMODE__>
                            m_FSM;

    
    //***************************************************************************
    // UI Data
    //***************************************************************************
    public  UILabel                 m_CoinLable;

    //***************************************************************************
    // Misc
    //***************************************************************************
    [System.NonSerialized]
    public ObscuredInt          m_iItemAttackRate = 100;
    /// <summary>
    /// This and the other three item rates are percentages with 100 as the neutral value.
    /// InitBoostItemInfo raises or lowers them before play. The cooldown rate is later multiplied
    /// by 0.01 in _TagUIEvent, so 85 means 85% of the normal tag cooldown.
    /// </summary>
    [System.NonSerialized]
    public ObscuredInt          m_iItemHealthRate = 100;
    [System.NonSerialized]
    public ObscuredInt          m_iItemReduceTagCooldownRate = 100;
    [System.NonSerialized]
    public ObscuredInt          m_iItemGetRageIncreaseRate = 100;

    /// <summary>
    /// Set by the first InitPartySystem call and cleared in OnDestroy. The static accessors return
    /// null or do nothing while it is unset.
    /// </summary>
    private static DDPartySystem st_System = null;

    //***************************************
    // 사용아이템 
    //***************************************
    public void InitBoostItemInfo()
    {
        // Boosts apply only in the default game mode. Consumed shop items and the player's boost
        // item ID stack on each other. For example, HEALTH_UP plus boost 20 gives a health rate of
        // 100 + 10 + 20 = 130, and COOLDOWN plus boost 20 gives a cooldown rate of 100 - 15 - 15 =
        // 70. The method adds to the current values and never resets them, so a second call stacks
        // the bonuses again.
        if (MonoSingleton<DDGame>.instance.m_GameMode != DDGAMEMODE.DEFAULT_)
        {
            return;
        }

        if (UI_IngameItemShop.GetCheckConsumeItem(DD_INGAME_CONSUME_ITEM.HEALTH_UP_))
        {
            m_iItemHealthRate += 10;
        }

        if (UI_IngameItemShop.GetCheckConsumeItem(DD_INGAME_CONSUME_ITEM.ATTACK_UP_))
        {
            m_iItemAttackRate += 10;

        }
        if (UI_IngameItemShop.GetCheckConsumeItem(DD_INGAME_CONSUME_ITEM.COOLDOWN_))
        {

            m_iItemReduceTagCooldownRate -= 15;
        }

        // Percentage added to the rage gain rate by boost IDs 16, 19 and 20.
        int SkillGetRate = 30;

        // Each ID adds a fixed set of bonuses. An ID that no case handles leaves the rates as they
        // are.
        switch (MonoSingleton<DDPlayer>.instance.boostItemID)
        {
            case 14:
                m_iItemHealthRate += 20;
                break;
            case 15:
                m_iItemAttackRate += 20;
                break;
            case 16:
                m_iItemGetRageIncreaseRate += SkillGetRate; 
                break;

            case 17:
                m_iItemHealthRate += 10;
                m_iItemAttackRate += 10;
                m_iItemReduceTagCooldownRate -= 15;
                break;

            case 18:
                m_iItemHealthRate += 20;
                m_iItemAttackRate += 20;
                m_iItemReduceTagCooldownRate -= 15;
                break;

            case 19:
                m_iItemHealthRate += 10;
                m_iItemAttackRate += 10;
                m_iItemReduceTagCooldownRate -= 15;
                m_iItemGetRageIncreaseRate += SkillGetRate; 
                break;
            case 20:
                m_iItemHealthRate += 20;
                m_iItemAttackRate += 20;
                m_iItemReduceTagCooldownRate -= 15;
                m_iItemGetRageIncreaseRate += SkillGetRate; 
                break;


        }
     }

    //***************************************
    // 파티 버프 
    //***************************************

    // 파티 스탯 전체버프 수치 
    private float[] m_iPartyStatBuff = new float[47];

    /// <summary>
    /// The stat enum value is cast straight to an index, so it must fall inside the 47-entry buff
    /// array.
    /// </summary>
    public float GetPartyBuff( DDSTAT_ buff)
    {
        return m_iPartyStatBuff[(int)buff];
    }


    public void AddPartyBuffStat( DDSTAT_ type , float iValue)
    {
        m_iPartyStatBuff[(int)type] += iValue;

        Debug.Log("type--------------------------------------------------" + type + m_iPartyStatBuff[(int)type]);
    }

    // 버프를 비운다 
    public void EmptyPartyBuffStat()
    {
        // The loop bound matches the array size given at its declaration.
        for (int i = 0; i < 47; i++)
        {
            m_iPartyStatBuff[i] = 0;
        }
            
    }


    /// <summary>
    /// Base tag cooldown in seconds before the ability and item reductions in _TagUIEvent.
    /// </summary>
    [System.NonSerialized]
    public ObscuredFloat m_fTagTime = 8.0f;
    /// <summary>
    /// Kept as a float so that fractional gains from the gold multiplier build up across pickups.
    /// rewardCoin and the label show only the truncated whole part.
    /// </summary>
    private ObscuredFloat m_fCoin = 0.0f;



    //***************************************************************************
    //. DDPartySystem
    //***************************************************************************
    /*<! 사용하는 파티원 */
    private DDPlayerCharacter[]   m_Party                             = new DDPlayerCharacter[3];

    /// <summary>
    /// Normally slot 0. The friend character is returned only when no party slot holds a living
    /// character, the friend has been switched in and the friend exists. If the party is all dead
    /// and no friend is in use, this still returns slot 0.
    /// </summary>
    public DDPlayerCharacter activeCharacter
    {
        get
        {
            bool bAllDead = true;

            for (int i = 0; i < m_Party.Length; ++i)
            {
                if(m_Party[i] != null && !m_Party[i].isDead)
                {
                    bAllDead = false;
                    break;
                }
            }

            if(bAllDead && m_bUsingFriendCharacter && m_FriendCharacter != null)
            {
                return m_FriendCharacter;
            }

            return m_Party[0];
        }
        protected set { m_Party[0] = value; }
    }
    public DDPlayerCharacter subCharacter1
    {
        get { return m_Party[1]; }
        protected set { m_Party[1] = value; }
    }
    public DDPlayerCharacter subCharacter2
    {
        get { return m_Party[2]; }
        protected set { m_Party[2] = value; }
    }
    public DDPlayerCharacter [] party
    {
        get { return m_Party; }
    }
    public MoveNode moveNode
    {
        get { return m_MoveNode; }
    }
    private MoveNode m_MoveNode = new MoveNode();
    /// <summary>
    /// Buffs are cleared first, and then two full passes run over the party. Whatever every
    /// member's AccureStats adds to shared state is therefore complete before any member's
    /// UpdateStats runs.
    /// </summary>
    public void UpdateStats()
    {
        EmptyPartyBuffStat();
        for(int i = 0; i < m_Party.Length; ++i)
        {
            if (m_Party[i] == null)
                continue;

            m_Party[i].AccureStats();
        }

        for( int i = 0; i < m_Party.Length; ++i)
        {
            if (m_Party[i] == null)
                continue;

            m_Party[i].UpdateStats();
        }
    }
    /// <summary>
    /// Stats are recalculated before the characters' and pet's own OnGameStart hooks run.
    /// </summary>
    public void OnGameStart()
    {
        UpdateStats();

        for (int i = 0; i < m_Party.Length; ++i)
        {
            if (m_Party[i] == null)
                continue;

            m_Party[i].OnGameStart();
        }

        if(MonoSingleton<DDPlayer>.instance.m_Pet != null)
            MonoSingleton<DDPlayer>.instance.m_Pet.OnGameStart();
    }
    /// <summary>
    /// Detaches the sound listener, which Start attached to this transform. Party members are moved
    /// under the DDPlayer object, out of this object's hierarchy, before their EndGame calls.
    /// </summary>
    public void SceneChange()
    {
        MonoSingleton<SoundListener>.instance.Attatch(null);
        if (m_FriendCharacter != null)
        {
            GameObject.Destroy(m_FriendCharacter);
        }

        for (int i = 0; i < m_Party.Length; ++i)
        {
            if (m_Party[i] == null)
                continue;

            m_Party[i].transform.parent = MonoSingleton<DDPlayer>.instance.transform;
            m_Party[i].EndGame();
        }

        MonoSingleton<DDGameManager>.instance.SceneChange();

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null)
            MonoSingleton<DDPlayer>.instance.m_Pet.OnInGameEnd();
    }
    //***************************************************************************
    //. 캐릭터 관리 
    //***************************************************************************
    private void _CreateParty()
    {
        // Any CharacterRoot object still in the scene is destroyed before the party is built.
        var chstRoot = GameObject.FindObjectOfType<CharacterRoot>();
        if (chstRoot != null)
            GameObject.Destroy(chstRoot.gameObject);

        // One party slot is filled per entry in the player's slot list. Each character is parented
        // to this object at its local origin and given a default weapon and the battle shader.
        for (int i = 0; i < MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count; ++i)
        {

            m_Party[i] = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i]);
            m_Party[i].transform.parent = transform;
            m_Party[i].transform.localPosition = Vector3.zero;
            m_Party[i].transform.localRotation = Quaternion.identity;

            m_Party[i].m_EquipSystem.CreateDefaultWeapon();

            DDPlayerShader.self.setBattleShader(m_Party[i].gameObject);

            // Only slot 0 starts active. Under the IsNewTask_AddRole flag, its base melee and
            // skill attack are set to 1.
            if (i != 0)
                m_Party[i].gameObject.SetActive(false);
            else
            {
                if (GameManager.getInstance().IsNewTask_AddRole == true)
                {
                    m_Party[i].m_CharacterInfo.originalStats.SetStat(DDSTAT_.MeleeAttack, 1);
                    m_Party[i].m_CharacterInfo.originalStats.SetStat(DDSTAT_.SkillAttack, 1);
                }
            }
                
        }

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null)
        {            
            DDPlayerShader.self.setBattleShader(MonoSingleton<DDPlayer>.instance.m_Pet.gameObject);
        }

        // Makes sure slot 0 holds a character. If slot 0 is empty, slot 1 moves to the front, or
        // slot 2 if slot 1 is also empty.
        if ( m_Party[0] == null )
        {
            if (m_Party[1] == null)
                _SwapCharToChar(0, 2);
            else
                _SwapCharToChar(0, 1);
        }

        // Slot 0 is visible and both sub-characters are hidden, whatever the loop above left
        // active.
        activeCharacter.gameObject.SetActive(true);
        if ( subCharacter1 != null )
            subCharacter1.gameObject.SetActive(false);
        if ( subCharacter2 != null )
            subCharacter2.gameObject.SetActive(false);
    }
    /// <summary>
    /// Plain exchange of two party slots, with no change to activation or transforms.
    /// </summary>
    private void _SwapCharToChar(int iNum1 , int iNum2)
    {
        DDPlayerCharacter chaTempChar = m_Party[iNum1];

        m_Party[iNum1] = m_Party[iNum2];
        m_Party[iNum2] = chaTempChar;
    }
    //***************************************************************************
    // Interface
    //***************************************************************************
    public static DDPartySystem system { get { return st_System; } }
    public  UnityEngine.CharacterController characterController { get { return m_CharController; } }
    public UnityEngine.Animation animation { get { return activeCharacter.animation; } }
    public bool bIsStateControlAnimation { get { return m_bState_AnimationControl; } set { m_bState_AnimationControl = value; } }
    public float m_fFowardSideMaxDistance { get { return _fFowardSideMaxDistance; } set { _fFowardSideMaxDistance = value; } }
    /// <summary>
    /// In PVP mode the getter returns the PVP distance. The setter always writes only the boss
    /// distance, so it has no effect on what PVP reads.
    /// </summary>
    public float m_fBossSideMaxDistance
    {
        get
        {
            if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_)
            {
                return _fPVPSideMaxDistance;
            }

            return _fBossSideMaxDistance;
        }
        set { _fBossSideMaxDistance = value; }
    }
    /// <summary>
    /// Maps the direction enum to a bool for callers: RIGHT_ reads as true and anything else as
    /// false.
    /// </summary>
    public Boolean bIsSideDirRight { get { return m_eSideMoveDir == CHAR_DIR__.RIGHT_; } set { m_eSideMoveDir = (value == true) ? CHAR_DIR__.RIGHT_ : CHAR_DIR__.LEFT_; } }
    /// <summary>
    /// Reads true only while the stored value is JUMP; writing false stores LEFT_.
    /// </summary>
    public Boolean bIsSideDirJump { get { return m_eSideMoveDirJump == CHAR_DIR__.JUMP; } set { m_eSideMoveDirJump = (value == true) ? CHAR_DIR__.JUMP : CHAR_DIR__.LEFT_; } }



    public FSM<DDPartySystem, VIEWMODE__> GetFSM() { return m_FSM; }
    public static FSM<DDPartySystem, VIEWMODE__> FSM
    {
        get
        {
            // Returns null rather than throwing when no system instance is registered, because the
            // null-reference exception from st_System is caught.
            try { if (st_System.m_FSM != null) { return st_System.m_FSM; } return null; } catch { return null; }
        }
    }
    public void ChangeState( VIEWMODE__ ViewMode)
    {
        m_FSM.ChangeState(ViewMode);
    }
    private void _InitState()
    {
        // The state machine is rebuilt, and all six view-mode states are registered before
        // InitPartySystem changes to the first stage's mode.
        m_FSM = new FSM<DDPartySystem , VIEWMODE__>(this);

        m_FSM.RegisterState(m_State_Foward);
        m_FSM.RegisterState(m_State_Boss);
        m_FSM.RegisterState(m_State_Side);
        m_FSM.RegisterState(m_State_Helical);
        m_FSM.RegisterState(m_State_Bridge_Up);
        m_FSM.RegisterState(m_State_Bridge_Down);
    }

    /// <summary>
    /// The gold gain stat is a percentage. For example, a stat of 120 gives a multiplier of 1.2, so
    /// a 10-coin pickup adds 12.0.
    /// </summary>
    public void GetCoin(Int32 iCoin)
    {
        int attackIncreaseRate =  activeCharacter.GetFinalStat(DDSTAT_.GoldGain);
        float increaseCoin = attackIncreaseRate * 0.01f;

        m_fCoin = m_fCoin + (iCoin * increaseCoin);

        float fcoin = m_fCoin;
        m_CoinLable.text = ((int)fcoin).ToString();
    }

    public int rewardCoin
    {
        get { return (int)m_fCoin; }
    }


    /// <summary>
    /// Sends an ability event to the active character as ACTIVE_, to living sub-characters as
    /// READY_, and to the pet under extra conditions. Nothing is sent while the game end is
    /// processing. Nothing is sent at all while the active character has a weapon skill running and
    /// no other skill is active.
    /// </summary>
    private void _LaunchEvent( ABILITY_EVENT_ EventFlag)
    {
        if (MonoSingleton<DDGame>.instance.isGameEndProcessing)
            return;

        // This early return also stops the sub-characters and the pet from receiving the event.
        if (activeCharacter.activateWeaponSkill && !activeCharacter.activeAnoterSkill)
            return;
        if(!activeCharacter.isDead)
        {
            activeCharacter.abilityManager.LaunchEvent(EventFlag, ABIL_EVENT_CHAR_STATE_.ACTIVE_);
        }

        if (subCharacter1 != null && !subCharacter1.isDead)
            subCharacter1.abilityManager.LaunchEvent(EventFlag, ABIL_EVENT_CHAR_STATE_.READY_);

        if (subCharacter2 != null && !subCharacter2.isDead)
            subCharacter2.abilityManager.LaunchEvent(EventFlag, ABIL_EVENT_CHAR_STATE_.READY_);

        // The pet gets the event only while state animation control is on, no dash is active, and
        // the movement axis of the current view mode is allowed. Forward and boss modes need X
        // movement, and side and helical modes need Y movement.
        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && MonoSingleton<DDGame>.instance.canUsePet )
        {
            if (!bIsStateControlAnimation)
                return;

            if (activeCharacter.isActiveDash)
                return;

            switch (ViewModeManager.GetManager().GetCurrentViewMode())
            {
                case VIEWMODE__.FOWARD_:
                    {
                        if (!bFowardXMoveAvailable)
                            return;

                        break;
                    }
                case VIEWMODE__.BOSS_:
                    {
                        if (!bFowardXMoveAvailable)
                            return;

                        break;
                    }
                case VIEWMODE__.SIDE_:
                    {
                        if (!bSideYMoveAvailable)
                            return;

                        break;
                    }

                case VIEWMODE__.HELICAL_:
                    {
                        if (!bSideYMoveAvailable)
                            return;

                        break;
                    }

                // Bridge modes and any other view mode never send events to the pet.
                default:
                    return;
            }
            // Pet은 죽지 않으므로 풀로 체크하지 않음.
            MonoSingleton<DDPlayer>.instance.m_Pet.abilityManager.LaunchEvent(EventFlag, ABIL_EVENT_CHAR_STATE_.ACTIVE_);
        }
            
    }
    /// <summary>
    /// Static entry point used by Update and other callers. It does nothing when no system instance
    /// is registered.
    /// </summary>
    public static void LaunchEvent( ABILITY_EVENT_ EventFlag)
    {
        if (system == null)
            return;
        system._LaunchEvent(EventFlag);
    }
    //***************************************************************************
    //. 캐릭터 슬롯 교환 
    //***************************************************************************
    public void ChangeChracter()
    {
        // A manual tag always tries the forward rotation first. ChangeCharacterDirection redirects
        // it if that neighbour is missing or dead.
        ChangeCharacterDirection(true);
    }

    private void OnChangeFriendCharacter()
    {
        // Setting this first lets activeCharacter return the friend, as long as every party member
        // is dead.
        m_bUsingFriendCharacter = true;

        PC_HPBar.instance.RotatePivot();
        PC_HPBar.instance.UpdateHPBar(activeCharacter);

        activeCharacter.gameObject.SetActive(true);
        activeCharacter.StartUltimate(3.5f);

        // The helical state's side position is reset if it is falling, as AniEvent_ChangeChar also
        // does after a normal swap.
        if ( m_FSM.currentStateFlag == VIEWMODE__.HELICAL_ )
        {
            if (m_State_Helical.m_bFall)
                m_State_Helical.ResetSide();
        }
        activeCharacter.animation["Back"].time = 0.0f;
        activeCharacter.animation.Play("Back");
        activeCharacter.animation.CrossFadeQueued("Foward_Run");

        PC_HPBar.instance.m_TagSprite.animation.Play("ingame_TagIconOff");
        m_bTagEnable    = false;

        bIsStateControlAnimation = false;
        m_bChangingCharacter = true;
        m_bFowardXMoveAvailable = false;

        switch (m_FSM.currentStateFlag)
        {
            case VIEWMODE__.SIDE_:
                {
                    m_State_Side.SetJumpKeyHold(true);
                    break;
                }
            case VIEWMODE__.HELICAL_:
                {
                    m_State_Helical.SetJumpKeyHold(true);
                    break;
                }
        }

        // The same begin and X-position coroutines as a normal swap run here. They clear the
        // changing flag and restore movement once the "Back" clip length has passed.
        StartCoroutine(_ForceAniEvent_ChaChangeBegin());
        StartCoroutine(_ChangeChar_ForceXPos());

        // After two seconds either the friend or slot 0 is hidden, depending on
        // m_bUseFriendCharacter, which ReGame sets.
        Invoke("_DelayChangeFriendCharacter", 2.0f);
    }

    private void _DelayChangeFriendCharacter()
    {
        if (m_bUseFriendCharacter)
        {
            m_bUsingFriendCharacter = false;
            m_FriendCharacter.EndItemEffect();
            m_FriendCharacter.transform.parent = system.transform;
            m_FriendCharacter.gameObject.SetActive(false);
        }
        else
        {
            m_Party[0].EndItemEffect();
            m_Party[0].transform.parent = system.transform;
            m_Party[0].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When every party slot is empty or dead, the friend comes in if it is alive, and otherwise
    /// the game ends. Both paths return without a party swap.
    /// </summary>
    public void OnCharacterDead()
    {        
        if (activeCharacter == null || activeCharacter.isDead)
        {
            if (subCharacter1 == null || subCharacter1.isDead)
            {
                if (subCharacter2 == null || subCharacter2.isDead)
                {
                    if (m_FriendCharacter != null && !m_FriendCharacter.isDead)
                    {
                        SwapCharIcon.instance.AppearFriend();
                        OnChangeFriendCharacter();
                    }
                    else
                    {
                        ToGameOver();
                    }

                    return;
                }
            }
        }

        // While the new-task sequence runs, its lock flag is cleared and no automatic swap
        // happens.
        if (isNewTask_ChangeRole() == true)
        {
            MonoSingleton<NewDDGameManager>.instance.isNewTask_ChangeRole_LockButton = false;
            return;
        }


        // With both subs alive, the one with the higher HP ratio becomes the next active
        // character. For example, 50/100 = 0.5 against 30/40 = 0.75 passes false, which brings in
        // subCharacter2.
        if (subCharacter1 != null && !subCharacter1.isDead &&  subCharacter2 != null && !subCharacter2.isDead )
        {
            float fSubCharacter1HpRatio = (float)subCharacter1.iHP / (float)subCharacter1.GetFinalStat(DDSTAT_.Hp);
            float fSubCharacter2HpRatio = (float)subCharacter2.iHP / (float)subCharacter2.GetFinalStat(DDSTAT_.Hp);
            // Exactly equal ratios fall back to comparing raw HP, and a tie there passes false.
            if (fSubCharacter1HpRatio == fSubCharacter2HpRatio)
            {
                ChangeCharacterDirection(subCharacter1.iHP > subCharacter2.iHP);
            }
            else
            {
                ChangeCharacterDirection(fSubCharacter1HpRatio > fSubCharacter2HpRatio);
            }
        }
        else
        {
            ChangeCharacterDirection(true);
        }
    }


    public bool isNewTask_ChangeRole()
    {
        bool bResult = false;

        int ManINumb =  13;
        // Reads the stored step for the task numbered 13, with -1 as the default. Only the stored
        // value -10000, together with the AddRole flag, starts the UI sequence.
        int step = PlayerPrefs.GetInt(("NewTaskStep_" + ManINumb), -1);

        if (step == -10000
            && GameManager.getInstance().IsNewTask_AddRole == true)
        {
            UI.ResourceManager.MainUIState.PushArg(ManINumb);
            UI.ResourceManager.MainUIState.PushArg(-1);
            UI.ResourceManager.MainUIState.PushArg(false);
            UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);

            UI.ResourceManager.MainUIState.PushArg(ManINumb);
            UI.ResourceManager.MainUIState.PushArg(0);
            GameObject hero = MonoSingleton<NewDDGameManager>.instance.NewTaskUI_CharImage;
            UI.ResourceManager.MainUIState.PushArg(hero, hero.name);
            UI.ResourceManager.MainUIState.PushArg(string.Empty);


            // The hero image's position is converted from the MainMenu_2D camera's screen space to
            // the UI camera's world space at screen depth 0. That point is passed to the UI
            // function.
            UICamera ui = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            Camera uiCamera = ui.camera;

            UICamera ui1 = UICamera.FindCameraForLayer(LayerMask.NameToLayer("MainMenu_2D"));
            Camera uiCamera1 = ui1.camera;

            Vector3 vecScreenPoint = uiCamera1.WorldToScreenPoint(hero.transform.position);
			vecScreenPoint.z = 0;
            Vector3 worldPoint = uiCamera.ScreenToWorldPoint(vecScreenPoint);


            UI.ResourceManager.MainUIState.PushArg(worldPoint.x);
            UI.ResourceManager.MainUIState.PushArg(worldPoint.y);
            UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));
            UI.ResourceManager.MainUIState.CallFunc("NewTask_SetNewTask2in1_CS13", 0);            

            // Stops the game clock, which makes Update return early until the flag is cleared
            // elsewhere.
            TimeController.GetController().isStop = true;

            bResult = true;
        }

        return bResult;
    }


    public void ToGameOver()
    {
        MonoSingleton<DDGame>.instance.GameOver();
        OnGameOverFellowCharacter();
    }
    //***************************************************************************
    // Election Point
    //***************************************************************************
    

    //***************************************************************************
    //. 이벤트 
    //***************************************************************************
    public void ReGame()
    {
        // Records whether the friend was the one on screen at death. In that case the coroutine
        // brings the friend back instead of slot 0.
        Boolean bFriendDead = m_FriendCharacter == activeCharacter ? true : false;

        if( bFriendDead )
        {
            m_bUseFriendCharacter = true;
        }
        for(int i = 0; i < m_Party.Length; ++i)
        {
            if(m_Party[i] != null)
            {
                m_Party[i].ReGame();
            }
        }

        SwapCharIcon.instance.Reset();
        
        if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ )
        {
            if (m_State_Helical.m_bFall)
                m_State_Helical.ResetSide();
        }

        // Restarts the tag cooldown after a revive.
        _TagUIEvent();

        MonoSingleton<AutoPartyController>.instance.Reset();

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && MonoSingleton<DDGame>.instance.canUsePet)
        {
            MonoSingleton<DDPlayer>.instance.m_Pet.m_Body.animation.CrossFade("Idle", 0.2f);
        }

        // The coroutine does its work and ends within its first step, before yield break.
        StartCoroutine(Act_Regame_AppearCharacter(bFriendDead));
    }

    private System.Collections.IEnumerator Act_Regame_AppearCharacter(bool bFriendDead)
    {
        if (!bFriendDead)
        {
            activeCharacter.StartUltimate(2.0f);
            m_TagAttackCollider.TagAttack(activeCharacter);
        }
        else
        {
            OnChangeFriendCharacter();
        }

        yield break;
    }

    public bool tagEnable { get { return m_bTagEnable; } set { m_bTagEnable = value; } }
    /// <summary>
    /// Returns whether a swap started. Tutorial locks and weapon skills that forbid tagging always
    /// block it. The cooldown, forced movement, a running swap or a dash block it only while the
    /// active character is alive, so a dead character can still be swapped out.
    /// </summary>
    public Boolean ChangeCharacterDirection(Boolean bDir)
    {
        if (MonoSingleton<TutorialManager>.isCreated && !MonoSingleton<TutorialManager>.instance.m_bTagEnable)
            return false;

        if (activeCharacter.m_SpecifyWeaponSkill != null && activeCharacter.m_SpecifyWeaponSkill.activateSkill && !activeCharacter.m_SpecifyWeaponSkill.m_bTagEnableSkill)
            return false;

        if (!activeCharacter.isDead)
        {
            if (MonoSingleton<DDGameManager>.instance.viewReadyProgressUp)
                return false;

            if (m_bTagEnable == false)
                return false;

            if (m_MoveNode.bForceMoving)
                return false;

            if (m_bChangingCharacter)
                return false;

            if (activeCharacter.isActiveDash)
                return false;
        }

        // Fails when neither sub-character is usable.
        if (subCharacter1 == null || subCharacter1.isDead)
        {
            if (subCharacter2 == null || subCharacter2.isDead)
                return false;
        }
            
        // 둘 중 하나가 죽었다면...
        if (bDir)
        {
            // If the requested neighbour is missing or dead, the direction flips to the other one,
            // which the check above guarantees is usable.
            if (subCharacter1 == null || subCharacter1.isDead)
                bDir = false;
        }
        else
        {
            if (subCharacter2 == null || subCharacter2.isDead)
                bDir = true;
        }


        // Swaps are never allowed in either bridge mode.
        switch (FSM.currentStateFlag)
        {
            case VIEWMODE__.BRIDGE_UP_:
                {
                    return false;
                }
            case VIEWMODE__.BRIDGE_DOWN_:
                {
                    return false;
                }
        }
        

        // A weapon skill that permits tagging is stopped before the swap starts.
        if( activeCharacter.m_SpecifyWeaponSkill != null && activeCharacter.m_SpecifyWeaponSkill.activateSkill && activeCharacter.m_SpecifyWeaponSkill.m_bTagEnableSkill )
            activeCharacter.m_SpecifyWeaponSkill.StopWeaponSkill();

        if (bDir)
            SwapCharIcon.instance.ForwardRoll();
        else
            SwapCharIcon.instance.BackwardRoll();

        PC_HPBar.instance.RotatePivot();

        // The swap itself is deferred to this coroutine. All earlier checks only decide whether it
        // may start.
        StartCoroutine( _ForceAniEvent_CharChange( bDir ));
        
        return true;
    }

    /// <summary>
    /// Only the side and helical states track falling. Every other mode reports false.
    /// </summary>
    public bool bFalling
    {
        get
        {
            bool bFall = false;
            switch (FSM.currentStateFlag)
            {
                case VIEWMODE__.SIDE_:
                    {
                        bFall = m_State_Side.m_bFall;
                        break;
                    }

                case VIEWMODE__.HELICAL_:
                    {
                        bFall = m_State_Helical.m_bFall;
                        break;
                    }
            }
		
            return bFall;
        }
    }
    public Boolean bChangingCharacter { get { return m_bChangingCharacter; } } 
    //***************************************************************************
    // End Election Point
    //***************************************************************************

    //***************************************************************************
    // Coroutine Area
    //***************************************************************************
    private System.Collections.IEnumerator _ForceAniEvent_CharChange(Boolean bDir)
    {
        // The outgoing character plays the "BackReverse" clip only if it is alive. A dead one is
        // swapped without it.
        if(!system.activeCharacter.isDead)
        {
            activeCharacter.animation["BackReverse"].time = 0.0f;
            activeCharacter.animation.Play("BackReverse");
        }
        // Animation control, jumping and X movement are locked here and released in
        // _ForceAniEvent_ChaChangeBegin.
        bIsStateControlAnimation = false;

        switch( FSM.currentStateFlag )
        {
            case VIEWMODE__.SIDE_ :
            {
                m_State_Side.SetJumpKeyHold(true);
                break;
            }
            case VIEWMODE__.HELICAL_ :
            {
                m_State_Helical.SetJumpKeyHold(true);
                break;
            }
        }

        m_bChangingCharacter = true;        
        m_bFowardXMoveAvailable = false;

        // Swaps 0.6 seconds before "BackReverse" ends, so the exit and entry animations overlap.
        if (!system.activeCharacter.isDead)
            yield return new WaitForSeconds(activeCharacter.animation["BackReverse"].length - 0.6f);

        AniEvent_ChangeChar(bDir);

        // The outgoing character stays visible for 0.6 seconds after the swap, or 2 seconds if it
        // died, and is then hidden and parented back under this object.
        if(!m_DisableCharacter.isDead)
        {
            yield return new WaitForSeconds(0.6f);
        }
        else
        {
            yield return new WaitForSeconds(2.0f);
        }
        
        m_DisableCharacter.EndItemEffect();
        m_DisableCharacter.gameObject.transform.parent = gameObject.transform;
        m_DisableCharacter.gameObject.SetActive(false);

    }
    //***************************************************************************
    // Coroutine Area
    //***************************************************************************
    public Boolean bFowardXMoveAvailable { get { return m_bFowardXMoveAvailable; } set { m_bFowardXMoveAvailable = value; } }
    public Boolean bSideYMoveAvailable { get { return m_bSideYMoveAvailable; } set { m_bSideYMoveAvailable = value; } }
    
    public void AniEvent_ChangeChar( Boolean bDir )
    {
        // After the swap, slot 0 holds the incoming character and m_DisableCharacter holds the
        // outgoing one.
        _SwapChar(bDir);

        if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
        {
            if (m_State_Helical.m_bFall)
                m_State_Helical.ResetSide();
        }

        activeCharacter.animation["Back"].time = 0.0f;
        activeCharacter.animation.Play("Back");
        activeCharacter.animation.CrossFadeQueued("Foward_Run");
        // Every swap restarts the ultimate with 1.5 and the tag cooldown.
        activeCharacter.StartUltimate(1.5f);

        _TagUIEvent();

        StartCoroutine(_ForceAniEvent_ChaChangeBegin());
        StartCoroutine(_ChangeChar_ForceXPos());
    }

    private void _TagUIEvent()
    {
        // With the cooldown rate at 85, the factor is 0.85.
        float fCoolDownRate = (int)m_iItemReduceTagCooldownRate * 0.01f;
        
        // The passive stat at index 29 is divided by 1000 to get seconds off the cooldown. For
        // example, 500 gives 0.5 seconds, so 8 - 0.5 = 7.5 seconds, and 7.5 * 0.85 = 6.375 seconds
        // in total.
        float fAbilityValue = (float)system.activeCharacter.PassiveStatData[29] / 1000f;

        float fLastCooldownTime = (float)m_fTagTime - fAbilityValue;

        StartCoroutine(_TagCoroutine(fLastCooldownTime * fCoolDownRate));
    }

    private System.Collections.IEnumerator _TagCoroutine(float fTagTime)
    {
        // Each new run bumps the shared ID. An older run that wakes later sees a different ID and
        // exits, so only the latest cooldown can turn tagging back on.
        int iTagId = ++m_iTagCoroutineId;
        m_bTagEnable = false;
        PC_HPBar.instance.m_TagSprite.animation.Play("ingame_TagIconOff");

        // With fewer than two living members, tagging stays disabled and no timer runs.
        if (CheckSoloCharacter())
            yield break;

        // The ready animation starts 3 seconds before the end of the cooldown. In the 6.375-second
        // example that is after 3.375 seconds.
        yield return new WaitForSeconds(fTagTime - 3f);
        if (iTagId != m_iTagCoroutineId)
            yield break;
        
        PC_HPBar.instance.m_TagSprite.animation.Play("ingame_TagIconReady");
        PC_HPBar.instance.m_TagSprite.GetComponent<TweenColor>().enabled = true;
        PC_HPBar.instance.m_TagSprite.GetComponent<TweenColor>().PlayForward();

        yield return new WaitForSeconds(3f);
        if (iTagId != m_iTagCoroutineId)
            yield break;
        MonoSingleton<DDGameManager>.instance.ShowTagOn();
        // Tagging is allowed again, and the icon's color tween is stopped with its color reset to
        // opaque white.
        m_bTagEnable = true;

        PC_HPBar.instance.m_TagSprite.GetComponent<TweenColor>().enabled = false;
        PC_HPBar.instance.m_TagSprite.color = new Color(1f, 1f, 1f, 1f);
    }

    private bool CheckSoloCharacter()
    {
        int AliveCharCount = 0;
        for (int idx = 0; idx < m_Party.Length; idx++)
        {
            if (m_Party == null || m_Party[idx] == null || m_Party[idx].isDead)
                continue;

            AliveCharCount++;
        }

        // Counts living, non-null slots. Any count below 2 returns true.
        if (AliveCharCount >= 2)
            return false;

        return true;
    }

    



    private IEnumerator _ChangeChar_ForceXPos()
    {
        // The slide lasts as long as the incoming character's "Back" clip.
        m_fChangeEndTime = activeCharacter.animation["Back"].length;
        m_fChangeEndDTime = 0.0f;

        float fXPos = transform.position.x;
        float fXTargetPos = 0.0f;
        bool bXPosLerp = false;
        float fCalxPos = 0.0f;

        // Only forward and boss modes slide toward their X center point. Other modes leave X
        // alone.
        switch( FSM.currentStateFlag )
        {
            case VIEWMODE__.FOWARD_:
                {
                    fXTargetPos = m_State_Foward.m_fXCenterPoint;
                    bXPosLerp = true;
                    break;
                }

            case VIEWMODE__.BOSS_:
                {
                    fXTargetPos = m_State_Boss.m_fXCenterPoint;
                    bXPosLerp = true;
                    break;
                }
        }

        if (bXPosLerp)
        {
            while (m_fChangeEndDTime < m_fChangeEndTime)
            {
                // The ratio is taken before the time is advanced, so the first frame uses 0 and
                // the last frame stays below 1. For example, with a length of 1.0 and 0.25-second
                // frames the ratios are 0, 0.25, 0.5 and 0.75.
                Single fT = m_fChangeEndDTime / m_fChangeEndTime;
                m_fChangeEndDTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();

                fCalxPos = Mathf.Lerp(fXPos, fXTargetPos, fT);
                Vector3 vPos = transform.position;
                vPos.x = fCalxPos;
                transform.position = vPos;
            }
        }
    }
    /// <summary>
    /// Runs after the "Back" clip length. It fires the tag attack and restores control, then clears
    /// m_bChangingCharacter last so that ChangeCharacterDirection accepts swaps again.
    /// </summary>
    private System.Collections.IEnumerator _ForceAniEvent_ChaChangeBegin()
    {
        yield return new WaitForSeconds(activeCharacter.animation["Back"].length);
        m_TagAttackCollider.TagAttack(activeCharacter);

        bIsStateControlAnimation = true;
        Vector3 vPos = transform.position;

        // Forward and boss modes snap X to their center point, finishing the slide from
        // _ChangeChar_ForceXPos exactly. Side and helical modes call their own ResetPosition.
        switch( FSM.currentStateFlag )
        {
            case VIEWMODE__.FOWARD_ :
                {
                    vPos.x = m_State_Foward.m_fXCenterPoint;
                    break;
                }
            case VIEWMODE__.BOSS_ :
                {
                    vPos.x = m_State_Boss.m_fXCenterPoint;
                    break;
                }
            case VIEWMODE__.SIDE_ :
                {
                    m_State_Side.ResetPosition();
                    break;
                }
            case VIEWMODE__.HELICAL_ :
                {
                    m_State_Helical.ResetPosition();
                    break;
                }
        }
        transform.position = vPos;
        

        // X movement is re-enabled and the jump hold is released, undoing what
        // _ForceAniEvent_CharChange and OnChangeFriendCharacter set.
        m_bFowardXMoveAvailable = true;
        switch( FSM.currentStateFlag )
        {
            case VIEWMODE__.SIDE_ :
                {
                    m_State_Side.SetJumpKeyHold(false);
                    break;
                }
            case VIEWMODE__.HELICAL_ :
                {
                    m_State_Helical.SetJumpKeyHold(false);
                    break;
                }
        }
        m_bChangingCharacter = false;
        activeCharacter.OnChangeCharacter();
    }
    //***************************************************************************
    // Coroutine Area
    //***************************************************************************

    private void _SwapChar(Boolean bDir)
    {
        // The outgoing character is remembered so that _ForceAniEvent_CharChange can hide it
        // later.
        m_DisableCharacter = activeCharacter;

        // A forward swap rotates the slots left, so [A, B, C] becomes [B, C, A].
        if (bDir)
        {
            DDPlayerCharacter tempChar = activeCharacter;
            m_Party[0] = subCharacter1;
            m_Party[1] = subCharacter2;
            m_Party[2] = tempChar;
        }
        else
        {
            // A backward swap rotates right, so [A, B, C] becomes [C, A, B].
            DDPlayerCharacter tempChar = activeCharacter;
            m_Party[0] = subCharacter2;
            m_Party[2] = subCharacter1;
            m_Party[1] = tempChar;
        }

        if (m_DisableCharacter != null)
        {
            activeCharacter.transform.localRotation = Quaternion.identity;
        }
        else
        {
            CLogger.Log("Character Rotation Init Fail...");
        }

        // Only the incoming character is activated here. The outgoing one stays visible until the
        // swap coroutine hides it.
        activeCharacter.gameObject.SetActive(true);

    }
    //***************************************************************************
    // DDPartySystem 
    //***************************************************************************
    private Boolean m_bChangingCharacter            = false;
    /// <summary>
    /// Outgoing character of the latest swap, set by _SwapChar and read by
    /// _ForceAniEvent_CharChange.
    /// </summary>
    private DDPlayerCharacter   m_DisableCharacter                          = null;
    /// <summary>
    /// Duration and elapsed time of the X slide in _ChangeChar_ForceXPos.
    /// </summary>
    private float m_fChangeEndTime = 0.0f;
    private float m_fChangeEndDTime = 0.0f;

    //***************************************************************************
    // Tag Area
    //***************************************************************************
    public TagAttackCollider    m_TagAttackCollider;

    //***************************************************************************
    // State
    //***************************************************************************
    protected enum CHAR_DIR__
    {
        RIGHT_ = 1,
        LEFT_ = 0,
        JUMP = 2
    }
    private Boolean m_bState_AnimationControl                  = true;
    private float _fFowardSideMaxDistance = 1.6f;        // 측면 회피 카메라 Mod 에서 최대 거리 넘지 않도록 
    private float _fBossSideMaxDistance = 3.0f;       // 보스전 측면 회피 카메라 Mod 거리 
    private float _fPVPSideMaxDistance = 2.3f;
    /// <summary>
    /// Stored direction enums behind bIsSideDirRight and bIsSideDirJump.
    /// </summary>
    protected CHAR_DIR__          m_eSideMoveDir = CHAR_DIR__.RIGHT_;
    protected CHAR_DIR__          m_eSideMoveDirJump = CHAR_DIR__.JUMP;

    /// <summary>
    /// One instance per view mode. _InitState registers all six, and the swap code reads their
    /// center points, fall flags and jump holds directly.
    /// </summary>
    public StatePC_Foward           m_State_Foward = new StatePC_Foward();
    public StatePC_Boss             m_State_Boss = new StatePC_Boss();
    public StatePC_Side             m_State_Side = new StatePC_Side();
    public StatePC_Helical          m_State_Helical = new StatePC_Helical();
    public StatePC_Bridge_Up        m_State_Bridge_Up = new StatePC_Bridge_Up();
    public StatePC_Bridge_Down      m_State_Bridge_Down = new StatePC_Bridge_Down();

    /// <summary>
    /// Elapsed time and period, in seconds, for the per-tick work in _UpdateRecovery.
    /// </summary>
    private float m_fRecoveryTime = 0.0f;
    private float m_fRecoveryTick = 1.0f;

    private Boolean m_bTagEnable                    = true;
    /// <summary>
    /// Incremented by each _TagCoroutine so that older runs can tell they are stale.
    /// </summary>
    private int m_iTagCoroutineId                   = 0;
    private Boolean m_bFowardXMoveAvailable         = true;
    private Boolean m_bSideYMoveAvailable           = true;

    //***************************************************************************
    // Effect Area
    //***************************************************************************
    public string m_strChangeEffName = string.Empty;

    public Transform m_SkillHoldPivot;

    //***************************************************************************
    public Transform[] m_FellowPivot_Arr = new Transform[m_iNumberOfMaxFellowCharacter];
    /// <summary>
    /// Fixed slot table that maps each fellow to a pivot by index. The list beside it keeps the
    /// same characters in the order they were added.
    /// </summary>
    private DDPlayerCharacter[] m_UseFellowCharacter_Arr = new DDPlayerCharacter[m_iNumberOfMaxFellowCharacter];
    private List<DDPlayerCharacter> m_UseFellowCharacter_List = new List<DDPlayerCharacter>();
    public float m_fFellowCharMoveDamping = 5.5f;

    public List<DDPlayerCharacter> fellowCharacterList { get { return m_UseFellowCharacter_List; } }
    /// <summary>
    /// Puts the character in the first empty slot and returns that slot's pivot for it to follow.
    /// </summary>
    public UnityEngine.Transform AddFellowCharacter(DDPlayerCharacter character)
    {
        int iEmptySlotNum = 0;

        for (int i = 0; i < m_UseFellowCharacter_Arr.Length; ++i)
        {
            if (m_UseFellowCharacter_Arr[i] != null)
                continue;

            iEmptySlotNum = i;
            break;
        }

        m_UseFellowCharacter_Arr[iEmptySlotNum] = character;
        m_UseFellowCharacter_List.Add(character);

        return m_FellowPivot_Arr[iEmptySlotNum];
    }

    /// <summary>
    /// Clears only the first slot holding this character and removes one matching entry from the
    /// list.
    /// </summary>
    public void RemoveFellowCharacter(DDPlayerCharacter character)
    {
        for( int i = 0; i < m_UseFellowCharacter_Arr.Length; ++i )
        {
            if (character == m_UseFellowCharacter_Arr[i])
            {
                m_UseFellowCharacter_Arr[i] = null;
                break;
            }
        }

        m_UseFellowCharacter_List.Remove(character);
    }

    /// <summary>
    /// Called from ToGameOver. Every living fellow turns to face the active character, plays
    /// "Idle1" and has fellowAction cleared.
    /// </summary>
    private void OnGameOverFellowCharacter()
    {
        for (int i = 0; i < m_UseFellowCharacter_List.Count; ++i)
        {
            if (m_UseFellowCharacter_List[i].isDead)
                continue;

            m_UseFellowCharacter_List[i].transform.LookAt(system.activeCharacter.transform, Vector3.up);
            m_UseFellowCharacter_List[i].animation.Play("Idle1");
            m_UseFellowCharacter_List[i].fellowAction = false;
        }
    }

    public Boolean _SetReduceHpFlag
    {
        set
        {
            ReduceHpFlag = value;
        }

        get
        {
            return ReduceHpFlag;
        }
    }

    /// <summary>
    /// Once more than a second has built up, and while the battle flag is set, the active character
    /// loses 2 HP per tick. At 10 HP or less it dies and is set to 0. Sub-characters recover on
    /// every tick either way.
    /// </summary>
    private void _UpdateRecovery()
    {
        m_fRecoveryTime += Time.deltaTime;

        if (m_fRecoveryTime > m_fRecoveryTick)
        {
            if (GameManager.getInstance().InBattleFlage)
            {
                if (activeCharacter.iHP > 10)
                {
                    activeCharacter.SetiHP = activeCharacter.iHP - 2;
                }
                else
                {
                    if (!activeCharacter.isDead)
                        activeCharacter.Dead(false);

                    activeCharacter.SetiHP = 0;
                }
                PC_HPBar.instance.UpdateHPBar(activeCharacter);
            }

            _RecoveryDeactiveCharacter();

            // The modulo keeps the overshoot. For example, 1.03 becomes 0.03, so the tick rate
            // does not drift.
            m_fRecoveryTime %= m_fRecoveryTick;
		}
    }
    private void _RecoveryDeactiveCharacter()
    {
        if (subCharacter1 != null)
            subCharacter1.Recovery();
        if (subCharacter2 != null)
            subCharacter2.Recovery();
    }


    /// <summary>
    /// Runs after InitPartySystem has filled slot 0. The sound listener is attached here and
    /// detached in SceneChange.
    /// </summary>
    private void Start()
    {
        activeCharacter.SetFirstCharShadow();
        MonoSingleton<SoundListener>.instance.Attatch(transform);
    }

    //***************************************************************************
    // Friend Man...
    //***************************************************************************
    Boolean m_bUsingFriendCharacter = false;
    /// <summary>
    /// Set by ReGame when the friend was on screen at death. It chooses which character
    /// _DelayChangeFriendCharacter hides.
    /// </summary>
    private Boolean m_bUseFriendCharacter = false;
    /// <summary>
    /// Read throughout but never assigned in this class, so it stays null unless set elsewhere.
    /// </summary>
    private DDPlayerCharacter m_FriendCharacter = null;
    public DDPlayerCharacter friendCharacter { get { return m_FriendCharacter; } }
    public void InitFriendCharacter()
    {
    }
    //***************************************************************************
    // Entry Point
    //***************************************************************************
    public void InitPartySystem()
    {
        // The first instance to initialize becomes the static system, and later instances leave it
        // as it is.
        if(st_System == null)
        {
            st_System = this;
        }

        // Rates are applied before any stats are recalculated in OnGameStart below.
        InitBoostItemInfo();

        _InitState();
        
        m_MoveNode.InitMoveNode(gameObject);
        m_CharController = GetComponent<CharacterController>();

        m_TagAttackCollider.InitEffect();

        // The party must exist before OnGameStart iterates it and before the state change below,
        // which reads activeCharacter.
        _CreateParty();
        OnGameStart();
        
        
        if (!MonoSingleton<DDGameManager>.instance.m_bTutorial && MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.DEFAULT_)
        {
            SendRGA_GameStart();
        }

        // NOW_ puts the first stage's view mode in place at once, before the first Update runs.
        m_FSM.ChangeState( MonoSingleton<DDGameManager>.instance.m_stageInfoList[0].viewMode , CHANGESTATEMODE_.NOW_);
    }

    void SendRGA_GameStart()
    {
        // Five name slots: the three party members, the pet and the equipment count as a string.
        // Empty slots keep String.Empty.
        var characterNames = new String[] {
            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty,
        };

        characterNames[0] = activeCharacter.m_CharacterInfo.name;
        if (subCharacter1 != null)
            characterNames[1] = subCharacter1.m_CharacterInfo.name;
        if (subCharacter2 != null)
            characterNames[2] = subCharacter2.m_CharacterInfo.name;

        if (MonoSingleton<DDGame>.instance.canUsePet && MonoSingleton<DDPlayer>.instance.m_Pet != null)
            characterNames[3] = MonoSingleton<DDPlayer>.instance.m_Pet.m_PetInfo.name;

        // Counts body, head and weapon pieces equipped across all non-null party members.
        int equipCount = 0;
        for (int i = 0; i < m_Party.Length; ++i)
        {
            if (m_Party[i] == null)
                continue;
            if (m_Party[i].m_EquipSystem.m_Body != null)
                ++equipCount;
            if (m_Party[i].m_EquipSystem.m_Head != null)
                ++equipCount;
            if (m_Party[i].m_EquipSystem.m_Weapon != null)
                ++equipCount;
        }
        characterNames[4] = equipCount.ToString();

    }

    /// <summary>
    /// Does nothing while the game clock is stopped. On a frame where forced movement is active,
    /// the state machine's update is skipped, but passive ability events and the HP tick still run.
    /// </summary>
    private void Update()
    {
        if (TimeController.GetController().isStop)
            return;

        Boolean bForceMove = m_MoveNode.UpdateForceMove();

        if(!bForceMove)
        {
            m_FSM.Update();
        }

        LaunchEvent(ABILITY_EVENT_.PASSIVE_UPDATE_);

        _UpdateRecovery();
    }

    /// <summary>
    /// Runs the state machine's late update every frame, even while the game clock is stopped.
    /// </summary>
    private void LateUpdate()
    {
        m_FSM.LateUpdate();
    }
    /// <summary>
    /// Clears the static system when this object is destroyed, so the static accessors return null
    /// after that.
    /// </summary>
    private void OnDestroy()
    {
        st_System = null;
    }

    /// <summary>
    /// Stores the final combo count before the event goes out, so that it is already set while
    /// ability handlers run.
    /// </summary>
    public void OnEndCombo(int iLastComboCount)
    {
        m_iLastComboCount = iLastComboCount;

        _LaunchEvent(ABILITY_EVENT_.END_COMBO_);
    }

    int m_iLastComboCount = 0;

    /// <summary>
    /// Returns -10000 as a "no ground" value when there is no state, in helical mode, and in any
    /// mode other than forward, boss or side. Those three modes use the chase node's height.
    /// </summary>
    public float groundHeight
    {
        get
        {
            if (m_FSM.currentState == null)
                return -10000.0f;

            switch (m_FSM.currentStateFlag)
            {
                case VIEWMODE__.HELICAL_:
                    return -10000.0f;
                case VIEWMODE__.FOWARD_:
                case VIEWMODE__.BOSS_:
                    return ChaseXZNode.GetChaseNode().transform.position.y;
                case VIEWMODE__.SIDE_:
                    return ChaseXZNode.GetChaseNode().transform.position.y;
                default:
                    return -10000.0f;
            }

        }
    }

    /// <summary>
    /// True while fewer fellows are listed than there are slots, 3.
    /// </summary>
    public Boolean isFellowSlotLeft
    {
        get
        {
            if (m_UseFellowCharacter_Arr.Length == m_UseFellowCharacter_List.Count)
                return false;
            return true;
        }
    }

    public void Debug_FullSkillGage()
    {
    }
}
