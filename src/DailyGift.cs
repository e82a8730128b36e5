/*
 * Runs a daily sign-in board. Start collects the item sprite, currency label and check stamp from
 * each day's slot, then starts OpenProcess. After a short delay, OpenProcess stamps the slot
 * chosen in Awake and shows the accept button once the stamp animation ends. StampAccept opens the
 * confirmation popup. Close hides the board and popup and sets IsStampClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyGift : MonoSingleton<DailyGift>
{
    public GameObject ui_stamp;
    public GameObject ui_Popup;

    public Transform[] dailyItems_Arr;
    private List<DAILY_ITEM> daily_Item_Info = new List<DAILY_ITEM>();

    private DBConnection m_referenceDB;

    public bool IsStampClose = false;

    private struct DAILY_ITEM
    {
        public UISprite Item;
        public UILabel Currency;
        public UISprite Check;
    }


    /// <summary>
    /// The zero-based slot stamped today. For example, a saved count of 9 on a 7-slot board gives
    /// (9 - 1) % 7 = 1, the second slot. The board needs at least one slot.
    /// </summary>
    private int PutCnt;

    public GameObject AcceptButton;

    protected override void Awake()
    {
        base.Awake();

        // Today's slot: the saved sign-in day count (1 on the first day), round the board's days.
        PutCnt = (PlayerPrefs.GetInt("UIGAME_Daily_Date_SingDays", 1) - 1) % dailyItems_Arr.Length;
    }

    /// <summary>
    /// Each day's slot holds its gift's Item sprite, Currency label and Check stamp; the stamp of
    /// today's slot then plays.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < dailyItems_Arr.Length; i++)
        {
            DAILY_ITEM item = new DAILY_ITEM();
            item.Item = dailyItems_Arr[i].FindChild("Item").GetComponent<UISprite>();
            item.Currency = dailyItems_Arr[i].FindChild("Currency").GetComponent<UILabel>();
            item.Check = dailyItems_Arr[i].FindChild("Check").GetComponent<UISprite>();
            daily_Item_Info.Add(item);
        }

        StartCoroutine(OpenProcess());
    }

    private void Update()
    {

    }

    /// <summary>
    /// The accept button only appears after the stamp animation stops, because the loop polls
    /// isPlaying once per frame.
    /// </summary>
    IEnumerator OpenProcess()
    {
        yield return new WaitForSeconds(0.5f);

        daily_Item_Info[PutCnt].Check.gameObject.SetActive(true);
        Animation ani = daily_Item_Info[PutCnt].Check.GetComponent<Animation>();

        ani.Play("StampCheck");

        while (ani.isPlaying == true)
        {
            yield return null;
        }

        AcceptButton.SetActive(true);
    }

    /// <summary>
    /// The popup's accept collider is turned off before hiding, and IsStampClose stays true
    /// afterwards.
    /// </summary>
    public void Close()
    {
        ui_Popup.transform.FindChild("Sprite_Accept").GetComponent<BoxCollider>().enabled = false;
        ui_Popup.SetActive(false);
        ui_stamp.SetActive(false);
        IsStampClose = true;
    }

    #region Event Button
    public void StampAccept()
    {
        ui_Popup.SetActive(true);
    }
    #endregion
}
