/*
 * Quest list row. InitQuest reads the quest's icon, title, description and reward from
 * Quest_QuestList, and shows the before or after state from the quest's IsCleared flag in
 * DD_Quest_Data. A claim reads the reward again, adds it to the player's resources, marks the
 * quest cleared with its reward taken, and records it in ClearQuestList; EndReward then reloads
 * the list or reports to a running get-all.
 */
using UnityEngine;

public class Button_Quest : Actor {
	public UILabel      Title;
	public UILabel      Contents;
	public UISprite		spr_Icon;
	public GameObject   Before;
	public UILabel      Percent;
	public UISprite     Gauge;
	public UISprite		rewardIcon;
	public UILabel		rewardCnt;
	public GameObject   After;
	public GameObject	ExpBack;
	public GameObject	RewardButton;
	public GameObject	ClearSpr;
	
	private bool		IsComplete;
	private float		LastGoal;

	protected override void Awake() {
		base.Awake();
		
		IsReward = false;		
	}

	/// <summary>
	/// Cleared rows show After, with its Label child (if present) set to the completed text, and
	/// the clear sprite; IsReward becomes the opposite of value.
	/// </summary>
	private void SetRewardStat(bool value) {
		Before.SetActive(!value);
		After.SetActive(value);
		
		Transform Label = After.transform.Find("Label");
		if(Label != null) {
			UILabel lbl = Label.gameObject.GetComponent<UILabel>();
			if(lbl != null) {
				lbl.text = "任务完成";
			}
		}
		
		ClearSpr.SetActive(value);		
		
		IsReward = !value;
	}

	public bool IsReward {
		get; set;
    }
	
	/// <summary>
	/// Fill and percent come from the same fraction, and the cast truncates, e.g. 0.999 shows 99%.
	/// A value of 1 or more shows the reward button instead of the progress background.
	/// </summary>
	private void SetGauge(float value) {
		Gauge.fillAmount = value;
		Percent.text = string.Format("{0}%", (int)(value * 100.0f));
		
		if(value >= 1.0f) {
			IsReward = true;
			ExpBack.SetActive(false);
			RewardButton.SetActive(true);
		}
		else {
			IsReward = false;
			RewardButton.SetActive(false);
			ExpBack.SetActive(true);
		}
	}
	
	// Button
	/// <summary>
	/// Takes the reward of a quest whose reward is ready: its item_cnt of the currency its
	/// reward_item names is added, the quest is cleared, and the list reloads.
	/// </summary>
	public void ClickRewardButton() {
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		DDPlayer.DD_QUEST_INFO info = player.DD_Quest_Data[m_ID];
		// A cleared quest, or one without a ready reward, returns before anything is logged or
		// paid, so a repeat tap pays nothing.
		if(info.IsCleared || !info.IsReward)
			return;
		
		BeginReward();
		
		SQLiteQuery Data = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference)
			.GetQuary("SELECT reward_item, item_cnt FROM Quest_QuestList WHERE quest_id=?1");
		// Binds m_ID to ?1; the row's first column is the currency type and its second the amount
		// added.
		Data.Bind((int)m_ID);
		Data.Step();
		CurrencyType reward = (CurrencyType)Data.GetInt32(0);
		// The new total is the current value plus item_cnt, e.g. 1200 gold and a 300 reward store
		// 1500.
		player.UpdateResources(reward, player.GetCurrencyValue(reward) + Data.GetInt32(1));
		Data.Close();
		
		info.IsCleared = true;
		info.IsReward = false;
		// The updated info is stored back under m_ID before the quest is added to ClearQuestList.
		player.DD_Quest_Data[m_ID] = info;
		player.ClearQuestList.Add(m_ID);
		
		EndReward();
	}
	
	public void BeginReward() {
		CLogger.Log("start QuestReward");
	}
	
	/// <summary>
	/// A claim of the quest screen's get-all is counted there, which reloads the list after its
	/// last; a claim of this row alone reloads it now.
	/// </summary>
	public void EndReward() {
		CLogger.Log("end QuestReward");
		if(MonoSingleton<UI_Quest>.instance.IsGettingAll)
			MonoSingleton<UI_Quest>.instance.EndReward();
		else
			MonoSingleton<UI_Quest>.instance.UpdateQuestList();
	}
	
	public uint m_ID { get; set; }	
	
	/// <summary>
	/// m_ID must be set first, because CheckClear reads DD_Quest_Data by it.
	/// </summary>
	public void InitQuest(uint id) {
		m_ID = id;
	
		CheckClear();
		
		SQLiteQuery Data = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference)
			.GetQuary(GString.Append("SELECT quest_icon, title, desc, reward_item, item_cnt, last_goal FROM Quest_QuestList WHERE quest_id={0}", m_ID));
		Data.Step();
		
		spr_Icon.spriteName = Data.GetString(0);
		Title.text = Data.GetString(1);
		Contents.text = Data.GetString(2);
		// reward_item 2, 3 and 5 choose the gold, crystal and battery sprites, with the count
		// shown as x plus item_cnt; any other type hides both the icon and the count.
		switch(Data.GetInt32(3)) {
			case 2:
				rewardIcon.spriteName = MonoSingleton<UI_Quest>.instance.str_GoldSprite;
				rewardCnt.text = "x" + Data.GetInt32(4).ToString();
				break;
			case 3:
				rewardIcon.spriteName = MonoSingleton<UI_Quest>.instance.str_CrystalSprite;
				rewardCnt.text = "x" + Data.GetInt32(4).ToString();
				break;
			case 5:
				rewardIcon.spriteName = MonoSingleton<UI_Quest>.instance.str_BatterySprite;
				rewardCnt.text = "x" + Data.GetInt32(4).ToString();
				break;
			default:
				rewardIcon.enabled = false;
				rewardCnt.enabled = false;
				break;
		}
		
		LastGoal = Data.GetInt32(5);
		Data.Close();
		
		UpdateQuestInfo();
	}
	
	public void UpdateQuestInfo() {
		CheckClear();
	}
	
	private void CheckClear() {
		IsComplete = MonoSingleton<DDPlayer>.instance.DD_Quest_Data[m_ID].IsCleared;
		SetRewardStat(IsComplete);
	}
}
