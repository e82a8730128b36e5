/*
 * Drives the quest screen: a tab bar picks one of four quest lists kept by the DDPlayer singleton,
 * and a grid of pooled Button_Quest rows is rebuilt for that tab. The rows are ordered with
 * claimable uncleared quests first, then the other uncleared ones, then cleared ones. Opening runs
 * through a coroutine on the player that waits for a ready flag, then shows the screen and builds
 * the list. Get-all collects the ready quest ids, has each matching row claim its reward, and
 * counts the EndReward calls so that the list is rebuilt once, after the last claim. Icon names
 * and popup rules are read from the Item_ItemList table of the reference database.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UI_Quest : MonoSingleton<UI_Quest>
{
    public enum MailItemType { Point, Gacha, Equipment, Booster, ItemType_Max }
 
	/// <summary>
	/// Pool from which every quest row is spawned under the grid; ClearQuestButton calls OnDeactive
	/// on each row before a rebuild spawns new ones.
	/// </summary>
	private IObjectPool m_QuestItem;
    public delegate void completeFunc();

    public string str_GoldSprite;
    public string str_CrystalSprite;
    public string str_BatterySprite;

    /// <summary>
    /// Fills the three sprite-name fields once from Item_ItemList by item id. Each query is stepped
    /// to its first row and closed before the next one is opened, and base.Awake runs first so the
    /// singleton setup comes before any of this.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_QuestItem = ObjectSpawner.GetObjectPool("Button_Quest");

		SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT icon_name FROM Item_ItemList WHERE item_id=2")); 
		query.Step();
		str_GoldSprite = query.GetString(0);
		query.Close();
		
		query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT icon_name FROM Item_ItemList WHERE item_id=3"));
		query.Step();
		str_CrystalSprite = query.GetString(0);
		query.Close();
		
		query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT icon_name FROM Item_ItemList WHERE item_id=5"));
		query.Step();
		str_BatterySprite = query.GetString(0);
		query.Close();
    }

    /// <summary>
    /// Only hides the screen; OpenQuest shows it again after its wait.
    /// </summary>
    public void Close()
    {
        this.gameObject.SetActive(false);
    }


    //button sprite referance
    public UISprite m_EventTapSprite;
    public UISprite m_BattleTapSprite;
    public UISprite m_CollectionTapSprite;
    public UISprite m_CommunityTapSprite;

    UIButton m_EventTapButton;
    UIButton m_BattleTapButton;
    UIButton m_CollectionTapButton;
    UIButton m_CommunityTapButton;

    /// <summary>
    /// Set on the first call, so the four GetComponent lookups run only once, the first time a tab
    /// is drawn.
    /// </summary>
    bool m_bGetTapButton = false;

    void _GetButtonComponent()
    {
        if (m_bGetTapButton) return;

        m_bGetTapButton = true;

        m_EventTapButton = m_EventTapSprite.GetComponent<UIButton>();
        m_BattleTapButton = m_BattleTapSprite.GetComponent<UIButton>();
        m_CollectionTapButton = m_CollectionTapSprite.GetComponent<UIButton>();
        m_CommunityTapButton = m_CommunityTapSprite.GetComponent<UIButton>();
    }

    /* UI_Quest UI */
    public enum QuestTap { Event, Battle, Collection, Community, Tap_Max };
    /// <summary>
    /// The cleared pass in UpdateQuestList compares this value with each quest's Type, so a cleared
    /// quest shows under the tab whose value equals its Type.
    /// </summary>
    public QuestTap m_QuestType;

    /// <summary>
    /// Selecting a tab both redraws the tab sprites and rebuilds the list; the parameterless
    /// UpdateQuestList also resets the scroll bar.
    /// </summary>
    public void ClickTapButton( QuestTap quetType )
    {
        m_QuestType = quetType;
        _UpdateTapSprite();
        UpdateQuestList();
    }

    /// <summary>
    /// The chosen tab gets the "_1" sprite and the others get "_0". normalSprite is set along with
    /// spriteName because NGUI's UIButton puts normalSprite back when it leaves its hover or
    /// pressed state, which would otherwise undo the highlight. Tap_Max falls to default and
    /// changes nothing.
    /// </summary>
    void _UpdateTapSprite()
    {
        _GetButtonComponent();

        switch (m_QuestType)
        {
            case QuestTap.Event:
                m_EventTapSprite.spriteName = "A_UI_Button_overroll_1";
                m_BattleTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_CollectionTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_CommunityTapSprite.spriteName = "A_UI_Button_overroll_0";

                m_EventTapButton.normalSprite = "A_UI_Button_overroll_1";
                m_BattleTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_CollectionTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_CommunityTapButton.normalSprite = "A_UI_Button_overroll_0";
                break;
            case QuestTap.Battle:
                m_EventTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_BattleTapSprite.spriteName = "A_UI_Button_overroll_1";
                m_CollectionTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_CommunityTapSprite.spriteName = "A_UI_Button_overroll_0";

                m_EventTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_BattleTapButton.normalSprite = "A_UI_Button_overroll_1";
                m_CollectionTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_CommunityTapButton.normalSprite = "A_UI_Button_overroll_0";
                break;
            case QuestTap.Collection:
                m_EventTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_BattleTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_CollectionTapSprite.spriteName = "A_UI_Button_overroll_1";
                m_CommunityTapSprite.spriteName = "A_UI_Button_overroll_0";

                m_EventTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_BattleTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_CollectionTapButton.normalSprite = "A_UI_Button_overroll_1";
                m_CommunityTapButton.normalSprite = "A_UI_Button_overroll_0";
                break;
            case QuestTap.Community:
                m_EventTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_BattleTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_CollectionTapSprite.spriteName = "A_UI_Button_overroll_0";
                m_CommunityTapSprite.spriteName = "A_UI_Button_overroll_1";

                m_EventTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_BattleTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_CollectionTapButton.normalSprite = "A_UI_Button_overroll_0";
                m_CommunityTapButton.normalSprite = "A_UI_Button_overroll_1";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Parameterless wrappers around ClickTapButton, one for each tab.
    /// </summary>
    public void ClickEventTap()
    {
        ClickTapButton(QuestTap.Event);
    }
    public void ClickBattleTap()
    {
        ClickTapButton(QuestTap.Battle);
    }
    public void ClickCollectionTap()
    {
        ClickTapButton(QuestTap.Collection);
    }
    public void ClickCommunityTap()
    {
        ClickTapButton(QuestTap.Community);
    }

    public GameObject m_GetAllButtonPivot;

    /// <summary>
    /// Guards OpenQuest against a second open while the first one is still waiting.
    /// </summary>
    private bool m_bOpenQuest = false;
    /// <summary>
    /// Polled each frame by _OpenQuest and set by _EndProcessQuest.
    /// </summary>
    bool m_bRecieveMailOK;

    /// <summary>
    /// Order matters here. StartCoroutine runs _OpenQuest up to its first yield at once, setting
    /// m_bOpenQuest and clearing m_bRecieveMailOK, and only then does _BeginGetQuest set that flag.
    /// Called the other way round, the coroutine would clear the flag after it was set and wait
    /// forever. Because the flag is set in the same frame, the screen shows on the next frame.
    /// </summary>
    public void OpenQuest()
    {
        if (m_bOpenQuest)
            return;

        // The screen is closed (inactive) and cannot run the wait itself; the player, who holds
        // the quests, runs it.
        MonoSingleton<DDPlayer>.instance.StartCoroutine(_OpenQuest());
        _BeginGetQuest();
    }    

    /// <summary>
    /// m_bOpenQuest is cleared only after the list is built, so a repeat OpenQuest during the wait
    /// is ignored.
    /// </summary>
    IEnumerator _OpenQuest()
    {
        m_bOpenQuest = true;

        m_bRecieveMailOK = false;
        while (!m_bRecieveMailOK)
        {
            yield return null;
        }

        this.gameObject.SetActive(true);

        UpdateQuestList();

        m_bOpenQuest = false;
    }

    public UIScrollBar m_ScrollBar;
    public UIScrollView m_ScrollView;
    public UIGrid m_GridPivot;
    public UIPanel m_Panel;
    public UILabel m_EmptyLabel;

    /// <summary>
    /// Rows on screen for the current tab, in display order; ClickGetAll reads it, and every
    /// rebuild empties and refills it.
    /// </summary>
    List<Button_Quest> m_UseQuestButton_List = new List<Button_Quest>();

    /// <summary>
    /// The list is emptied after the deactivation loop, so a later rebuild cannot deactivate the
    /// same row again.
    /// </summary>
    void ClearQuestButton()
    {
        for (int i = 0; i < m_UseQuestButton_List.Count; i++)
        {
            m_UseQuestButton_List[i].OnDeactive();
        }
        m_UseQuestButton_List.Clear();
    }


    public void UpdateQuestList()
    {
        UpdateQuestList(true);
    }

    /// <summary>
    /// Ids claimed by the running get-all; null until the first get-all, and emptied by EndReward
    /// once the last claim ends.
    /// </summary>
    List<uint> _questIds;    
    /// <summary>
    /// Rebuilds the id list from scratch, taking only buttons whose IsReward is true, and claims
    /// the ready ones.
    /// </summary>
    public void ClickGetAll()
    {
        _questIds = new List<uint>();
        // A row's own IsReward gives the first cut; the RemoveAll below checks the same flag again
        // against the player's quest data.
        for (int i = 0; i < m_UseQuestButton_List.Count; i++)
        {
            if (m_UseQuestButton_List[i].IsReward == true)
            {
                _questIds.Add(m_UseQuestButton_List[i].m_ID);
                CLogger.Log("quest ID = " + m_UseQuestButton_List[i].m_ID);
            }
        }

        // A row offers its reward until its quest is cleared; only the quests the player has
        // ready are claimed, each by its own row, whose claim ends in EndReward here.
        _questIds.RemoveAll(id => !MonoSingleton<DDPlayer>.instance.DD_Quest_Data[id].IsReward);
        // BeginReward only writes a log line.
        BeginReward();
        // A copy is walked because each claim ends in EndReward, and the last one calls
        // UpdateQuestList, which clears and refills m_UseQuestButton_List; walking the live list
        // would fail once it changes.
        foreach (Button_Quest button in m_UseQuestButton_List.ToArray())
        {
            if (_questIds.Contains(button.m_ID))
                button.ClickRewardButton();
        }
    }

    /// <summary>
    /// True while get-all claims its quests.
    /// </summary>
    public bool IsGettingAll
    {
        // EndReward empties the list after the last claim, so this turns false once every claim of
        // a get-all has ended.
        get { return _questIds != null && _questIds.Count > 0; }
    }

    public void BeginReward()
    {
        CLogger.Log("ClickGetAll Process Start");        
    }
    /// <summary>
    /// RewardCount counts the claims that ended before this one, so this call is the last when it
    /// equals Count - 1. With three ids the calls move RewardCount from 0 to 1, then from 1 to 2,
    /// and the third finds 2 == 2, rebuilds the list once, empties the ids and resets the count for
    /// the next get-all.
    /// </summary>
    public void EndReward()
    {
        CLogger.Log("ClickGetAll Process End");

        if (RewardCount == _questIds.Count - 1)
        {
            // 퀘스트 다시 읽기
            UI_Quest.instance.UpdateQuestList();
            _questIds.Clear();
            RewardCount = 0;
        }
        else
        {
            RewardCount++;
        }
    }

    int RewardCount;

    /// <summary>
    /// The current tab's quest id list, taken from DDPlayer at each rebuild.
    /// </summary>
    List<uint> questList;

    /// <summary>
    /// Rows are built in three passes so claimable quests come first. The first two passes take
    /// uncleared quests from the tab's list, those with IsReward and then those without it. The
    /// third takes cleared quests from the player's ClearQuestList. For a tab list [7, 8, 9] with
    /// none cleared and only 9 having IsReward, the rows read 9, 7, 8, followed by that tab's
    /// cleared quests.
    /// </summary>
    public void UpdateQuestList(bool bScrollPosReset)
    {
        ClearQuestButton();

        questList = null;
        switch (m_QuestType)
        {
            case QuestTap.Event:
                questList = MonoSingleton<DDPlayer>.instance.EventQuestList;
                break;
            case QuestTap.Battle:
                questList = MonoSingleton<DDPlayer>.instance.BattleQuestList;
                break;
            case QuestTap.Collection:
                questList = MonoSingleton<DDPlayer>.instance.CollectionQuestList;
                break;
            case QuestTap.Community:
                questList = MonoSingleton<DDPlayer>.instance.CommunityQuestList;
                break;
            default:
                break;
        }

        //미클리어 리워드 가능
        for (int i = 0; i < questList.Count; i++)
        {
            if (MonoSingleton<DDPlayer>.instance.DD_Quest_Data[questList[i]].IsCleared == false)
            {
                if (MonoSingleton<DDPlayer>.instance.DD_Quest_Data[questList[i]].IsReward == true)
                {
                    Button_Quest qQuestButton = m_QuestItem.SpawnObject2D<Button_Quest>(m_GridPivot.transform, Vector3.zero);
                    qQuestButton.InitQuest(questList[i]);
                    m_UseQuestButton_List.Add(qQuestButton);
                }
            }
        }

        //미클리어 리워드 불가
        for (int i = 0; i < questList.Count; i++)
        {
            if (MonoSingleton<DDPlayer>.instance.DD_Quest_Data[questList[i]].IsCleared == false)
            {
                if (MonoSingleton<DDPlayer>.instance.DD_Quest_Data[questList[i]].IsReward == false)
                {
                    Button_Quest qQuestButton = m_QuestItem.SpawnObject2D<Button_Quest>(m_GridPivot.transform, Vector3.zero);
                    qQuestButton.InitQuest(questList[i]);
                    m_UseQuestButton_List.Add(qQuestButton);
                }
            }
        }

        //클리어 퀘스트
        for (int i = 0; i < MonoSingleton<DDPlayer>.instance.ClearQuestList.Count; i++)
        {
            uint questId = MonoSingleton<DDPlayer>.instance.ClearQuestList[i];
            // The cleared pass reads the player's shared list, so the quest's Type, compared with
            // the tab value, decides which tab shows it.
            if (MonoSingleton<DDPlayer>.instance.DD_Quest_Data[questId].Type == m_QuestType)
            {
                Button_Quest qQuestButton = m_QuestItem.SpawnObject2D<Button_Quest>(m_GridPivot.transform, Vector3.zero);
                qQuestButton.InitQuest(questId);
                m_UseQuestButton_List.Add(qQuestButton);
            }
        }

        // Lays out the spawned rows in the grid once all three passes are done.
        m_GridPivot.Reposition();

        // The rebuild after a get-all also resets the scroll, because EndReward calls the
        // parameterless overload.
        if (bScrollPosReset)
            m_ScrollBar.value = 0;
    }


    public UILabel m_TotalTicketLabel;
    public UILabel m_TotalFriendshipLabel;

    public GameObject m_PopupPivot;
    public Button_ItemIcon m_PopupItemIcon;
    public UISprite m_PopupResourceIcon;
    public UILabel m_PopupSendNameLabel;
    public UILabel m_PopupItemNameLabel;

    /// <summary>
    /// Hides only the popup pivot; the quest screen stays open.
    /// </summary>
    public void CloseGetPopup()
    {
        m_PopupPivot.gameObject.SetActive(false);
    }
   
    /// <summary>
    /// The quests are the player's own (DDPlayer), so getting them ends at once.
    /// </summary>
    void _BeginGetQuest()
    {
        _EndProcessQuest();
    }

    /// <summary>
    /// Sets the flag that _OpenQuest polls, so the screen shows on its next check.
    /// </summary>
    void _EndProcessQuest()
    {
        m_bRecieveMailOK = true;
    }

    /// <summary>
    /// Reads the item's category and type columns by name from Item_ItemList. Gacha items, and
    /// Resource items typed PlayToken or FriendShip, give false; every other combination gives
    /// true.
    /// </summary>
    bool _CheckNeedGetPopup(int iItemID)
    {
        string sCategory = string.Empty;
        string sType = string.Empty;

		SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Item_ItemList WHERE item_id={0}", iItemID));
		query.Step();
		sCategory = query.GetString(query.GetOrdinal("category"));
		sType = query.GetString(query.GetOrdinal("type"));
		query.Close();

        if (sCategory == "Gacha" || (sCategory == "Resource" && (sType == "PlayToken" || sType == "FriendShip")))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Both scroll the view by the same step of 1.7, in opposite directions.
    /// </summary>
    public void PrevScroll()
    {
        m_ScrollView.Scroll(1.7f);
    }
    public void NextScroll()
    {
        m_ScrollView.Scroll(-1.7f);
    }
}
