/*
 * BossMode_RewardData holds one boss reward row: its reward type, how rank is checked through
 * BossReward_RankCheckType and rankCheckValue, display names, icons, and the reward id and amount.
 */
using UnityEngine;

public enum BossReward_RankCheckType : int
{
	Grade = 0,			// == 체크
	Percent,			// ex) 0.3 >= 체크
	Max,
}

public struct BossMode_RewardData
{
	public int bossID;
	public int index;
	public BossRewardType rewardType;
	public BossReward_RankCheckType rankCheckType;
	public int rankCheckValue;
	public string rankIconName;
	public string rankTitleName;
	public string rewardName;
	public string rewardIconName;
	public int rewardID;
	public int rewardValue;
}
