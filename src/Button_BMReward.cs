/*
 * Reward row: fills the rank icon, reward icon, amount and rank text from one reward record,
 * taking the rank text from a fixed table.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Button_BMReward : Actor {
	public UISprite m_RankTitleIconSpr;
	public UISprite m_RewardIcon;

	public UILabel m_RewardValueLabel;
	public UILabel m_RankLabel;
	public UILabel m_RankTitleLabel;

	public bool m_bRewardValueToPT = true;

	/// <summary>
	/// Indexes 1–3 are single places and 4–7 are rank ranges; 8 and any value outside 1–8 fall back
	/// to the same last text.
	/// </summary>
	public string GetRankText(int iIndex) {
		switch(iIndex) {
			case 1: 
				return "第一名";
			case 2: 
				return "第二名";
			case 3: 
				return "第三名";
			case 4: 
				return "第4~30名";
			case 5: 
				return "第31~100名";
			case 6: 
				return "第101~1000名";
			case 7: 
				return "第1000+名";
			case 8: 
				return ">1000名";
		}
		return ">1000名";
	}

	public void UpdateButton(BossMode_RewardData data) {
		if(m_RankTitleIconSpr != null) {
			m_RankTitleIconSpr.spriteName = data.rankIconName;
		}
		if(m_RewardIcon != null) {
			m_RewardIcon.spriteName = data.rewardIconName;
		}
		// A zero reward value leaves the label's previous text. With m_bRewardValueToPT the value
		// gets the points suffix; otherwise it is followed by the reward's name.
		if(m_RewardValueLabel != null && data.rewardValue != 0) {
			if(m_bRewardValueToPT == true) {
				m_RewardValueLabel.text = GString.Append("{0} 点", data.rewardValue);
			}
			else {
				m_RewardValueLabel.text = GString.Append("{0} {1}", data.rewardValue, data.rewardName);
			}
		}
		if(m_RankLabel != null) {
			m_RankLabel.text = GetRankText(data.index);
		}
		if(m_RankTitleLabel != null) {
			m_RankTitleLabel.text = data.rankTitleName;
		}
	}
}
