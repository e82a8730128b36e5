/*
 * Fills a row of buff-icon buttons for a character, left to right. The checked in-game consumable
 * items come first, then a boost item icon read from the reference database. For each ability with
 * a visible icon, it records whether an ability of the same skill type came earlier. _ChangeIcon
 * hides the row with an animation if it is showing, waits, rebuilds it through _UpdateIcon and
 * shows it again, with m_bHide tracking the state. Start calls UpdateIcon for the active character
 * except in PVP mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PROTOCOL.GAME;

public class UI_BuffIcon : MonoSingleton<UI_BuffIcon>
{
    public Button_IngameSkill[] m_ButtonList;
    List<DDAbility> m_SortAbilList = new List<DDAbility>();
    List<SortAbilIconData> m_SortAbilIconData_List = new List<SortAbilIconData>();
    
    bool              m_bHide = true;


    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        if (MonoSingleton<DDGame>.instance.m_GameMode != DDGAMEMODE.PVP_)
        {
            UpdateIcon(DDPartySystem.system.activeCharacter);
        }
    }

    public void UpdateIcon(DDPlayerCharacter character)
    {
    }

    /// <summary>
    /// Returns the position in m_SortAbilList of the first ability with the same skillTypeID, or -1
    /// when none matches. Only the skill type is compared, not the ability object.
    /// </summary>
    int _CheckSameAbility(DDAbility ability)
    {
        for (int i = 0; i < m_SortAbilList.Count; i++)
        {
            if (m_SortAbilList[i].m_AbilityInfo.skillTypeID == ability.m_AbilityInfo.skillTypeID)
            {
                return i;
            }
        }

        return -1;
    }

    void _UpdateIcon(DDPlayerCharacter character)
    {
        m_SortAbilList.Clear();
        m_SortAbilIconData_List.Clear();

        int iIndex = 0;
        // Buttons are filled without gaps because iIndex advances only for checked items. If two
        // consumables are checked they take buttons 0 and 1, and a boost item, if any, takes
        // button 2.
        for (DD_INGAME_CONSUME_ITEM ii = DD_INGAME_CONSUME_ITEM.HEALTH_UP_; ii < DD_INGAME_CONSUME_ITEM.TOTAL; ii++)
        {
            bool bCheck = UI_IngameItemShop.GetCheckConsumeItem(ii);
            if (bCheck)
            {
                m_ButtonList[iIndex++].UpdateIcon( UI_IngameItemShop.GetCheckConsumeItemIcon(ii) );
            }
        }

        // A boostItemID of 0 means there is no boost item; otherwise that item's icon_name is read
        // from the first row of Item_ItemList.
        if (MonoSingleton<DDPlayer>.instance.boostItemID != 0)
        {
            SQLiteQuery sqlQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(string.Format("SELECT icon_name FROM Item_ItemList WHERE item_id={0}", MonoSingleton<DDPlayer>.instance.boostItemID));
            sqlQuery.Step();
            m_ButtonList[iIndex++].UpdateIcon(sqlQuery.GetString(0));
            sqlQuery.Close();
        }

        List<DDAbility> abilityList = character.abilityManager.nonUniqueSkillList;
        for (int ii = 0; ii < abilityList.Count; ii++)
        {
            if (!abilityList[ii].m_AbilityInfo.showIcon)
                continue;

            if (abilityList[ii].m_AbilityInfo.skillTypeID == 0)
                continue;

            // The duplicate check runs before the current ability is added, so the first ability
            // of each skill type gets -1. A match at list position 2 with 3 item buttons before it
            // is stored as 5, which offsets it past the item buttons.
            int iSameIndex = _CheckSameAbility(abilityList[ii]);

            if (iSameIndex != -1)
                iSameIndex += iIndex;

            SortAbilIconData abilIconData = new SortAbilIconData();
            abilIconData.presence = iSameIndex == -1 ? false : true;
            abilIconData.index = iSameIndex;

            m_SortAbilIconData_List.Add(abilIconData);
            m_SortAbilList.Add(abilityList[ii]);
        }
    }

    IEnumerator _ChangeIcon(DDPlayerCharacter character)
    {
        // m_bHide starts true, so the first call skips the hide animation and waits only the fixed
        // 0.2 seconds.
        if (!m_bHide)
        {
            animation.Play("HideBuffIcon");
            yield return new WaitForSeconds(animation["HideBuffIcon"].length);
            m_bHide = true;
        }

        yield return new WaitForSeconds(0.2f);
        _UpdateIcon(character);
        animation.Play("ShowBuffIcon");
        m_bHide = false;
    }
}
