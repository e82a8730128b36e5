/*
 * Runs the end-of-stage result screen, then the reward-box screen that can follow it. Start calls
 * UpdateGameResult, which reads DDPlayer's GameResultData and fills in the stage title, clear
 * time, stars and exp bars. It also places up to three party characters on this screen's pivots.
 * ChangeRewardUI swaps to the reward view, and ActBoxSwipe animates three boxes. OnBoxClick,
 * _OnBoxClick and ActShowSelectItem then reveal the chosen item, and a paid reselect reruns that
 * path in reselect mode. Regame, StartNextStage and EndGameResultScene all hand characters back to
 * DDPlayer before the scene changes, with shared flags deciding which buttons and clicks are live.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class UI_GameResult : MonoSingleton<UI_GameResult> 
{
#region [Private] Variables
    public GameObject m_GradeWindow;
    public GameObject m_ExpWindow;
    public UILabel m_StageTitleLabel;
    public UILabel m_ClearTimeLabel;
    public GameObject m_GradePivot;
    public AudioClip m_GetStarSound;

    /// <summary>
    /// Stage text in "group-stage" form, built in UpdateGameResult; group adds difficulty times
    /// three to the theme number.
    /// </summary>
    private string str_Stage = string.Empty;

    public UILabel m_GradeLabel;

    public UILabel m_PlayerExpLabel;
    public UISlider m_PlayerExpBar;
    public UILabel m_PlayerLevelLabel;
    public UILabel m_FameLabel;
    public UILabel m_NameLabel;

    public UISprite m_ClearSprite;
    public UISprite m_GameOverSprite;
    public UISprite[] m_LevelupSprite;
    public Transform[] m_CharacterPivot;
    public UILabel[] m_CharacterLevelLabel;
    public UISlider[] m_CharacterExpSlider;

    public Transform m_CongPivot;

    /// <summary>
    /// Characters borrowed from DDPlayer for display, kept so ReturnCharacter can reparent exactly
    /// those back; empty slots stay null.
    /// </summary>
    DDPlayerCharacter[] m_CharacterSlot = new DDPlayerCharacter[3];

    /// <summary>
    /// Price of a reward reselect, held as an ObscuredInt from the imported anti-cheat types; set
    /// in Start and shown after the first box pick.
    /// </summary>
    private ObscuredInt m_iReselectRewardPrice;

    private DDGAMERESULT_GRADE m_ClearGrade;

    public GameObject m_BasicRewardWindow;
    public GameObject m_SelectRewardWindow;
    public UISprite m_BasicRewardGoldSpr;
    public UISprite m_ExtraRewardGoldSpr;
    public UILabel m_BasicRewardGoldLabel;
    public UILabel m_ExtraRewardGoldLabel;

    /// <summary>
    /// Equipment gained from the first and second box picks, passed together to the enchant
    /// recommendation check.
    /// </summary>
    private IEquip m_GetEquip;
    private IEquip m_SecondGetEquip;

    /// <summary>
    /// Three grade stars; _SetGradeStar lights them in index order.
    /// </summary>
    public UISprite[] m_GrdaeStarSprArr = new UISprite[3];

    public Button_ItemIcon[] m_SmallEquipIcon;
    public Button_ItemIcon[] m_BigEquipIcon;

    public UITweener m_BasicRewardTweener;

    public UISprite m_PetIconSprite;
    public UISprite m_PetGradeSprite;
    public UILabel m_PetNameLabel;
    public GameObject m_PetPivot;

    public Camera m_MainCam;

    /// <summary>
    /// Chosen by which item-shop opener ran last; GameStart and startStageID read it to pick next
    /// stage or replay.
    /// </summary>
    private bool m_bGameStart_NextStage = false;

    public GameObject m_UI_IngameItemShop;
	public Popup_Recommend_PetLevelUp m_Recommend_PetLevelUp_Popup;
	public Popup_Recommend_Enchant m_Recommend_Enchant_Popup;

    public GameObject[] m_RewardBox;
    public UIUnlockPet m_UnlockPetUI;

    public Collider[] m_RewardBoxCollider;
    public GameObject m_MixAniPivot;

    public GameObject m_InventoryFullGameobj;

    public GameObject m_NPC;

    /// <summary>
    /// Gates OnBoxClick: true only after the boxes finish shuffling or a reselect is bought,
    /// cleared as soon as a box opens.
    /// </summary>
    private bool m_bBoxClickable = false;
    /// <summary>
    /// Box picked while in reselect mode; -1 until such a click stores one, and _EndReselectBox
    /// opens this index.
    /// </summary>
    private int m_iReselectBoxNumber = -1;

    public AudioClip m_BoxOpenSnd;

    public Transform[] m_Box2DPivot;

    public UISprite m_ShadowSprite;

    public AudioClip m_CelebrationSnd;

    /// <summary>
    /// Set once a reselect is paid for; switches box clicks and the big-icon index from the first
    /// pick to the second.
    /// </summary>
    private bool m_bReselectMode = false;

    /// <summary>
    /// First picked box; in reselect mode clicking it again is ignored so a different box must be
    /// chosen.
    /// </summary>
    private int m_iSelectBoxNumber = -1;

    public string m_strCongEffName = "Ef_Congratu";
    private DDEffectCaller m_CongEffCaller = new DDEffectCaller();

    /// <summary>
    /// Local position the revealed big icon tweens to from above its box.
    /// </summary>
    Vector3 m_vBigIconTarget = new Vector3(0f, 250f, 0f);

    private string str_ShareReward = string.Empty;

    public UIButton m_ReSelectRewardButton;
    public UILabel m_ReselectPriceLabel;
    public UISprite m_ReselectCurrencyIcon;
    CurrencyType m_ReselectRewardCurrency = CurrencyType.Gems;
    public UISprite m_OKButton;
    public UISprite m_FBStageClearShareButton;
    public UISprite m_FBShareButton;
    public UISprite m_FBShareReward;
    public UISprite m_SelectRewardButton;
    public UISprite m_SelectMoreButton;
    public UISprite m_RegameButton;
    public UISprite m_ToStageButton;
    public UISprite m_NextStageButton;
#endregion
#region UI Func
    public void SetGradeStarSpr(int iStar)
    {
        StartCoroutine(_SetGradeStar(iStar));
    }

    /// <summary>
    /// Waits one second, then walks all stars, enabling those below iStarGrade with a sound each.
    /// Gaps grow by 0.15 s per star: 0.2, 0.35, 0.5 s for indices 0, 1, 2.
    /// </summary>
    IEnumerator _SetGradeStar(int iStarGrade)
    {
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < m_GrdaeStarSprArr.Length; ++i)
        {
            m_GrdaeStarSprArr[i].gameObject.SetActive(i < iStarGrade);
            if (i < iStarGrade)
                SoundListener.Play2D(m_GetStarSound);
            yield return new WaitForSeconds(0.2f + 0.15f * i);
        }
    }
#endregion

    protected override void Awake()
    {
        base.Awake();

        // Pools ten lobby shop buttons from the prefab path under the "Button_LobbyShop" key.
        ObjectSpawner.CreateObjectPool<Button_LobbyShop>("Prefabs/UI/Lobby/Button_LobbyShopItem", 10, "Button_LobbyShop");

        // Prepares the congratulation effect that ActShowSelectItem plays at the congratulation
        // pivot.
        m_CongEffCaller.InitEffectCaller(m_strCongEffName, EFFECTCALLTYPE_.ROOT_, null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Releases the effect loaded in Awake.
        if(m_CongEffCaller != null)
            m_CongEffCaller.UnloadEffect();
    }

    // Use this for initialization
    void Start()
    {
        // Fixed reselect price, cast from float to int before being stored in the obscured field.
        float fPrice = 123;
        m_iReselectRewardPrice = (int)fPrice;
        // Clears the boost item chosen for the finished run before the result is built.
        MonoSingleton<DDPlayer>.instance.boostItemID = 0;
        UpdateGameResult();
    }

    /// <summary>
    /// Packs party names, pet name, clear text, time and star rate into a seven-slot array. Slots
    /// for empty character slots or an unusable pet stay null.
    /// </summary>
    void SendRGA_GameResult(GameResultData result, DDGAMERESULT_GRADE grade, string time)
    {
        string[] partyCharNames = new string[7];
        DDPlayerCharacter ddPlayerCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0]);
        if (ddPlayerCharacter != null) partyCharNames[0] = ddPlayerCharacter.m_CharacterInfo.name;
        ddPlayerCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1]);
        if (ddPlayerCharacter != null) partyCharNames[1] = ddPlayerCharacter.m_CharacterInfo.name;
        ddPlayerCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[2]);
        if (ddPlayerCharacter != null) partyCharNames[2] = ddPlayerCharacter.m_CharacterInfo.name;

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && MonoSingleton<DDGame>.instance.canUsePet)
        {
            partyCharNames[3] = MonoSingleton<DDPlayer>.instance.m_Pet.m_PetInfo.name;
        }
        partyCharNames[4] = result.gameClear ? "完成" : "失败";
        partyCharNames[5] = time;
        string strRate = string.Empty;
        // Rate mirrors the star count UpdateGameResult shows: S gives 3, A and B give 2, C gives
        // 1, any other grade gives 0.
        switch (grade)
        {
            case DDGAMERESULT_GRADE.Grade_S_: strRate = "3"; break;
            case DDGAMERESULT_GRADE.Grade_A_:
            case DDGAMERESULT_GRADE.Grade_B_:
                strRate = "2"; break;
            case DDGAMERESULT_GRADE.Grade_C_: strRate = "1"; break;
            default: strRate = "0"; break;
        }

        // A failed run always reports rate 0 whatever its grade.
        if (!result.gameClear)
            strRate = "0";

        partyCharNames[6] = strRate;

        int rewardcoin = result.stageRewardCoin + result.ingameRewardCoin;
    }

    /// <summary>
    /// Builds the whole result view from GameResultData and starts its animations; Start calls it
    /// once. Characters are moved under this screen's pivots here and must later go back through
    /// ReturnCharacter.
    /// </summary>
    public void UpdateGameResult()
    {
        bool bGameClear = true;

        GameResultData o = MonoSingleton<DDPlayer>.instance.m_GameResultData;
        if (o.gameClear)
            MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.CLEAR_);
        else
            MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.GAMEOVER_);

        StageData sData = Singleton<DDGameDataParser>.instance.GetStageData(MonoSingleton<DDGame>.instance.m_iStageID);
        string themeName = Singleton<DDGameDataParser>.instance.levelThemeDataList[(int)MonoSingleton<ThemeInfo>.instance.m_Theme].name;
        // Stage numbers run on across difficulties in blocks of 15, so this offset gives the
        // number within a difficulty. Example: difficulty value 1 and stageNumber 17 display as
        // stage 2.
        int difficultyThemeStageNumber = (int)MonoSingleton<DDGame>.instance.m_Difficulty * 15;
        m_StageTitleLabel.text = GString.Append("{0} {1}-{2}",
            themeName, ((int)sData.theme + 1), sData.stageNumber - difficultyThemeStageNumber);
        // Continuing that example with theme value 0: 0 + 1 + 1 * 3 gives "4-2".
        str_Stage = GString.Append("{0}-{1}", ((int)sData.theme + 1 + (int)MonoSingleton<DDGame>.instance.m_Difficulty * 3), sData.stageNumber - difficultyThemeStageNumber);
        m_ClearSprite.gameObject.SetActive(o.gameClear);
        // bGameClear is always true here, so the game-over sprite shows exactly when the run was
        // not cleared.
        m_GameOverSprite.gameObject.SetActive(!o.gameClear == bGameClear);

        m_GradeWindow.SetActive(true);
        m_ExpWindow.SetActive(true);

        DDGAMERESULT_GRADE gradeID = MonoSingleton<DDGame>.instance.GetGrade(o.clearRate);
        m_ClearGrade = gradeID;
        // Only a cleared run earns stars: S gives 3, A or B 2, C 1; other grades start no star
        // animation, and a failure starts it with 0.
        if (o.gameClear)
        {
            switch (gradeID)
            {
                case DDGAMERESULT_GRADE.Grade_S_: SetGradeStarSpr(3); break;
                case DDGAMERESULT_GRADE.Grade_A_: SetGradeStarSpr(2); break;
                case DDGAMERESULT_GRADE.Grade_B_: SetGradeStarSpr(2); break;
                case DDGAMERESULT_GRADE.Grade_C_: SetGradeStarSpr(1); break;
            }
        }
        else
        {
            SetGradeStarSpr(0);
        }
        // The label shows playTime / 60 before the colon and the remainder, padded to two digits,
        // after it: 125 becomes "2:05".
        int playTimeSecond = o.playTime / 60;
        int playTimeMinute = o.playTime % 60;

        m_ClearTimeLabel.text = GString.Append("{0}:{1:00}", playTimeSecond, playTimeMinute);

        m_FameLabel.text = string.Empty;
        m_NameLabel.text = MonoSingleton<DDPlayer>.instance.m_PlayerInfo.socialName;
        m_PlayerExpLabel.text = string.Format("+ {0}", o.addExp.ToString());
        m_PlayerLevelLabel.text = MonoSingleton<DDPlayer>.instance.m_PlayerInfo.level.ToString();

        DDPlayer p = MonoSingleton<DDPlayer>.instance;

        int pMaxLevel = Singleton<DDGameDataParser>.instance.GetPlayerMaxLevel();

        // Receives the formatted time text, so it must run after the clear-time label is set.
        SendRGA_GameResult(o, gradeID, m_ClearTimeLabel.text);

        // With no level-up, a player at max level gets a full bar and anyone else animates from
        // last to current exp. Otherwise the level-aware SmoothUp also updates the level label and
        // fires _UIEvent_PlayerLevelUp.
        if (!p.isCharacterLevelUp)
        {
            if (p.m_PlayerInfo.level == pMaxLevel)
            {
                m_PlayerExpBar.value = 1.0f;
            }
            else
            {
                UILevelUpData lvld_P = p.levelUpData;
                m_PlayerExpBar.SmoothUp(lvld_P.lastExpValue, lvld_P.currentExpValue, 1.0f, 0.42f);
            }
        }
        else
        {
            UILevelUpData lvld_P = p.levelUpData;
            m_PlayerExpBar.SmoothUp(lvld_P.lastExpValue, lvld_P.currentExpValue,
                1.0f, 0.42f, lvld_P.lastLevel, lvld_P.currentLevel, m_PlayerLevelLabel, new EventDelegate.Callback(_UIEvent_PlayerLevelUp));
        }

        // Three party slots, matching the three pivots, sliders and labels the inspector arrays
        // must hold.
        for (int i = 0; i < 3; ++i)
        {
            DDPlayerCharacter character = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i]);
            // An empty slot hides its slider and level label and leaves m_CharacterSlot[i] null.
            if (character == null)
            {
                m_CharacterExpSlider[i].gameObject.SetActive(false);
                m_CharacterLevelLabel[i].gameObject.SetActive(false);
            }
            else
            {
                m_CharacterExpSlider[i].gameObject.SetActive(true);
                m_CharacterLevelLabel[i].gameObject.SetActive(true);
                m_LevelupSprite[i].gameObject.SetActive(o.isCharacterLevelup[i]);
                // Recorded before reparenting so ReturnCharacter can undo the move even if later
                // steps throw.
                m_CharacterSlot[i] = character;
                character.transform.parent = m_CharacterPivot[i];
                character.transform.localPosition = Vector3.zero;
                character.transform.localRotation = Quaternion.identity;
                character.gameObject.SetActive(true);
                character.StopItemEffect();

                // Animation choice: cleared and alive gives "com_bigsuccess" on level-up, else
                // "com_success". Dead on a clear plays "com_discouraged1"; a failure plays
                // "com_discouraged2".
                if (o.gameClear)
                {
                    if (character.isDead)
                    {
                        character.animation.Play("com_discouraged1");

                        if (o.isCharacterLevelup[i])
                            DelayAni("com_bigsuccess", 2.0f);
                    }
                    else if (o.isCharacterLevelup[i])
                        character.animation.Play("com_bigsuccess");
                    else
                        character.animation.Play("com_success");
                }
                else
                {
                    character.animation.Play("com_discouraged2");

                    if (o.isCharacterLevelup[i])
                        DelayAni("com_bigsuccess", 2.0f);
                }

                m_CharacterLevelLabel[i].text = character.m_iLevel.ToString();

                // Max level depends on the character's grade; at max the slider is full, otherwise
                // it animates with the level-aware overload only when this slot levelled up.
                int ptMaxLevel = Singleton<DDGameDataParser>.instance.GetCharacterMaxLevel( (int)character.m_CharacterInfo.grade );
                if (ptMaxLevel == character.m_iLevel)
                {
                    m_CharacterExpSlider[i].value = 1.0f;
                }
                else
                {
                    UILevelUpData lvld_Pt = character.levelUpData;

                    if (o.isCharacterLevelup[i])
                        m_CharacterExpSlider[i].SmoothUp(lvld_Pt.lastExpValue, lvld_Pt.currentExpValue, 0.7f, 0.3f, lvld_Pt.lastLevel, lvld_Pt.currentLevel, m_CharacterLevelLabel[i], null, 1.5f);
                    else
                        m_CharacterExpSlider[i].SmoothUp(lvld_Pt.lastExpValue, lvld_Pt.currentExpValue, 0.7f, 0.3f, 1.5f);
                }
            }
        }

        // Clears every result button first so only the set chosen below is visible.
        DeactiveAllButton();
        if (o.gameClear)
        {
            m_OKButton.gameObject.SetActive(true);
        }
        else
        {
            // On failure two buttons sit side by side: replay at x = 80, stage select at x = -90.
            Vector3 temp = m_RegameButton.transform.localPosition;
            temp.x = 80;
            m_RegameButton.transform.localPosition = temp;
            m_RegameButton.gameObject.SetActive(true);
            temp = m_ToStageButton.transform.localPosition;
            temp.x = -90f;
            m_ToStageButton.transform.localPosition = temp;
            m_ToStageButton.gameObject.SetActive(true);
        }
    }
#region Delegate Proceesor
    /// <summary>
    /// Reuses the general message box sprite, swapping its atlas and sprite name before the alert.
    /// The child path must match the message box hierarchy or the lookup fails.
    /// </summary>
    private void _UIEvent_PlayerLevelUp()
    {
        UISprite staminaSpr = MonoSingleton<MessageBoxController>.instance.transform.FindChild("Camera2D/Panel_Messagebox/Popup_GeneralMessagebox/Sprite").GetComponent<UISprite>();
        staminaSpr.atlas = Resources.Load<UIAtlas>("Atlas/Network/UI/MenuUI");
        staminaSpr.spriteName = "UI_Image_Ticket_7";

        MonoSingleton<MessageBoxController>.instance.AlertPop("体力回满！", staminaSpr, "等级提升！");//Stamina Full,Level Up!
    }
#endregion
#region Ani

    IEnumerator DelayAni(string strAniName, float fDelay)
    {
        yield return new WaitForSeconds(fDelay);
    }
#endregion
    /// <summary>
    /// Deactivates each borrowed character and reparents it under DDPlayer; null slots are skipped.
    /// </summary>
    void ReturnCharacter()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (m_CharacterSlot[i] == null)
                continue;
            m_CharacterSlot[i].gameObject.SetActive(false);
            m_CharacterSlot[i].transform.parent = MonoSingleton<DDPlayer>.instance.transform;
        }
    }
    public DDPlayerCharacter[] characterList { get { return m_CharacterSlot; } }
    /// <summary>
    /// Characters are returned and the effect pool told of the scene change before the stage
    /// restarts with the current m_iStageID.
    /// </summary>
    void _GameStart()
    {
        ReturnCharacter();
        DDEffectPool.GetEffectPool().SceneChange();
        MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.STAGE_, MonoSingleton<DDGame>.instance.m_iStageID);
    }
    /// <summary>
    /// A failed run reports a retry ("Again") before the one-second delayed restart.
    /// </summary>
    public void Regame()
    {
        if (!MonoSingleton<DDPlayer>.instance.m_GameResultData.gameClear)
        {
            SendRGA_StageFail(false);
        }
        Invoke("_GameStart", 1.0f);
    }
    /// <summary>
    /// At the last stage ID nothing happens. Otherwise the stage ID is raised first, so the delayed
    /// _GameStart launches the next stage.
    /// </summary>
    public void StartNextStage()
    {
        if (Singleton<DDGameDataParser>.instance.GetLastStageID() == MonoSingleton<DDGame>.instance.m_iStageID)
            return;

        MonoSingleton<DDGame>.instance.m_iStageID++;
        Invoke("_GameStart", 1.0f);
    }
    /// <summary>
    /// Predicts the stage GameStart will launch, using the same last-stage check as StartNextStage.
    /// </summary>
    public int startStageID 
    {
        get
        {
            if (m_bGameStart_NextStage && Singleton<DDGameDataParser>.instance.GetLastStageID() != MonoSingleton<DDGame>.instance.m_iStageID )
                return MonoSingleton<DDGame>.instance.m_iStageID + 1;
            else
                return MonoSingleton<DDGame>.instance.m_iStageID;
        }
    }
    /// <summary>
    /// Routes by m_bGameStart_NextStage, which the two item-shop openers set.
    /// </summary>
    public void GameStart()
    {
        if (m_bGameStart_NextStage)
        {
            StartNextStage();
        }
        else
        {
            Regame();
        }
    }

    public void OpenIngameItemShop_Regame()
    {
        m_bGameStart_NextStage = false;

        m_UI_IngameItemShop.gameObject.SetActive(true);
        m_UI_IngameItemShop.GetComponent<UI_IngameItemShop>().OpenIngameItemShop();
    }

    public void OpenInGameItemShop_NextStage()
    {
        m_bGameStart_NextStage = true;

        m_UI_IngameItemShop.gameObject.SetActive(true);
        m_UI_IngameItemShop.GetComponent<UI_IngameItemShop>().OpenIngameItemShop();
    }

    public void EndResultMainScene_SelectStage()
    {

    }
	/// <summary>
	/// Passes both picked equips to the enchant popup's check.
	/// </summary>
	public bool CheckEnchantAble()
	{
		return m_Recommend_Enchant_Popup.CheckEnchantAble(m_GetEquip, m_SecondGetEquip);
	}
    /// <summary>
    /// Characters are returned before leaving. The effect pool is touched only if it exists, and a
    /// failed run reports the exit ("MainMenu").
    /// </summary>
    public void EndGameResultScene()
    {
        ReturnCharacter();
        if(DDEffectPool.isCreate)
            DDEffectPool.GetEffectPool().SceneChange();
        if (!MonoSingleton<DDPlayer>.instance.m_GameResultData.gameClear)
        {
            SendRGA_StageFail(true);
        }
        
        // The loading scene reads this name to know it should go on to the lobby.
        DDGame.m_strLoadLevelName = "Lobby";
        Application.LoadLevel("LoadScene");
        MonoSingleton<DDGame>.instance.m_bMainMenuStageOpen = true;
    }
    /// <summary>
    /// Builds the party and pet names plus where the player went after failing, using the same slot
    /// rules as SendRGA_GameResult.
    /// </summary>
    void SendRGA_StageFail(bool bMainMenu)
    {
        string[] partyCharNames = new string[5];
        DDPlayerCharacter ddPlayerCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0]);
        if (ddPlayerCharacter != null) partyCharNames[0] = ddPlayerCharacter.m_CharacterInfo.name;
        ddPlayerCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1]);
        if (ddPlayerCharacter != null) partyCharNames[1] = ddPlayerCharacter.m_CharacterInfo.name;
        ddPlayerCharacter = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[2]);
        if (ddPlayerCharacter != null) partyCharNames[2] = ddPlayerCharacter.m_CharacterInfo.name;

        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && MonoSingleton<DDGame>.instance.canUsePet)
        {
            partyCharNames[3] = MonoSingleton<DDPlayer>.instance.m_Pet.m_PetInfo.name;
        }
        partyCharNames[4] = bMainMenu ? "MainMenu" : "Again";
    }

    public bool getReward { get { return m_bGetReward; } }
    #region For Reward
    bool m_bGetReward = true;
    /// <summary>
    /// Hides the result buttons and windows, shows the basic reward window and returns characters
    /// before the reward sequence starts.
    /// </summary>
    public void ChangeRewardUI()
    {
        DeactiveAllButton();

        m_GradeWindow.gameObject.SetActive(false);
        m_ExpWindow.gameObject.SetActive(false);
        m_BasicRewardWindow.gameObject.SetActive(true);

        ReturnCharacter();

        UpdateRewardUI();
    }
    /// <summary>
    /// Fills both gold labels from the stage reward and in-game reward coin.
    /// </summary>
    void UpdateRewardUI()
    {
        GameResultData o = MonoSingleton<DDPlayer>.instance.m_GameResultData;

        string gold = "{0} 金币";
        m_BasicRewardGoldLabel.text = GString.Append(gold, o.stageRewardCoin);
        m_ExtraRewardGoldLabel.text = GString.Append(gold, o.ingameRewardCoin);

        // This local is false and hides the getReward property, so ShowReward runs each time.
        bool getReward = false;

        if (!getReward)
        {
            ShowReward();
        }
    }

    public void ShowReward()
    {
        GameResultData o = MonoSingleton<DDPlayer>.instance.m_GameResultData;

        // 보상 생성되면 이펙트 플레이.
        StartCoroutine(ActBoxSwipe());
    }
    /// <summary>
    /// When a reward is due, icons highlight, the boxes mix, icons drop into the boxes and hide.
    /// The boxes then play "Open" backwards to close, and after 1.5 s become clickable. Otherwise
    /// the NPC shows the no-box animation with the inventory-full notice and exit buttons.
    /// </summary>
    IEnumerator ActBoxSwipe()
    {
        if ( m_bGetReward )
        {
            for (int i = 0; i < 3; ++i)
            {
                m_SmallEquipIcon[i].animation.Play("IconHighlight");
            }
            yield return new WaitForSeconds(1.0f);
        }

        m_MixAniPivot.animation.Play("MixBox");
        yield return new WaitForSeconds(1.0f);
        if (m_bGetReward)
        {
            for (int i = 0; i < 3; ++i)
            {
                m_SmallEquipIcon[i].animation.Play("IconInBox");
            }
            yield return new WaitForSeconds(0.3f);
            if (m_bGetReward)
            {
                for (int i = 0; i < 3; ++i)
                {
                    m_SmallEquipIcon[i].gameObject.SetActive(false);
                }
            }
            if (m_bGetReward)
            {
                for (int i = 0; i < 3; ++i)
                {
                    // Speed -1 plays the opening clip in reverse to close the lids; _OnBoxClick
                    // sets it back to 1.
                    m_RewardBox[i].animation["Open"].speed = -1;
                    m_RewardBox[i].animation.Play("Open");
                }
            }
            yield return new WaitForSeconds(1.5f);
            for (int i = 0; i < 3; ++i)
            {
                m_RewardBoxCollider[i].gameObject.SetActive(true);
            }

            // Enabled only after colliders are live, so no click lands mid-animation.
            m_bBoxClickable = true;
            m_SelectRewardButton.gameObject.SetActive(true);
        }
        else
        {
            // 인벤토리 부족해서 장비 상자 얻지 못할때 처리 
            m_NPC.animation.Play("Npc_NoBox");
            m_InventoryFullGameobj.gameObject.SetActive(true);
            m_RegameButton.gameObject.SetActive(true);
            if (!CheckNextStageButtonClose())
            {
                m_NextStageButton.gameObject.SetActive(true);
            }
            m_ToStageButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// True when the current stage ends a difficulty. For each difficulty value from Hardest down
    /// to Normal it tests stage ID (value + 1) * 45, so value 1 matches stage 90.
    /// </summary>
    bool CheckNextStageButtonClose()
    {
        int stageid = MonoSingleton<DDGame>.instance.m_iStageID;
        for (GAME_DIFFICULTY d_ = GAME_DIFFICULTY.Hardest; d_ >= GAME_DIFFICULTY.Normal; --d_)
        {
            if ((int)(d_ + 1) * 45 == stageid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clicks are ignored while boxes are not clickable. In reselect mode, clicking the
    /// first-picked box is ignored, and any other box is only stored for _EndReselectBox instead of
    /// opening.
    /// </summary>
    public void OnBoxClick(int iNumber)
    {
        if(!m_bBoxClickable)
            return;

        if(m_bReselectMode && m_iSelectBoxNumber == iNumber)
            return;

        if (m_bReselectMode)
        {
            m_iReselectBoxNumber = iNumber;
            return;
        }

        _OnBoxClick(iNumber);
    }

    void _BeginReselectBox()
    {
        
    }

    /// <summary>
    /// Loads the second pick into the reselect big icon but keeps it hidden until ActShowSelectItem
    /// reveals it.
    /// </summary>
    public void Ready_ShowBoxItem(Button_Item_Info info)
    {
        m_BigEquipIcon[1].UpdateIcon(info);
        m_BigEquipIcon[1].gameObject.SetActive(false);

       if (info.level != 0)//Only Equip Item
            m_SecondGetEquip = MonoSingleton<DDInventory>.instance.indexInven[info.equipIndex];
    }

    /// <summary>
    /// Opens the box stored by a reselect-mode click, so one must have been stored first.
    /// </summary>
    void _EndReselectBox()
    {
        _OnBoxClick(m_iReselectBoxNumber);
    }

    /// <summary>
    /// Locks clicks, plays the lid forward, shows the shadow and starts the reveal for that box.
    /// </summary>
    void _OnBoxClick(int iNumber)
    {
        m_bBoxClickable = false;
        m_RewardBox[iNumber].animation["Open"].speed = 1;
        m_RewardBox[iNumber].animation.Play("Open");

        SoundListener.Play2D(m_BoxOpenSnd);

        m_ShadowSprite.gameObject.SetActive(true);
        StartCoroutine(ActShowSelectItem(iNumber));
    }

    /// <summary>
    /// Remembers the first pick only outside reselect mode. After 0.5 s it flies the big icon from
    /// the box position to m_vBigIconTarget: index 0 on a first pick, 1 on a reselect. Then come
    /// the celebration effect, NPC animation and exit buttons.
    /// </summary>
    IEnumerator ActShowSelectItem(int iNumber)
    {
        if(!m_bReselectMode)
            m_iSelectBoxNumber = iNumber;

        yield return new WaitForSeconds(0.5f);
        TweenPosition tween = m_BigEquipIcon[ m_bReselectMode ? 1 : 0].GetComponent<TweenPosition>();
        tween.from = m_Box2DPivot[iNumber].transform.localPosition;
        tween.to = m_vBigIconTarget;
        m_BigEquipIcon[m_bReselectMode ? 1 : 0].gameObject.SetActive(true);

        SoundListener.Play2D(m_CelebrationSnd);

        yield return null;
        yield return new WaitForSeconds(0.5f);
        
        string strNPCHappy;
        strNPCHappy = "com_success";
        m_CongEffCaller.Play(m_CongPivot.transform.position);
        m_NPC.animation.Play(strNPCHappy);

        yield return new WaitForSeconds(0.7f);

        m_SelectRewardButton.gameObject.SetActive(false);

        m_RegameButton.gameObject.SetActive(true);
        if (!CheckNextStageButtonClose())
        {
            m_NextStageButton.gameObject.SetActive(true);
        }
        m_ToStageButton.gameObject.SetActive(true);

        Button_Item_Info itemInfo = m_BigEquipIcon[m_bReselectMode ? 1 : 0].GetComponent<Button_ItemIcon>().m_ItemInfo;
        int grade = itemInfo.grade;
        string itemName = itemInfo.itemName;
        string[] strParam = { itemName.Replace("\n", " "), itemInfo.stack.ToString() };

        // The reselect offer appears only after a first pick, so a result allows one paid
        // reselect.
        if (!m_bReselectMode)
        {
            m_ReSelectRewardButton.gameObject.SetActive(true);
            m_ReselectPriceLabel.text = m_iReselectRewardPrice.ToString();
            m_ReselectCurrencyIcon.spriteName = Singleton<DDGameDataParser>.instance.GetCurrencyIconName(m_ReselectRewardCurrency);
        }
    }

    /// <summary>
    /// Refuses when the item count has reached capacity. Otherwise asks DDPlayer to verify payment
    /// of the reselect price in its currency, passing _ShowReselectRewardButton as the callback.
    /// </summary>
    public void ClickReselectRewardButton()
    {
        // 가방인벤토리가 꽉찾을때
        if (MonoSingleton<DDInventory>.instance.capacity <= MonoSingleton<DDInventory>.instance.itemCount)
        {
            MonoSingleton<MessageBoxController>.instance.AlertPop("你的奖励库存已满,\n 接收新的奖励，请使用您已有的奖励.", null);//Item Inventory is Full.\n Please use existing items until you\n receive new rewards again.
            return;
        }
        
        MonoSingleton<DDPlayer>.instance.VerifyPurchase((uint)m_ReselectRewardCurrency, 
            new EventDelegate.Callback(() => { _ShowReselectRewardButton(); }),
            "额外奖励",//Extra Reward
            m_iReselectRewardPrice, null);
    }
    
    /// <summary>
    /// Hides the first reveal and exit buttons and turns on reselect mode. The next box click then
    /// goes through the reselect path of OnBoxClick.
    /// </summary>
    void _ShowReselectRewardButton()
    {
        m_NPC.animation.Play("Npc_Idle");
        m_BigEquipIcon[0].gameObject.SetActive(false);

        m_bBoxClickable = true;
        m_bReselectMode = true;

        m_ShadowSprite.gameObject.SetActive(false);

        m_ReSelectRewardButton.gameObject.SetActive(false);
        m_SelectRewardButton.gameObject.SetActive(true);

        m_RegameButton.gameObject.SetActive(false);
        m_NextStageButton.gameObject.SetActive(false);
        m_ToStageButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the cash shop on its crystal page.
    /// </summary>
    public void NotEnoughCrystal()
    {
        MonoSingleton<MessageBoxController>.instance.m_CashShopUI.UpdateShop(UI_CashShop.ShopType.Crystal);
    }
#endregion
#region Chapter or Rankup
    /// <summary>
    /// Formats a level-up description from the player's social name and current level.
    /// </summary>
    public void Rankup_Share_FB()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["description"] = string.Format("{0} 升级 {1}!", MonoSingleton<DDPlayer>.instance.m_PlayerInfo.socialName, MonoSingleton<DDPlayer>.instance.levelUpData.currentLevel);
    }
    #endregion
    /// <summary>
    /// Hides the six result buttons; the reselect and share buttons are left as they are.
    /// </summary>
    void DeactiveAllButton()
    {
        m_OKButton.gameObject.SetActive(false);
        m_SelectRewardButton.gameObject.SetActive(false);
        m_SelectMoreButton.gameObject.SetActive(false);
        m_RegameButton.gameObject.SetActive(false);
        m_NextStageButton.gameObject.SetActive(false);
        m_ToStageButton.gameObject.SetActive(false);
    }
}
