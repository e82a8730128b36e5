/*
 * Reward kinds: Kill = 0 and Ranking = 1, with Max = 2 counting them.
 */
using UnityEngine;

public enum BossRewardType : int
{
	Kill = 0,
	Ranking = 1,
	Max = 2,
}
