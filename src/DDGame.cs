/*
 * Keeps one scene-persistent game controller. It reads system parameters and item drop weights
 * from the reference database, starts and ends play sessions, and tracks ticket recovery over
 * time. Each scene load in this class first stores the destination in the static
 * m_strLoadLevelName and then loads LoadScene. Game over and game clear each run as coroutines
 * that read and set a shared group of end flags, so whichever outcome is settled first decides
 * what the other one does. Ticket recovery compares a stored UTC due time with the clock and
 * writes its results into one shared TICKET object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class DDGame : MonoSingleton<DDGame>
{
    /// <summary>
    /// Length of one recovery interval in minutes. The ticket code adds it with AddMinutes and
    /// multiplies it by 60 * 1000 to get milliseconds.
    /// </summary>
    private double KeyChargeTime; // 티켓당 시간

    /// <summary>
    /// Ticket cap. Recovery stops adding tickets once playToken reaches it, and the time label is
    /// hidden at that point.
    /// </summary>
    private int m_MaxKey_Cnt;

    // 티켓 갯수를 외부에서 참조해서 빼가기 위해.
    public int MaxKey_Cnt
    {
        get
        {
            return m_MaxKey_Cnt;
        }
    }

    /// <summary>
    /// Plain value holder for a boss-mode outcome: whether it was cleared, the boss id and the
    /// damage dealt.
    /// </summary>
    public struct BossModeResultData
    {
        public bool gameClear;
        public UInt32 bossID;
        public Int32 damage;
    }

    /// <summary>
    /// Time left until ResultTime, recalculated on each UpdateKeyChargeTime call. A zero or
    /// negative span means the next ticket is due.
    /// </summary>
    private TimeSpan RemainTime;
    /// <summary>
    /// Held in UTC and compared with DateTime.UtcNow, so the device time zone does not shift
    /// recovery.
    /// </summary>
    private DateTime ResultTime; // 티켓 회복시간 측정용

    /// <summary>
    /// Stays null until SetPush_State or SetKeyResultTime assigns it, and OnDisable returns early
    /// while it is null.
    /// </summary>
    private DDPlayer _player; // 다른 곳에서 사용되는 변수라서 따로 파서 사용.

    public MonsterInfo m_BossModeBossInfo;
    public ObscuredInt m_iBossStartHP;
    public Int32 m_iShowBossMaxHP;

    [NonSerialized]
    public DDGAMEMODE m_GameMode;
    private Int32 m_iMonsterKill;
    [NonSerialized]
    public Int32 m_iStageID = 1;

    public GAME_DIFFICULTY m_Difficulty;

    [HideInInspector]
    public bool m_bMainMenuStageOpen;
    public bool m_bRestart;

    public Int32 m_iBossLevel = 1;

    [NonSerialized]
    public ObscuredInt m_iRequireIngameContinueCash = 1;

    [NonSerialized]
    public CurrencyType m_ContinueCurrency = CurrencyType.Gems;

    public static String m_strLoadLevelName;

    /// <summary>
    /// System_Parameter rows keyed by their code column, filled by LoadSystemParam. Lookups before
    /// that call, or with an unknown key, throw KeyNotFoundException.
    /// </summary>
    private Dictionary<String, systemParam> m_SystemParam_Dic = new Dictionary<String, systemParam>();
    
    private String m_strFacebookGUID;
    private String m_strGuestGUID = String.Empty;

    public String m_strSelectSocialID = String.Empty;

    public Single m_fDamageRandomRange = 0.05f;

    private Boolean m_bGameStartProgress;
    private Boolean m_bGameOverStart;
    private Boolean m_bFinalGameOverProcess;
    private Boolean m_bGameClear;

    [HideInInspector]
    public Int32 m_iLastClearRate;
    [HideInInspector]
    public Int32 m_iRewardCoin;

    public Boolean m_bBossModeUIResult;

    [NonSerialized]
    public Boolean m_bLastGameResultShow;

    public BossModeResultData m_BossModeResultData;

    public Boolean m_bGameResultStageClear;

    [HideInInspector]
    public Int32 m_iLastStagePlayTime;

    /// <summary>
    /// Drop weights per view mode: four rows indexed by VIEWMODE__ value, each holding five
    /// weights. A slot number is read as the integer value of a DDOBJECT_TYPE__. Rows stay null
    /// until LoadDropItemRate runs.
    /// </summary>
    private Int32[][] m_ItemDropRate = new Int32[4][];

    public PUSH_STATUS m_PushStatus = PUSH_STATUS.DISABLE;

    /// <summary>
    /// When true, the next UpdateKeyChargeTime call recomputes the countdown text once, even at the
    /// ticket cap, and then clears the flag.
    /// </summary>
    public Boolean UpdateKeyChargeNow;

    /// <summary>
    /// Persisted as text under the IsGetPush key. When it is false, OnDisable does nothing.
    /// </summary>
    private Boolean IsGetPush = true;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        // Keeps this object alive across Application.LoadLevel, so its fields survive the scene
        // changes started below. ResetApplication is the place in this class that destroys it.
        DontDestroyOnLoad(this);

        // Detection starts once, when the singleton is created.
        InitAntiCheating();

        if (PlayerPrefs.HasKey("IsGetPush"))
        {
            // Boolean.Parse accepts only true or false in any letter case; any other stored text
            // throws FormatException here.
            IsGetPush = Boolean.Parse(PlayerPrefs.GetString("IsGetPush"));
        }
    }

    public Boolean canUsePet
    {
        get
        {
            // Pets are unavailable only in PVP. The game-over and clear coroutines check this
            // before playing pet animations.
            if (m_GameMode == DDGAMEMODE.PVP_)
            {
                return false;
            }

            return true;
        }
    }

    public String GetCurrentPublicStageName()
    {
        return m_iStageID.ToString();
    }

    public void AddKillMonNumber()
    {
        m_iMonsterKill++;        
    }

    public void LoadSystemParam()
    {
        // Assigned on every call, independent of what the table contains.
        m_iRequireIngameContinueCash = 123;

        SQLiteQuery quary = GameDB.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT * FROM System_Parameter");

        // Each row becomes one entry keyed by its code column. A repeated code replaces the
        // earlier row, so the last row read wins.
        while (quary.Step())
        {
            systemParam param = new systemParam();
            param.param1 = quary.GetString(quary.GetOrdinal("param1"));
            param.param2 = quary.GetString(quary.GetOrdinal("param2"));
            param.param3 = quary.GetString(quary.GetOrdinal("param3"));
            param.param4 = quary.GetString(quary.GetOrdinal("param4"));
            m_SystemParam_Dic[quary.GetString(quary.GetOrdinal("code"))] = param;
        }

        quary.Close();

        // Drop weights come from the same reference database and are reloaded on every call, so
        // this must run before any drop is drawn.
        LoadDropItemRate();
    }

    private void LoadDropItemRate()
    {
        SQLiteQuery quary;

        // Rows fill slots 0, 1, 2 and so on in the order the query returns them. A view with more
        // than five rows throws IndexOutOfRangeException, and fewer rows leave the trailing slots
        // at zero weight.
        quary = GameDB.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM DropItem WHERE view_code='Forward'"));

        m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__FORWARD] = new Int32[5];

        Int32 i = 0;

        while (quary.Step())
        {
            m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__FORWARD][i] = quary.GetInt32(quary.GetOrdinal("item_rate"));
            ++i;
        }

        quary.Close();


        // Same pattern for the side view, stored under VIEW_MODE__HORIZONTAL.
        quary = GameDB.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM DropItem WHERE view_code='Side'"));

        m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__HORIZONTAL] = new Int32[5];

        i = 0;

        while (quary.Step())
        {
            m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__HORIZONTAL][i] = quary.GetInt32(quary.GetOrdinal("item_rate"));
            ++i;
        }

        quary.Close();

        quary = GameDB.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM DropItem WHERE view_code='Helical'"));

        m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__HELICAL] = new Int32[5];

        i = 0;

        while (quary.Step())
        {
            m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__HELICAL][i] = quary.GetInt32(quary.GetOrdinal("item_rate"));
            ++i;
        }

        quary.Close();


        quary = GameDB.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM DropItem WHERE view_code='Boss'"));

        m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__BOSSBATTLE] = new Int32[5];

        i = 0;

        while (quary.Step())
        {
            m_ItemDropRate[(Int32)VIEWMODE__.VIEW_MODE__BOSSBATTLE][i] = quary.GetInt32(quary.GetOrdinal("item_rate"));
            ++i;
        }

        quary.Close();
    }
	
	/// <summary>
	/// Weighted random pick over the slots from HEALPOTION_'s value upward; slots below that value
	/// are never drawn.
	/// </summary>
	public DDOBJECT_TYPE__ GetDropItemType_ForPrisoner()
	{
        Boolean bBossMode = (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_);

        VIEWMODE__ viewMode = ViewModeManager.GetManager().GetCurrentViewMode();

        Int32 iTotalRate = 0;

        // Sums the weights. In boss mode the last slot is left out, both here and in the walk
        // below, so it can never be drawn.
        for (Int32 i = (Int32)DDOBJECT_TYPE__.HEALPOTION_; i < m_ItemDropRate[(Int32)viewMode].Length; ++i)
        {
            if (bBossMode && i == (m_ItemDropRate[(Int32)viewMode].Length - 1))
            {
                continue;
            }

            iTotalRate += m_ItemDropRate[(Int32)viewMode][i];
        }

        // Unity's integer Range excludes the upper bound, so iRand lies in 0 to iTotalRate - 1
        // when the total is positive.
        Int32 iRand = UnityEngine.Random.Range(0, iTotalRate);

        Int32 iRateSum = 0;

        Int32 iResultItemIndex = (Int32)DDOBJECT_TYPE__.HEALPOTION_;

        // Walks the running sum and stops at the first slot whose sum exceeds iRand. If every
        // weight is zero, no slot matches and the HEALPOTION_ default stays.
        for (Int32 i = (Int32)DDOBJECT_TYPE__.HEALPOTION_; i < m_ItemDropRate[(Int32)viewMode].Length; ++i)
        {
            if (bBossMode && i == (m_ItemDropRate[(Int32)viewMode].Length - 1))
            {
                continue;
            }

            iRateSum += m_ItemDropRate[(Int32)viewMode][i];

            if (iRand < iRateSum)
            {
                iResultItemIndex = i;

                break;
            }
        }

        // A drawn COIN_ becomes OBJECT_MAX_ in boss mode, and any index not listed falls back to
        // COIN_.
        switch (iResultItemIndex)
        {
            case (Int32)DDOBJECT_TYPE__.COIN_:
                {
                    if (bBossMode)
                    {
                        return DDOBJECT_TYPE__.OBJECT_MAX_;
                    }
                    else
                    {
                        return DDOBJECT_TYPE__.COIN_;
                    }
                }
            case (Int32)DDOBJECT_TYPE__.HEALPOTION_: return DDOBJECT_TYPE__.HEALPOTION_;
            case (Int32)DDOBJECT_TYPE__.SPEEDPOTION_: return DDOBJECT_TYPE__.SPEEDPOTION_;
            case (Int32)DDOBJECT_TYPE__.SHIELDITEM_: return DDOBJECT_TYPE__.SHIELDITEM_;
            case (Int32)DDOBJECT_TYPE__.MAGNETITEM_: return DDOBJECT_TYPE__.MAGNETITEM_;

            default:
                {
                    return DDOBJECT_TYPE__.COIN_;
                }
        }
	}
	
    /// <summary>
    /// Same weighted draw as GetDropItemType_ForPrisoner, but the sum starts at the COIN_ slot.
    /// </summary>
    public DDOBJECT_TYPE__ GetDropItemType()
    {
        Boolean bBossMode = (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_);

        VIEWMODE__ viewMode = ViewModeManager.GetManager().GetCurrentViewMode();

        // A view mode beyond the four loaded rows yields COIN_ without drawing.
        if (m_ItemDropRate.Length <= (Int32)viewMode)
        {
            return DDOBJECT_TYPE__.COIN_;
        }

        Int32 iTotalRate = 0;

        for (Int32 i = (Int32)DDOBJECT_TYPE__.COIN_; i < m_ItemDropRate[(Int32)viewMode].Length; ++i)
        {
            if (bBossMode && i == (m_ItemDropRate[(Int32)viewMode].Length - 1))
            {
                continue;
            }

            iTotalRate += m_ItemDropRate[(Int32)viewMode][i];
        }

        Int32 iRand = UnityEngine.Random.Range(0, iTotalRate);

        Int32 iRateSum = 0;

        Int32 iResultItemIndex = (Int32)DDOBJECT_TYPE__.COIN_;

        // Example with weights 50, 20 and 30 in consecutive slots: iRand 65 is not below 50 but is
        // below 70, so the second slot is chosen.
        for (Int32 i = (Int32)DDOBJECT_TYPE__.COIN_; i < m_ItemDropRate[(Int32)viewMode].Length; ++i)
        {
            if (bBossMode && i == (m_ItemDropRate[(Int32)viewMode].Length - 1))
            {
                continue;
            }

            iRateSum += m_ItemDropRate[(Int32)viewMode][i];

            if (iRand < iRateSum)
            {
                iResultItemIndex = i;

                break;
            }
        }

        switch (iResultItemIndex)
        {
            case (Int32)DDOBJECT_TYPE__.COIN_:
                {
                    if (bBossMode)
                    {
                        return DDOBJECT_TYPE__.OBJECT_MAX_;
                    }
                    else
                    {
                        return DDOBJECT_TYPE__.COIN_;
                    }
                }
            case (Int32)DDOBJECT_TYPE__.HEALPOTION_: return DDOBJECT_TYPE__.HEALPOTION_;
            case (Int32)DDOBJECT_TYPE__.SPEEDPOTION_: return DDOBJECT_TYPE__.SPEEDPOTION_;
            case (Int32)DDOBJECT_TYPE__.SHIELDITEM_: return DDOBJECT_TYPE__.SHIELDITEM_;
            case (Int32)DDOBJECT_TYPE__.MAGNETITEM_: return DDOBJECT_TYPE__.MAGNETITEM_;

            default:
                {
                    return DDOBJECT_TYPE__.COIN_;
                }
        }
    }

    /// <summary>
    /// Returns param1 to param4 of the row for strKey. An iParamNumber outside 1 to 4 returns
    /// String.Empty, and an unknown key throws KeyNotFoundException.
    /// </summary>
    public String GetSystemParameterByString(String strKey, Int32 iParamNumber)
    {
        String strValue = String.Empty;

        switch (iParamNumber)
        {
            case 1:
                {
                    strValue = m_SystemParam_Dic[strKey].param1;

                    break;
                }

            case 2:
                {
                    strValue = m_SystemParam_Dic[strKey].param2;

                    break;
                }

            case 3:
                {
                    strValue = m_SystemParam_Dic[strKey].param3;

                    break;
                }

            case 4:
                {
                    strValue = m_SystemParam_Dic[strKey].param4;

                    break;
                }
        }

        return strValue;
    }

    /// <summary>
    /// Same lookup, parsed with Convert.ToInt32: a null field gives 0, non-numeric text throws
    /// FormatException, and an iParamNumber outside 1 to 4 returns 0.
    /// </summary>
    public Int32 GetSystemParameterByInt(String strKey, Int32 iParamNumber)
    {
        Int32 iValue = 0;

        switch (iParamNumber)
        {
            case 1:
                {
                    iValue = Convert.ToInt32(m_SystemParam_Dic[strKey].param1);

                    break;
                }

            case 2:
                {
                    iValue = Convert.ToInt32(m_SystemParam_Dic[strKey].param2);

                    break;
                }

            case 3:
                {
                    iValue = Convert.ToInt32(m_SystemParam_Dic[strKey].param3);

                    break;
                }

            case 4:
                {
                    iValue = Convert.ToInt32(m_SystemParam_Dic[strKey].param4);

                    break;
                }
        }

        return iValue;
    }

    public String m_strUDID
    {
        get
        {
            // Read from Unity's SystemInfo on every access and not stored.
            return SystemInfo.deviceUniqueIdentifier;
        }        
    }

    public String facebookGUID
    {
        get
        {
            return m_strFacebookGUID;
        }

        set
        {   
            m_strFacebookGUID = value;
        }
    }

    /// <summary>
    /// Only writes the active GUID to the log: the Facebook one when the player uses Facebook, the
    /// guest one otherwise.
    /// </summary>
    public void Login()
    {
        if (!MonoSingleton<DDPlayer>.instance.usingFacebook)
        {
            CLogger.Log(String.Format("RegisterPlayer - GuestGUID: {0}", guestGUID));
        }
        else
        {
            CLogger.Log(String.Format("RegisterPlayer - FacebookGUID: {0}", facebookGUID));
        }
    }

    /// <summary>
    /// Static teardown. It resets stage focus and notice state, returns pooled effects, destroys
    /// the persistent DDGame object and goes through LoadScene to PreIntro.
    /// </summary>
    public static void ResetApplication()
    {
        UI_ScrollStage.focusStageNumber = -1;

        if (MonoSingleton<UI_Notice>.isCreated)
        {
            MonoSingleton<UI_Notice>.instance.InitNoticePanelOn();
        }

        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        if (MonoSingleton<DDGame>.isCreated)
        {
            // Destroys the object that DontDestroyOnLoad kept alive. The static m_strLoadLevelName
            // set below still survives it.
            Destroy(MonoSingleton<DDGame>.instance.gameObject);
        }

        LoadingScene.st_bAllDestroy = true;

        m_strLoadLevelName = "PreIntro";

        Application.LoadLevel("LoadScene");
    }

    /// <summary>
    /// Lazily loads the guest id from PlayerPrefs under guest_guid. While nothing is stored,
    /// GetString returns an empty string, so every read retries the lookup. The setter writes
    /// through to PlayerPrefs at once.
    /// </summary>
    public String guestGUID
    {
        get
        {
            if (String.IsNullOrEmpty(m_strGuestGUID))
            {
                m_strGuestGUID = PlayerPrefs.GetString(m_strGUIDKey);
            }

            return m_strGuestGUID;            
        }

        set
        {
            m_strGuestGUID = value;

            PlayerPrefs.SetString(m_strGUIDKey, m_strGuestGUID);
        }
    }

    private String m_strGUIDKey
    {
        get
        {
            return m_strGuestGUIDKey;
        }
    }
    public String m_strFacebookGUIDKey
    {
        get
        {
            return "facebook_guid";
        }
    }

    public String m_strGuestGUIDKey
    {
        get
        {
            return "guest_guid";
        }
    }

    public void LoadGuestUserInfo()
    {
    }

    /// <summary>
    /// Records mode and stage and marks a start as in progress. Only PVP goes straight on to scene
    /// loading; other modes leave m_bGameStartProgress true until EndProcessGameStart runs.
    /// </summary>
    public void GameStart(DDGAMEMODE gameMode, Int32 iStageID)
    {
        m_iStageID = iStageID;

        m_GameMode = gameMode;

        m_bGameStartProgress = true;

        if ( gameMode == DDGAMEMODE.PVP_ )
        {
            TestGameStart_PVP();
            return;
        }
    }

    public void TestGameStart_PVP()
    {
        _EndProcessGameStart();
    }

    /// <summary>
    /// Non-PVP path to scene loading. It clears the chosen social id and the boss result flag, and
    /// for STAGE_ points the stage scroll at the started stage.
    /// </summary>
    public void EndProcessGameStart()
    {
        m_strSelectSocialID = String.Empty;

        m_bBossModeUIResult = false;

        if( m_GameMode == DDGAMEMODE.STAGE_ )
        {
            UI_ScrollStage.stageNumber = m_iStageID;
        }

        _EndProcessGameStart();
    }

    private void _EndProcessGameStart()
    {
        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        // Clearing all three end flags makes isGameEndProcessing false again, so the end
        // coroutines of the new round start from a clean state.
        m_bGameClear = false;
        m_bFinalGameOverProcess = false;
        m_bGameOverStart = false;

        // These static lists outlive scenes, so they are emptied before the next load; otherwise
        // entries from the previous round would remain.
        Monster.ActiveMonsterList.Clear();
        Baricate.activeBaricateList.Clear();
        DDItem.activeItemList.Clear();
        DDObject.baricateFallTriggerList.Clear();
        D_Trap.ClearTrapList();

        SendRGA_GameItem();

        if (m_GameMode == DDGAMEMODE.PVP_)
        {
            m_strLoadLevelName = "MainGamePVP";
        }
        else
        {
            m_strLoadLevelName = "MainGame";
        }

        Application.LoadLevel("LoadScene");

        m_bGameStartProgress = false;
    }

    /// <summary>
    /// When the in-game item shop exists and is active, collects the names and summed cost of the
    /// checked consumables among DD_INGAME_CONSUME_ITEM values 0, 1 and 2.
    /// </summary>
    void SendRGA_GameItem()
    {
        String strStageName = GetCurrentPublicStageName();

        if (MonoSingleton<UI_IngameItemShop>.isCreated && MonoSingleton<UI_IngameItemShop>.instance.gameObject.activeSelf == true)
        {
            Int32 cost = 0;
            List<String> List = new List<String>();
            for (Int32 i = 0; i < 3; ++i)
            {
                if (UI_IngameItemShop.GetCheckConsumeItem((DD_INGAME_CONSUME_ITEM)i) == false)
                {
                    continue;
                }

                String strName = UI_IngameItemShop.GetCheckConsumItemName((DD_INGAME_CONSUME_ITEM)i);
                List.Add(strName);

                cost += MonoSingleton<UI_IngameItemShop>.instance.GetConsumeItemCost((DD_INGAME_CONSUME_ITEM)i);
            }

            if (List.Count != 0)
            {
                CurrencyType currenccy = MonoSingleton<UI_IngameItemShop>.instance.GetCunsumeCurrency(DD_INGAME_CONSUME_ITEM.HEALTH_UP_);
            }
        }
    }

    /// <summary>
    /// Started right after ProcessGameOver by GameOver. If a clear is already recorded, or one
    /// arrives during the 0.5 s wait, it only shows the game-over sprite. Otherwise it turns the
    /// logo off, calls GameOver(false) on every active monster and plays the pet's discouraged clip
    /// when the pet has it.
    /// </summary>
    private IEnumerator ProcessActing_GameOver()
    {
        if (m_bGameClear)
        {
            Debug.Log("这里~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~这里4！");
            MonoSingleton<DDGameManager>.instance.m_GameOverSprite.gameObject.SetActive(true);
            yield break;
        }

        yield return new WaitForSeconds(0.5f);

        if (m_bGameClear)
        {
            Debug.Log("这里~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~这里3！");
            MonoSingleton<DDGameManager>.instance.m_GameOverSprite.gameObject.SetActive(true);
            yield break;
        }

        MonoSingleton<DDGameManager>.instance.ControlLogo(false);

        CLogger.Speak("DDGame] GameOver");

        List<Monster> monList = Monster.ActiveMonsterList;
        for (Int32 i = 0; i < monList.Count; ++i)
        {
            monList[i].GameOver(false);
        }

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && MonoSingleton<DDGame>.instance.canUsePet == true && MonoSingleton<DDPlayer>.instance.m_Pet.m_Body.animation.GetClip("Common_discouraged") != null)
        {
            MonoSingleton<DDPlayer>.instance.m_Pet.m_Body.animation.CrossFade("Common_discouraged", 0.2f);
        }
    }

    /// <summary>
    /// Never waits, so it finishes inside StartCoroutine. A repeated call, or a call after a clear,
    /// only shows the sprite. Only a game over without a clear sets m_bFinalGameOverProcess, which
    /// makes ProcessGameClear back out.
    /// </summary>
    private IEnumerator ProcessGameOver()
    {
        if (m_bGameOverStart)
        {
            Debug.Log("这里~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~这里2！");
            MonoSingleton<DDGameManager>.instance.m_GameOverSprite.gameObject.SetActive(true);
            yield break;
        }

        m_bGameOverStart = true;

        if (m_bGameClear)
        {
            
            MonoSingleton<DDGameManager>.instance.m_GameOverSprite.gameObject.SetActive(true);
            yield break;
        }

        m_bFinalGameOverProcess = true;
    }

    /// <summary>
    /// Order matters: _GameOver sets m_bGameOverStart, and possibly m_bFinalGameOverProcess,
    /// synchronously before ProcessActing_GameOver begins.
    /// </summary>
    public void GameOver()
    {
        _GameOver();
        StartCoroutine(ProcessActing_GameOver());        
    }

    public void EndGame_GameOver()
    {
        GameOver();
    }
    
    private void _GameOver()
    {
        StartCoroutine(ProcessGameOver());
    }

    /// <summary>
    /// Resets the start, result and end flags so isGameEndProcessing reads false, then deactivates
    /// traps.
    /// </summary>
    public void EndGame()
    {
        m_bGameStartProgress = false;
        m_bGameResultStageClear = false;

        m_bRestart = false;
        m_bGameOverStart = false;
        m_bFinalGameOverProcess = false;
        m_bGameClear = false;
        D_Trap.DeactivateTrap();
    }

    /// <summary>
    /// Monsters are restarted before EndGame clears the flags, and the party system restarts last.
    /// </summary>
    public void ReGame()
    {
        List<Monster> monList = Monster.ActiveMonsterList;
        for (Int32 i = 0; i < monList.Count; ++i)
        {
            monList[i].Regame();
        }

        EndGame();

        DDPartySystem.system.ReGame();
    }

    /// <summary>
    /// Prepares the move to the lobby. PVP detaches the sound listener and ends the pet's in-game
    /// state instead of notifying the party system. The boost item and the static object lists are
    /// reset in both cases.
    /// </summary>
    public void ReturnLobbyScene()
    {
        m_bRestart = true;

        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        m_bMainMenuStageOpen = false;
        
        if (m_GameMode != DDGAMEMODE.PVP_)
        {
            DDPartySystem.system.SceneChange();
        }
        else
        {
            MonoSingleton<SoundListener>.instance.Attatch(null);

            if (MonoSingleton<DDPlayer>.instance.m_Pet != null)
            {
                MonoSingleton<DDPlayer>.instance.m_Pet.OnInGameEnd();
            }
        }

        MonoSingleton<DDPlayer>.instance.boostItemID = 0;

        m_strLoadLevelName = "Lobby";

        Monster.ActiveMonsterList.Clear();
        Baricate.activeBaricateList.Clear();
        DDItem.activeItemList.Clear();
        DDObject.baricateFallTriggerList.Clear();
        D_Trap.ClearTrapList();
    }
    
    /// <summary>
    /// Picks the follow-up scene by mode: STAGE_ goes to GameResult and BOSS_ to Lobby. Any other
    /// mode keeps whatever m_strLoadLevelName held before.
    /// </summary>
    private void SceneChange()
    {
        m_bRestart = true;

        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        DDPartySystem.system.SceneChange();
        MonoSingleton<DDPlayer>.instance.boostItemID = 0;

        switch (m_GameMode)
        {
            case DDGAMEMODE.STAGE_:
                {
                    m_strLoadLevelName = "GameResult";
                    break;
                }
            
            case DDGAMEMODE.BOSS_:
                {
                    m_bMainMenuStageOpen = false;
                    m_strLoadLevelName = "Lobby";
                    break;
                }
        }

        Application.LoadLevel("LoadScene");

        // The static lists are cleared right after the load request, within the same call.
        Monster.ActiveMonsterList.Clear();
        Baricate.activeBaricateList.Clear();
        DDItem.activeItemList.Clear();
        DDObject.baricateFallTriggerList.Clear();
        D_Trap.ClearTrapList();
    }

    public void GameClear()
    {
        StartCoroutine(ProcessGameClear());        
    }

    /// <summary>
    /// Stops progress at once and backs out if a game over was already finalized. Otherwise it
    /// marks the clear, so a later game over only shows the sprite. After 2.5 s and a second check,
    /// it flags success, turns the logo on, calls GameOver(true) on each active monster and plays
    /// the pet's Happy clip if present. After 4.5 s more it reports success, about 7 s after
    /// GameClear.
    /// </summary>
    private IEnumerator ProcessGameClear()
    {
        MonoSingleton<DDGameManager>.instance.gameProgress = false;
        GameManager.getInstance().InBattleFlage = false;

        if (m_bFinalGameOverProcess)
        {
            yield break;
        }

        m_bGameClear = true;

        yield return new WaitForSeconds(2.5f);

        if (m_bFinalGameOverProcess)
        {
            yield break;
        }
        GameManager.getInstance().isBattleSucced = true;
        MonoSingleton<DDGameManager>.instance.ControlLogo(true);

        CLogger.Log("DDGame] Game Clear!");

        List<Monster> monList = Monster.ActiveMonsterList;
        for (Int32 i = 0; i < monList.Count; ++i)
        {
            monList[i].GameOver(true);
        }

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && MonoSingleton<DDGame>.instance.canUsePet == true && MonoSingleton<DDPlayer>.instance.m_Pet.m_Body.animation.GetClip("Happy") != null)
        {
            MonoSingleton<DDPlayer>.instance.m_Pet.m_Body.animation.CrossFade("Happy", 0.2f);
        }

        yield return new WaitForSeconds(4.5f);
        GameManager.getInstance().BattleSucced(true);
    }

    private void _ProcessSendGame()
    {
	
    }

    /// <summary>
    /// True from the first GameOver or GameClear until EndGame or a new start resets the flags.
    /// </summary>
    public Boolean isGameEndProcessing
    {
        get
        {
            if (m_bFinalGameOverProcess || m_bGameOverStart || m_bGameClear)
            {
                return true;
            }

            return false;
        }
    }

    public Boolean gameClear
    {
        get
        {
            return m_bGameClear;
        }
    }

    /// <summary>
    /// Scores play time against the S-rank time on a 0 to 100 scale, with a tolerance of four
    /// RankRateInterval percent steps. Example: S time 60, play time 90 and interval 25 give a 100
    /// percent tolerance, fRate 30 / 60 = 0.5 and a rate of 50. Play time at or under the S time
    /// clamps to 100; in this example, play time at or beyond 120 gives 0.
    /// </summary>
    private Byte CalcurateClearRate()
    {
        Double S_Condition_Sec = MonoSingleton<DDGameManager>.instance.stageClearTime;

        CLogger.Log(GString.Append("DDGame::CalcurateClearRate] Clear Time: {0} , S Rank Standard Time: {1} ", m_iLastStagePlayTime.ToString(), S_Condition_Sec.ToString()));
                                
        Int32 iUpDownRate = GetSystemParameterByInt("RankRateInterval", 1);
        Int32 iTotalRate = iUpDownRate * (3 + 1);

        Single fRate = (Single)(m_iLastStagePlayTime - S_Condition_Sec) / ((Single)S_Condition_Sec * (iTotalRate * 0.01f));

        Single fResult = 1.0f - Mathf.Clamp01(fRate);

        // The cast truncates toward zero, and the value stays within 0 to 100, so the byte cast
        // keeps it.
        Int32 iResultRate = (Int32)(fResult * 100.0f);

        return (Byte)iResultRate;
    }

    /// <summary>
    /// Thresholds: 100 and above is S, 67 to 99 is A, 34 to 66 is B, and below 34 is C. For
    /// example, a rate of 50 is B.
    /// </summary>
    public DDGAMERESULT_GRADE GetGrade(Int32 iClearRate)
    {
        if (iClearRate >= 100)
        {
            return DDGAMERESULT_GRADE.Grade_S_;            
        }
        else if (iClearRate >= 67)
        {
            return DDGAMERESULT_GRADE.Grade_A_;            
        }
        else if (iClearRate >= 34)
        {
            return DDGAMERESULT_GRADE.Grade_B_;            
        }
        else
        {
            return DDGAMERESULT_GRADE.Grade_C_;            
        }
    }

    /// <summary>
    /// One TICKET instance is reused and returned by every UpdateKeyChargeTime call, so callers
    /// holding it see its later updates.
    /// </summary>
    private TICKET result = new TICKET();


    void OnEnable()
    {
    }

    /// <summary>
    /// Returns early unless push is allowed by preference, a player is cached, tickets are below
    /// the cap and push status is ENABLE.
    /// </summary>
    void OnDisable()
    {
        if (IsGetPush == false)
        {
            return;
        }

        if (_player == null)
        {
            return;
        }

        if (_player.m_PlayerInfo.playToken >= m_MaxKey_Cnt)
        {
            return;
        }

        if (m_PushStatus != PUSH_STATUS.ENABLE)
        {
            return;
        }

        TICKET push_result = UpdateKeyChargeTime(null);

        Int32 iRecoverKey = m_MaxKey_Cnt - Int32.Parse(push_result.Count);

        Double iOutTimeSTotalMillisecondTime = (iRecoverKey - 1) * KeyChargeTime * 60 * 1000;
        iOutTimeSTotalMillisecondTime += push_result.TotalMilliSecond;
    }

    /// <summary>
    /// Does nothing while push is DISABLE or when focus is regained. On losing focus with tickets
    /// below the cap, it refreshes recovery through UpdateKeyChargeTime.
    /// </summary>
    void OnApplicationFocus(Boolean b_Focus)
    {
        if(m_PushStatus == PUSH_STATUS.DISABLE)
        {
            return;
        }

        if (b_Focus)
        {
        }
        else
        {
            if (_player.m_PlayerInfo.playToken >= m_MaxKey_Cnt)
            {
                return;
            }

            TICKET push_result = UpdateKeyChargeTime(null);

            Int32 iRecoverKey = m_MaxKey_Cnt - Int32.Parse(push_result.Count);

            Double iOutTimeSTotalMillisecondTime = (iRecoverKey - 1) * KeyChargeTime * 60 * 1000;
            iOutTimeSTotalMillisecondTime += push_result.TotalMilliSecond;
        }
    }

    /// <summary>
    /// Must run before UpdateKeyChargeTime, which reads the _player and ResultTime set here. It
    /// seeds the due time from the stored spawn time and asks for one immediate countdown refresh.
    /// </summary>
    public void SetPush_State()
    {
        m_PushStatus = PUSH_STATUS.ENABLE;
        _player = MonoSingleton<DDPlayer>.instance;

        SetKeyResultTime(_player.m_PlayerInfo.tokenSpawnTime);
        UpdateKeyChargeNow = true;

        result.Count = (_player.m_PlayerInfo.playToken).ToString();
    }

    /// <summary>
    /// Tick is the UTC tick count of the last ticket spawn, and the next ticket is due
    /// KeyChargeTime minutes later. For example, a 12:00 spawn with 10-minute intervals is due at
    /// 12:10. At or above the cap, ResultTime is left unchanged.
    /// </summary>
    public void SetKeyResultTime(Int64 Tick)
    {
        if (_player == null)
        {
            _player = MonoSingleton<DDPlayer>.instance;
        }

        if (_player.m_PlayerInfo.playToken >= m_MaxKey_Cnt)
        {
            return;
        }

        ResultTime = new DateTime(Tick, DateTimeKind.Utc);
        ResultTime = ResultTime.AddMinutes(KeyChargeTime);
    }

    /// <summary>
    /// Copies the player's current ticket count into the shared TICKET. It does nothing until a
    /// player is cached.
    /// </summary>
    public void UpdateTicketChargeData()
    {
        if (_player == null)
        {
            return;
        }
        result.Count = (_player.m_PlayerInfo.playToken).ToString();
    }
    /// <summary>
    /// 티켓 갯수를 갱신시키는 함수.
    /// 경과시간을 계산해서 시간을 뿌림.
    /// 만약에 갱신할 필요가 있다면 숫자를 늘림.
    /// 시간이 다지나면 갯수를 늘림.
    /// </summary>
    public TICKET UpdateKeyChargeTime(UILabel ticketLabel = null)
    {
        #region 티켓 회복 갱신
        // Every interval that has fully elapsed adds a ticket, up to the cap.
        if (_player.m_PlayerInfo.playToken < m_MaxKey_Cnt)
        {
            
            // Example with 10-minute intervals, a cap of 6, two tickets, a 12:00 due time and now
            // 12:25. RemainTime is -25 minutes, so the count rises to 3. The loop then steps
            // through 12:10 and 12:20 to reach 5 tickets, stores 12:20 as the spawn time and sets
            // the next due time to 12:30.
            RemainTime = new TimeSpan(ResultTime.Ticks - DateTime.UtcNow.Ticks);

            if (RemainTime.Ticks <= 0)
            {
                _player.m_PlayerInfo.playToken++;
                // The new interval starts from the time the ticket was due, so time past the due
                // moment is carried over.
                DateTime spawnTime = ResultTime;
                while (_player.m_PlayerInfo.playToken < m_MaxKey_Cnt && DateTime.UtcNow >= spawnTime.AddMinutes(KeyChargeTime))
                {
                    spawnTime = spawnTime.AddMinutes(KeyChargeTime);
                    _player.m_PlayerInfo.playToken++;
                }
                // Storing the spawn time rather than the due time lets SetKeyResultTime rebuild
                // the same due time later by adding one interval.
                _player.m_PlayerInfo.tokenSpawnTime = spawnTime.Ticks;

                ResultTime = new DateTime(_player.m_PlayerInfo.tokenSpawnTime, DateTimeKind.Utc);
                ResultTime = ResultTime.AddMinutes(KeyChargeTime);

                result.Count = (_player.m_PlayerInfo.playToken).ToString();
                 
            }
            // The text uses the Minutes and Seconds components of the RemainTime computed before
            // any ticket was added.
            result.Time = String.Format("{0:00}:{1:00}", RemainTime.Minutes, RemainTime.Seconds);
            result.TotalMilliSecond = RemainTime.TotalMilliseconds;
        }
        #endregion

        #region 시작할떄 한번 계산해줌 시간을
        // One-shot refresh requested by SetPush_State. It runs even at the cap, where the branch
        // above is skipped, and shows 00:00 once the due time has passed.
        if (UpdateKeyChargeNow == true)
        {
            UpdateKeyChargeNow = false;

            RemainTime = new TimeSpan(ResultTime.Ticks - DateTime.UtcNow.Ticks);

            if (RemainTime.Ticks > 0)
            {
                result.Time = String.Format("{0:00}:{1:00}", RemainTime.Minutes, RemainTime.Seconds);
                result.TotalMilliSecond = RemainTime.TotalMilliseconds;
            }
            else
            {
                RemainTime = new TimeSpan(0);
                result.Time = String.Format("{0:00}:{1:00}", RemainTime.Minutes, RemainTime.Seconds);
                result.TotalMilliSecond = RemainTime.TotalMilliseconds;

            }
           
        }
        #endregion

        #region 티켓이 다모였으면 안보여줌
        // The label is shown only while tickets are below the cap, and enabled is written only
        // when it changes.
        if (ticketLabel != null)
        {
            if (_player.m_PlayerInfo.playToken >= m_MaxKey_Cnt)
            {
                if (ticketLabel.enabled == true)
                {
                    ticketLabel.enabled = false;
                }
            }
            else
            {
                if (ticketLabel.enabled == false)
                {
                    ticketLabel.enabled = true;
                }
            }
        }
        #endregion


        return result;
    }

	/// <summary>
	/// Both detectors report to callbacks below, each of which logs and calls Application.Quit.
	/// </summary>
	void InitAntiCheating()
	{
        ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
        SpeedHackDetector.StartDetection(OnSpeedHackDetected, 1f, 5);
    }
	
    void OnInjectionDetected()
    {
        CLogger.Speak("Anti Cheat] Injection Detected!");

        Application.Quit();
    }

    void OnSpeedHackDetected()
    {
        CLogger.Speak("Anti Cheat] Speed Hack Detected!");

        Application.Quit();
    }

    void OnObscuredTypeCheatingDetected()
    {
        CLogger.Log("Anti Cheat] MemoryHack Detected!");

        Application.Quit();
    }
}
