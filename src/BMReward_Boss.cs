/*
 * Groups one boss id with its kill reward and an array of further BossMode_RewardData entries.
 */
using UnityEngine;

public struct BMReward_Boss
{
	public int bossID;
	public BossMode_RewardData killReward;
	public BossMode_RewardData[] rewardArr;
}
