/*
 * Singleton story page for one character. UpdateInfo stores the character, shows its story text
 * and points every function button at it. It then calls UpdateButton, which picks the single
 * visible button with the same rules as the list entry: join or leave for owned characters, and
 * gold or cash purchase for unowned ones depending on the Item_Shop lock. No lock sprite or
 * description is shown here.
 */
using UnityEngine;

public class UI_CharacterStory : MonoSingleton<UI_CharacterStory>
{
    #region Buttons
    /// <summary>
    /// Indexed by CHARSELECT_BUTTONSTATE_ values, so the entries must follow the enum order.
    /// </summary>
    public UIButton_CharFunc[] m_ButtonList = new UIButton_CharFunc[(int)CHARSELECT_BUTTONSTATE_.COUNT];
    private CHARSELECT_BUTTONSTATE_ m_ButtonState = CHARSELECT_BUTTONSTATE_.BuyCash;
    #endregion

    #region BuyInfo
    public UILabel m_BuyGoldLabel;
    public UILabel m_BuyCashLabel;
    private bool IsUnlock = false;
    private DBConnection m_referenceDB;
    #endregion

    public UILabel m_StoryLabel;
    private DDPlayerCharacter m_Character;

    #region 캐릭터 버튼 업데이트
    public void UpdateButton()
    {
        bool isPurchased = m_Character.isPurchased;
        bool isLeader = false;

        //캐릭터가 있는 경우
        if (isPurchased == true)
        {
            m_ButtonState = CHARSELECT_BUTTONSTATE_.JoinParty;

            // A match in any slot switches the button to LeaveParty; a match in slot 0 also marks
            // the character as leader.
            for (int i = 0; i < MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count; i++)
            {
                if (MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i] == m_Character.m_CharacterInfo.id)
                {
                    m_ButtonState = CHARSELECT_BUTTONSTATE_.LeaveParty;

                    if (i == 0)
                    {
                        isLeader = true;
                    }
                }
            }
        }
        //캐릭터가 없는경우  구매가능
        else
        {
            IsUnlock = GetIsLock();
            // The price record is looked up by character id. The label and price are set only on
            // the button for the chosen currency.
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


        // Every function button is hidden first, so only the one for m_ButtonState remains
        // visible.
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

    /// <summary>
    /// Returns true when the character can be bought with gold. Lock codes other than the two
    /// handled keep it true. The columns are read by position from this SELECT.
    /// </summary>
    private bool GetIsLock()
    {
        bool isOpen = true;

        m_referenceDB = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference);
        SQLiteQuery query = m_referenceDB.GetQuary(string.Format("SELECT lock_code, unlock, description FROM Item_Shop WHERE item_id= {0}", m_Character.m_CharacterInfo.id));

        query.Step();

        string lockCode = query.GetString(0);
        int unlockLevel = query.GetInt32(1);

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

        return isOpen;
    }

    public void UpdateInfo(DDPlayerCharacter character)
    {
        // UpdateButton reads this field, so the character must be stored before the call at the
        // end.
        m_Character = character;

        m_StoryLabel.text = character.m_CharacterInfo.story;

        for (int i = 0; i < m_ButtonList.Length; i++)
        {
            m_ButtonList[i].targetCharacter = character;
        }

        UpdateButton();
    }
    #endregion
}
