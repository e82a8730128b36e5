/*
 * Boss-mode screen tabs 0–4, with Max = 5 as their count.
 */
using UnityEngine;

using DDGAMEMODEInterface;

public enum BossModeUIType : int
{
	Main = 0,
	MoreReward = 1,
	ThisWeekRank = 2,
	LastWeekRank = 3,
	ThisWeekFriendRank = 4,
	Max = 5,
}
