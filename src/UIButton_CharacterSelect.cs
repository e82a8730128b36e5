/*
 * Shows one character entry in the character-select list. RegisterCharacter binds the entry and
 * its function buttons to a character. During the menu tutorial, it also hands the buy and join
 * buttons of characters 503 and 502 to the tutorial manager. UpdateInfo fills the portrait, stars,
 * level, stats and skill icons, then calls UpdateButton. UpdateButton uses DDPlayer's ownership,
 * party slots and prices, plus the Item_Shop lock rule read by GetIsLock, to show exactly one of
 * the function buttons.
 */
using UnityEngine;

public class UIButton_CharacterSelect : Actor
{
    private DDPlayerCharacter m_Character;
    private bool IsUnlock = false;

    private DBConnection m_referenceDB;

    private bool IsSetButton = false;

    #region UI
    public UISprite m_PortraitSpr;
    public UISprite[] m_GradeStarSprList;

    public UILabel m_LevelLabel;
    public UILabel m_MaxLevelLabel;
    public UILabel m_AliasLabel;
    public UILabel m_NameLabel;

    public UILabel m_HpLabel;
    public UILabel m_AddHpLabel;
    public UILabel m_AttLabel;
    public UILabel m_AddAttLabel;
    public UILabel m_SkillAttLabel;
    public UILabel m_AddSkillAttLabel;
    public UILabel m_RecoveryLabel;
    public UILabel m_AddRecoveryLabel;

    public UISprite m_SkillSpr;
    public UISprite m_AbilitySpr;

    public SkillToolTip m_SkillToolTip;
    public SkillToolTip m_AbilityToolTip;

    public UISprite m_SelectedSprite;

    public UILabel m_LeaderLabel;
    #endregion

    #region Buttons
    /// <summary>
    /// Indexed by CHARSELECT_BUTTONSTATE_ values, so the entries must follow the enum order and
    /// fill all COUNT positions.
    /// </summary>
    public UIButton_CharFunc[] m_ButtonList = new UIButton_CharFunc[(int)CHARSELECT_BUTTONSTATE_.COUNT];
    private CHARSELECT_BUTTONSTATE_ m_ButtonState = CHARSELECT_BUTTONSTATE_.BuyCash;
    #endregion

    #region Main Button
    public UISprite m_MainButton;
    public UIButton m_Main_ButtonComp;

    /// <summary>
    /// Applied to the main button while the character sits in a party slot; otherwise the button is
    /// white.
    /// </summary>
    private Color m_SelectedColor = new Color(15f / 255f, 60f / 255f, 94f / 255f);
    #endregion

    #region BuyInfo
    public UILabel m_BuyGoldLabel;
    public UILabel m_BuyCashLabel;
    public GameObject LockSprite;
    public UILabel Description;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Cached so UpdateButton can set defaultColor together with the sprite color.
        m_Main_ButtonComp = m_MainButton.GetComponent<UIButton>();
    }

    public void RegisterCharacter(DDPlayerCharacter character)
    {
        m_Character = character;

        // Every function button acts on the same character, whichever one UpdateButton leaves
        // visible.
        for (int i = 0; i < m_ButtonList.Length; i++)
        {
            m_ButtonList[i].targetCharacter = m_Character;
        }

        if (MenuTutorialManager.isCreated == true)
        {
            // IsSetButton makes this handoff happen at most once per entry. Character 503 fills
            // tutorial slot 0 and character 502 fills slot 1.
            if (MenuTutorialManager.instance.IsPlayMenuTutorial == true && IsSetButton == false)
            {
                if (m_Character.m_CharacterInfo.id == 503)
                {
                    MenuTutorialManager.instance.mt_MENU_02_BUY_CHARACTER.Buy_Btn[0] = transform.FindChild("Buttons/Button_BuyGold").gameObject;
                    MenuTutorialManager.instance.mt_MENU_02_BUY_CHARACTER.Join_Btn[0] = transform.FindChild("Buttons/Button_Join").gameObject;
                }
                if (m_Character.m_CharacterInfo.id == 502)
                {
                    MenuTutorialManager.instance.mt_MENU_02_BUY_CHARACTER.Buy_Btn[1] = transform.FindChild("Buttons/Button_BuyGold").gameObject;
                    MenuTutorialManager.instance.mt_MENU_02_BUY_CHARACTER.Join_Btn[1] = transform.FindChild("Buttons/Button_Join").gameObject;
                }

                IsSetButton = true;
            }
        }
    }

    public void UpdateInfo()
    {
        // Stats are refreshed first so the GetFinalStat calls below reflect the current level and
        // equipment.
        m_Character.UpdateStats_OnlyCharacter();

        m_PortraitSpr.spriteName = m_Character.m_CharacterInfo.iconPath;

        for (int i = 0; i < m_GradeStarSprList.Length; ++i)
        {
            // Stars below the grade are shown. For example, grade 3 shows stars 0, 1 and 2 and
            // hides the rest.
            m_GradeStarSprList[i].gameObject.SetActive(i < (int)m_Character.m_CharacterInfo.grade);
        }

        m_LevelLabel.text = m_Character.m_iLevel.ToString();

        m_MaxLevelLabel.text = GString.Append("/{0}", Singleton<DDGameDataParser>.instance.GetCharacterMaxLevel((int)m_Character.m_CharacterInfo.grade));

        m_AliasLabel.text = m_Character.m_CharacterInfo.alias;
        m_NameLabel.text = m_Character.m_CharacterInfo.name;

        m_HpLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Hp).ToString();
        // The bonus label shows final minus base. For example, base 100 and final 130 give "+30";
        // a difference of zero leaves the label empty.
        int hpUpValue = m_Character.GetFinalStat(DDSTAT_.Hp) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Hp);
        m_AddHpLabel.text = hpUpValue == 0 ? string.Empty : GString.Append("+{0}", hpUpValue);

        m_AttLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.MeleeAttack).ToString();
        int attUpValue = m_Character.GetFinalStat(DDSTAT_.MeleeAttack) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.MeleeAttack);
        m_AddAttLabel.text = attUpValue == 0 ? string.Empty : GString.Append("+{0}", attUpValue);

        m_SkillAttLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.SkillAttack).ToString();
        int skillAttUpValue = m_Character.GetFinalStat(DDSTAT_.SkillAttack) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.SkillAttack);
        m_AddSkillAttLabel.text = skillAttUpValue == 0 ? string.Empty : GString.Append("+{0}", skillAttUpValue);

        m_RecoveryLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Recovery).ToString();
        int recoveryValue = m_Character.GetFinalStat(DDSTAT_.Recovery) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Recovery);
        m_AddRecoveryLabel.text = recoveryValue == 0 ? string.Empty : GString.Append("+{0}", recoveryValue);

        if (m_Character.m_Skill != null)
        {
            m_SkillSpr.gameObject.SetActive(true);

            m_SkillSpr.spriteName = m_Character.m_Skill.m_AbilityInfo.iconSpriteName;
            // The tooltip is a format string filled with the skill's statValue.
            m_SkillToolTip.m_Label.text = GString.Append(m_Character.m_Skill.m_AbilityInfo.toolTip, m_Character.m_Skill.m_AbilityInfo.statValue);
        }
        else
        {
            m_SkillSpr.gameObject.SetActive(false);
        }

        if (m_Character.m_SpecifyWeaponSkill != null)
        {
            m_AbilitySpr.gameObject.SetActive(true);

            m_AbilitySpr.spriteName = m_Character.m_SpecifyWeaponSkill.m_AbilityInfo.iconSpriteName;
            m_AbilityToolTip.m_Label.text = GString.Append(m_Character.m_SpecifyWeaponSkill.m_AbilityInfo.toolTip, m_Character.m_SpecifyWeaponSkill.m_AbilityInfo.statValue);
        }
        else if (m_Character.m_CharacterInfo.weaponSkillNumber != 0)
        {
            // Without a weapon-skill object but with a skill number, the icon and tooltip are read
            // straight from Skill_SkillList. The tooltip is used as stored, with no stat value
            // inserted.
            SQLiteQuery specifySkillInfo = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Skill_SkillList WHERE skill_id = {0}", m_Character.m_CharacterInfo.weaponSkillNumber));
            // Step moves to the first matching row, and the reads below assume one exists.
            specifySkillInfo.Step();

            m_AbilitySpr.spriteName = specifySkillInfo.GetString(specifySkillInfo.GetOrdinal("icon_sprite_name"));
            m_AbilityToolTip.m_Label.text = specifySkillInfo.GetString(specifySkillInfo.GetOrdinal("tooltip"));

            specifySkillInfo.Close();
        }
        else
        {
            m_AbilitySpr.gameObject.SetActive(false);
        }

        UpdateButton();
    }
    #region 캐릭터 버튼 업데이트
    /// <summary>
    /// Owned characters get JoinParty, or LeaveParty if their id is in a party slot, and slot 0
    /// marks the leader. Unowned characters get BuyGold when GetIsLock returns true, otherwise
    /// BuyCash, with the matching price put on the label and the button.
    /// </summary>
    public void UpdateButton()
    {
        bool isPurchased = m_Character.isPurchased;
        bool isSelected = false;
        bool isLeader = false;

        if (isPurchased == true)
        {
            m_ButtonState = CHARSELECT_BUTTONSTATE_.JoinParty;
            LockSprite.SetActive(false);

            for (int i = 0; i < MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count; i++)
            {
                if (MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i] == m_Character.m_CharacterInfo.id)
                {
                    m_ButtonState = CHARSELECT_BUTTONSTATE_.LeaveParty;
                    isSelected = true;

                    if (i == 0)
                    {
                        isLeader = true;
                    }

                    // The search stops at the first slot holding this id, so isLeader only
                    // reflects that slot.
                    break;
                }
            }
        }
        else
        {
            IsUnlock = GetIsLock();
            // The price record is looked up by character id.
            DDBuyCharacterInfo buyCharInfo = MonoSingleton<DDPlayer>.instance.m_BuyCharInfo_List[m_Character.m_CharacterInfo.id];

            if (IsUnlock == true)
            {
                m_ButtonState = CHARSELECT_BUTTONSTATE_.BuyGold;
                m_BuyGoldLabel.text = buyCharInfo.buyCoin.ToString();
                m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.BuyGold].buyPay = buyCharInfo.buyCoin;
            }
            else
            {
                m_ButtonState = CHARSELECT_BUTTONSTATE_.BuyCash;
                m_BuyCashLabel.text = buyCharInfo.buyCash.ToString();
                m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.BuyCash].buyPay = buyCharInfo.buyCash;
            }
        }

        m_SelectedSprite.gameObject.SetActive(isSelected);
        m_LeaderLabel.gameObject.SetActive(isLeader);


        m_MainButton.color = isSelected == true ? m_SelectedColor : Color.white;
        // defaultColor is kept in step with the sprite so the button's hover and press transitions
        // return to the selected or white color.
        m_Main_ButtonComp.defaultColor = m_MainButton.color;

        // Every function button is hidden first, so only the one for m_ButtonState is visible
        // afterwards.
        for (int i = 0; i < (int)CHARSELECT_BUTTONSTATE_.COUNT; i++)
        {
            if (m_ButtonList[i].gameObject.activeSelf == false)
                continue;

            m_ButtonList[i].gameObject.SetActive(false);
        }

        if (isLeader == true)
        {
            m_ButtonList[(int)m_ButtonState].leaderCharacter = true;
        }
        else
        {
            m_ButtonList[(int)m_ButtonState].leaderCharacter = false;
        }

        m_ButtonList[(int)m_ButtonState].gameObject.SetActive(true);
    }

    
    //캐릭터 해금여부 타입
    private bool GetIsLock()
    {
        // Starts open, so any lock code other than the two handled below, including an empty one,
        // leaves the character buyable with gold.
        bool isOpen = true;

        m_referenceDB = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference);
        // The columns are read by position, 0 to 2, so their order in this SELECT must not change.
        SQLiteQuery query = m_referenceDB.GetQuary(string.Format("SELECT lock_code, unlock, description FROM Item_Shop WHERE item_id= {0}", m_Character.m_CharacterInfo.id));

        query.Step();

        // For example, lock_code "PlayerLevel" with unlock 10 and a player at level 7 keeps the
        // character locked, and the description is shown.
        string lockCode = query.GetString(0);
        int unlockLevel = query.GetInt32(1);

        string message = query.GetString(2);


        query.Close();


        switch (lockCode)
        {
            case "PlayerLevel":
                if (MonoSingleton<DDPlayer>.instance.m_PlayerInfo.level < unlockLevel)
                {
                    isOpen = false;
                }
                break;
            case "StoryLevel":
                if (MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel < unlockLevel)
                {
                    isOpen = false;
                }
                break;
        }

        // Besides returning the result, this sets the lock sprite and the description text on the
        // entry.
        if (isOpen == false)
        {
            Description.text = message;
            LockSprite.SetActive(true);
        }
        else
        {
            LockSprite.SetActive(false);
        }

        return isOpen;
    }

    public void ClickInfoButton()
    {
        // Activates the shared detail panel, which then points its camera at this character and
        // fills its labels.
        UI_CharacterInfo.instance.gameObject.SetActive(true);
        UI_CharacterInfo.instance.UpdateInfo(m_Character);
    }
    #endregion
}
