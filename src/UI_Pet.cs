/*
 * Fills a pet book panel. The panel has a scroll list with one button per pet ID and a detail area
 * for the selected pet: icon, class, grade, level, gathered copies, descriptions, upgrade price
 * and an equip toggle. CalculatePosition picks a starting selection and scroll position, and must
 * run before OnEnable, which refreshes every button from DDGameDataParser and draws the selection
 * through UpdatePetInfo. The selected button, its number and the scroll state are static, so they
 * survive closing and reopening the panel. Upgrade and equip clicks change player or pet data and
 * then redraw through _EndProcess.
 */
using UnityEngine;


using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Pet : MonoSingleton<UI_Pet>
{

    //This script loads pet information in to the panel

    //ScrollView
    public UIScrollView m_PetScrollView;
    /// <summary>
    /// Fetched lazily in CalculatePosition; OnDisable also reads it.
    /// </summary>
    UIPanel m_ScrollViewPanel;

    //Buttons
    public Button_Pet[] m_ButtonList;

    /// <summary>
    /// Static so the selection is kept across closing and reopening; while it is null,
    /// CalculatePosition recomputes both the selection and the scroll state.
    /// </summary>
    static Button_Pet m_SelectedButton;

    /// <summary>
    /// Saved by OnDisable and applied by CalculatePosition, so the list reopens where it was left.
    /// </summary>
    static Vector3 m_vScrollViewPos;

    static Vector2 m_vScrollViewOffset;

    /// <summary>
    /// 1-based pet number of the selection; -1 until CalculatePosition or UpdatePetInfo sets it.
    /// </summary>
    static int m_iSelectedPetNumber = -1;

    //IDLabel
    public UISprite m_SprUnknown;
    public UILabel m_PetIDLabel;

    //Info
    public UISprite m_IconSprite;

    public UILabel m_PetNameLabel;
    public UISprite m_ClassSprite;
    public UILabel m_ClassLabel;
    public UISprite m_GradeSpr;
    public UILabel m_LevelLabel;
    public UILabel m_StackLabel;

    public UISprite[] m_StackSprites;
    public Transform m_StackSpritesPivot;

    public UISprite m_EquipSprite;

    //Description
    public UILabel m_CatchDescriptionLabel;
    public UILabel m_AttackDescriptionLabel;
    public UILabel m_ComboAttackDescriptionLabel;

    //Upgrade
    public UISprite m_UpgradeCurrencyIcon;
    public UILabel m_PriceLabel;

    public UISprite m_UseButtonSprite;

    public UILabel m_UseButtonLabel;
    public UITweener m_LevelUpTweener;

    DDPetInfo m_PetInfo;

    CurrencyType m_UpgradeCurrency = CurrencyType.Gold;
    /// <summary>
    /// Cost and currency cached by the last UpdatePetInfo that showed a price; ClickUpgradeButton
    /// spends these values.
    /// </summary>
    ObscuredInt m_iUpgradeCost;

    /// <summary>
    /// Set by UpdatePetInfo; decides whether ClickUseButton takes the pet off or equips it.
    /// </summary>
    bool m_bEquiped;



    protected override void Awake()
    {
    }

    /// <summary>
    /// Returns a 0-based button index and sets m_SelectedButton; pet IDs are 1-based, so the index
    /// is ID - 1. Priority goes to the equipped pet, then the highest ID with checkNew, then the
    /// first pet with the strictly highest level above 0, then button 0. Example: levels 3, 5, 5
    /// for IDs 1 to 3 and no new pets gives ID 2, index 1.
    /// </summary>
    int _SetSelectedButton()
    {
        if (MonoSingleton<DDPlayer>.instance.m_Pet != null)
        {
            int iSelectedPetID = MonoSingleton<DDPlayer>.instance.m_Pet.m_PetInfo.petID;
            m_SelectedButton = m_ButtonList[iSelectedPetID - 1];
            return iSelectedPetID - 1;
        }

        int iMaxPetList = m_ButtonList.Length;
        int iNewID = 0;
        int iSelectedPetNumber = 0;
        int iMaxInfoLevel = 0;

        for(int i = 1; i <= iMaxPetList; i++)
        {
            DDPetInfo petInfo = Singleton<DDGameDataParser>.instance.GetPetInfo_PetID(i);

            if(petInfo == null)
            {
                continue;
            }

            if(petInfo.checkNew == true)
            {
                iNewID = i;
            }

            if(petInfo.level > iMaxInfoLevel)
            {
                iMaxInfoLevel = petInfo.level;
                iSelectedPetNumber = i;
            }
        }

        if(iNewID != 0)
        {
            m_SelectedButton = m_ButtonList[iNewID - 1];
            return iNewID - 1;
        }

        if(iSelectedPetNumber != 0)
        {
            m_SelectedButton = m_ButtonList[iSelectedPetNumber - 1];
            return iSelectedPetNumber - 1;
        }

        m_SelectedButton = m_ButtonList[0];
        return 0;
    }
    public void CalculatePosition()
    {
        // Cached here because OnDisable needs the panel too.
        if(m_ScrollViewPanel == null)
        {
            m_ScrollViewPanel = m_PetScrollView.GetComponent<UIPanel>();
        }

        if (m_SelectedButton == null)
        {
            int iSelectedPetNumber = _SetSelectedButton();

            m_iSelectedPetNumber = iSelectedPetNumber + 1;

            // Rows hold four buttons. Index 9 gives 9 / 4 = 2, minus 1 = 1, so position y is 27 +
            // 130 = 157 and clip offset y is 41 - 130 = -89. Indices 0 to 7 all end at step 0, and
            // a raw step of 7 is held at 6 before the minus one.
            int iStep = iSelectedPetNumber / 4;

            if (iStep == 0)
            {
                iStep = 1;
            }
            else if (iStep == 7)
            {
                iStep = 6;

            }

            iStep = iStep - 1;

            float fOffset = 130.0f;

            Vector3 vOffset = new Vector3(0.0f, fOffset, 0.0f);

            Vector2 vOffset2 = new Vector2(0.0f, fOffset);

            m_vScrollViewPos = new Vector3(0.0f, 27.0f, 0.0f) + (iStep * vOffset);

            m_vScrollViewOffset = new Vector2(0.0f, 41.0f) - (iStep * vOffset2);

        }

        // Position and clip offset move by the same amount with opposite signs, which is how a
        // scrolled panel is stored; UpdatePosition then refreshes the scroll view.
        m_PetScrollView.transform.localPosition = m_vScrollViewPos;
        m_ScrollViewPanel.clipOffset = m_vScrollViewOffset;

        m_PetScrollView.UpdatePosition();
    }

    /// <summary>
    /// Needs m_SelectedButton set and m_iSelectedPetNumber at least 1, so CalculatePosition must
    /// run before the panel is first enabled.
    /// </summary>
    void OnEnable()
    {

        UpdateButtons();
        UpdatePetInfo(m_iSelectedPetNumber, m_SelectedButton.petInfo);

    }

    void OnDisable()
    {

        // Stores the current scroll so that the next CalculatePosition restores it instead of
        // recomputing.
        m_vScrollViewOffset = m_ScrollViewPanel.clipOffset;
        m_vScrollViewPos = m_PetScrollView.transform.localPosition;

    }

    public void UpdateButtons()
    {

        int iMaxPetList = m_ButtonList.Length;

        // Pet IDs run from 1 to the button count; button i - 1 gets pet i's info, which may be
        // null.
        for (int i = 1; i <= iMaxPetList; i++)
        {
            m_ButtonList[i - 1].UpdateIcon(i, Singleton<DDGameDataParser>.instance.GetPetInfo_PetID(i));
        }

    }

    /// <summary>
    /// Draws one pet and moves the highlight from the old button to the one for iPetNumber
    /// (1-based). A null pet or level 0 counts as not owned and gets the placeholder view.
    /// </summary>
    public void UpdatePetInfo(int iPetNumber, DDPetInfo petInfo)
    {
        m_PetInfo = petInfo;

        if (m_SelectedButton != null)
        {
            m_SelectedButton.m_SelectSpr.gameObject.SetActive(false);
        }

        m_SelectedButton = m_ButtonList[iPetNumber - 1];

        m_SelectedButton.m_SelectSpr.gameObject.SetActive(true);
        m_iSelectedPetNumber = iPetNumber;

        if (petInfo == null || petInfo.level == 0)
        {
            // Without data, the button's stored temporary name is shown.
            string sPetName = petInfo != null ? petInfo.name : m_SelectedButton.m_strTempPetName;

            UpdateEmptyPetInfo(iPetNumber, sPetName);

            return;
        }

        m_SprUnknown.gameObject.SetActive(false);
        m_IconSprite.gameObject.SetActive(true);
        m_IconSprite.spriteName = petInfo.iconSpriteName;
        m_PetIDLabel.text = GString.Append("No. {0:000}", iPetNumber);
        m_PetNameLabel.text = petInfo.name;

        m_ClassLabel.gameObject.SetActive(true);
        m_ClassSprite.gameObject.SetActive(true);

        // Classes other than these two keep the previous label text and sprite.
        switch (petInfo.petClass)
        {
            case PETCLASS_.Attacker_:
                m_ClassLabel.text = "攻击类型";
                m_ClassSprite.spriteName = "UI_Icon_Iteminfo_PetWarrior";
                break;
            case PETCLASS_.Helper_:
                m_ClassLabel.text = "辅助";
                m_ClassSprite.spriteName = "UI_Icon_Iteminfo_PetHelper";
                break;
        }

        m_LevelLabel.gameObject.SetActive(true);
        m_LevelLabel.text = petInfo.level.ToString();

        bool bEquiped = false;
        // Equipped means the player's current pet holds this same info object, compared by
        // reference.
        if (MonoSingleton<DDPlayer>.instance.m_Pet != null && 
             MonoSingleton<DDPlayer>.instance.m_Pet.m_PetInfo == petInfo)
        {
            bEquiped = true;
        }

        m_EquipSprite.gameObject.SetActive(bEquiped);

        if (petInfo.upgradeStack != 0)
        {
            m_StackLabel.gameObject.SetActive(true);
            m_StackSpritesPivot.gameObject.SetActive(true);

            // One sprite per gathered copy: with upgradeStack 2 and five sprites, sprites 0 and 1
            // show the pet's icon and the rest are hidden.
            for (int i = 0; i < m_StackSprites.Length; i++)
            {
                m_StackSprites[i].gameObject.SetActive(i < petInfo.upgradeStack);

                if (i < petInfo.upgradeStack)
                {
                    m_StackSprites[i].spriteName = petInfo.iconSpriteName;
                }
            }
        }
        else
        {
            // The count label stays visible and reads 0 while the sprite row is hidden.
            m_StackLabel.gameObject.SetActive(true);
            m_StackSpritesPivot.gameObject.SetActive(false);
        }
      
        m_StackLabel.text = petInfo.upgradeStack.ToString();

        m_CatchDescriptionLabel.text = petInfo.catchDescription;
        m_AttackDescriptionLabel.text = GString.Append(petInfo.attackDescription, petInfo.finalStat, petInfo.finalActCycle);
        m_ComboAttackDescriptionLabel.text = GString.Append(petInfo.comboAttackDescription, petInfo.finalStat, petInfo.finalActCycle);

        m_UseButtonSprite.gameObject.SetActive(true);
        m_UseButtonLabel.text = bEquiped ? "卸下宠物" : "装备宠物";


        DDPetUpgradeInfo upgradeInfo = Singleton<DDGameDataParser>.instance.GetPetUpgradeInfo(petInfo.grade, petInfo.level);
        // No price at level 9 or with no copies, the same test ClickUpgradeButton uses before
        // spending.
        if (petInfo.level == 9 || petInfo.upgradeStack == 0)
        {
            m_PriceLabel.gameObject.SetActive(false);
        }
        else
        {
            m_PriceLabel.gameObject.SetActive(true);
            m_LevelUpTweener.PlayForward();
            m_iUpgradeCost = upgradeInfo.upgradeCost;
            m_UpgradeCurrency = upgradeInfo.currency;
            m_PriceLabel.text = m_iUpgradeCost.ToString();
            m_UpgradeCurrencyIcon.spriteName = Singleton<DDGameDataParser>.instance.GetCurrencyIconName(m_UpgradeCurrency);
        }

        m_bEquiped = bEquiped;

        m_GradeSpr.gameObject.SetActive(true);

        // grade is an int compared with PETGRADE_ values; other grades keep the previous sprite
        // name.
        switch (petInfo.grade)
        {
            case (int)PETGRADE_.Normal_:
                m_GradeSpr.spriteName = "UI_Icon_Normal";
                break;
            case (int)PETGRADE_.Rare_:
                m_GradeSpr.spriteName = "UI_Icon_Rare";
                break;
        }
    }

    /// <summary>
    /// Only when the price shows (a copy gathered, below level 9): asks to pay it, and OK spends
    /// the price and one copy for a level, then plays the upgrade scene before the book refreshes.
    /// </summary>
    public void ClickUpgradeButton()
    {
        if (m_PetInfo == null || m_PetInfo.level == 0 || m_PetInfo.level == 9 || m_PetInfo.upgradeStack == 0)
            return;

        // The currency goes in as a uint along with the pet name, cost and icon; the delegate
        // holds the work done on OK.
        MonoSingleton<DDPlayer>.instance.VerifyPurchase((uint)m_UpgradeCurrency, delegate
        {
            // Spends the cost and currency cached by the last UpdatePetInfo for this pet.
            MonoSingleton<DDPlayer>.instance.SubtractResources(m_UpgradeCurrency, m_iUpgradeCost);
            m_PetInfo.level++;
            m_PetInfo.upgradeStack--;
            // Stats are recomputed after the level changes, before the upgrade scene shows the
            // pet.
            m_PetInfo.UpdateStatRate();
            Acting_PetUpgrade.StartPetUpgradeAct(m_PetInfo, _EndProcess);
        }, m_PetInfo.name, m_iUpgradeCost, m_IconSprite);
    }

    public void ClickUseButton()
    {
        if (m_bEquiped)
            _BeginRemove();
        else
            _BeginMount();
    }

    void _BeginMount()
    {
        // MountPet takes the pet's global ID, not its 1-based book number.
        MonoSingleton<DDPlayer>.instance.MountPet(m_PetInfo.globalID);
        _EndProcess();
    }

    void _BeginRemove()
    {
        // 0 is passed in place of an ID to take the pet off.
        MonoSingleton<DDPlayer>.instance.MountPet(0);
        _EndProcess();
    }


    /// <summary>
    /// Redraws every button and the same selection, so the equip mark and the use label follow the
    /// new state.
    /// </summary>
    void _EndProcess()
    {
        UpdateButtons();
        UpdatePetInfo(m_iSelectedPetNumber, m_PetInfo);
    }

    /// <summary>
    /// Placeholder view for a pet not owned. It shows the unknown sprite, number and name, and
    /// hides level, class, grade, copies, price and the use button so it cannot be clicked.
    /// </summary>
    public void UpdateEmptyPetInfo(int iPetNumber, string strTempPetName)
    {
        m_SprUnknown.gameObject.SetActive(true);
        m_IconSprite.gameObject.SetActive(false);
        m_PetIDLabel.text = GString.Append("No. {0:000}", iPetNumber);
        m_PetNameLabel.text = strTempPetName; ;

        m_ClassSprite.gameObject.SetActive(false);
        m_ClassLabel.gameObject.SetActive(false);

        m_GradeSpr.gameObject.SetActive(false);
        m_LevelLabel.gameObject.SetActive(false);
        m_StackLabel.gameObject.SetActive(false);
        m_StackSpritesPivot.gameObject.SetActive(false);
        m_EquipSprite.gameObject.SetActive(false);

        m_CatchDescriptionLabel.text = "???";
        m_AttackDescriptionLabel.text = string.Empty;
        m_ComboAttackDescriptionLabel.text = "???";

        m_PriceLabel.gameObject.SetActive(false);

        m_UseButtonSprite.gameObject.SetActive(false);

    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

}
