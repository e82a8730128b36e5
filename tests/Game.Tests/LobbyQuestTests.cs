/*
 * Tests for the quest list: SetQuest writes each quest's state into DDPlayer, and the tab lists
 * and the cleared list say which ids exist. The test then builds UI_Quest, runs a frame, picks a
 * tab and reads the row titles in child order. The asserts show the sort: ready rewards first,
 * then open quests, then finished ones. Claiming a reward, alone or through get-all, pays gold,
 * marks the quest cleared and rebuilds the list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The quest list and taking quest rewards, through src's own UI_Quest and its pooled
/// Button_Quest rows, with the player's quest state as the server leaves it in DDPlayer, on the
/// engine loop. (The daily gift is in LobbyMenuTests.)
/// </summary>
public class LobbyQuestTests : EngineTest
{
	public LobbyQuestTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>
	/// Replaces any earlier entry for the id; bReward marks the reward as ready to claim and tab
	/// sets which tab owns the quest.
	/// </summary>
	static void SetQuest(uint id, UI_Quest.QuestTap tab, bool bCleared, bool bReward)
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.DD_Quest_Data[id] = new DDPlayer.DD_QUEST_INFO { IsCleared = bCleared, Type = tab, IsReward = bReward };
	}

	static string[] Titles(UI_Quest quest)
	{
		// Child order is taken as display order, so the title arrays below assert the sort.
		return quest.m_GridPivot.GetComponentsInChildren<Button_Quest>().Select(b => b.Title.text).ToArray();
	}

	[Fact]
	public void TheQuestTabListsRewardsFirstAndTakingThemAllReloadsTheListOnceTheLastIsIn()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		SetQuest(1, UI_Quest.QuestTap.Battle, false, true);
		SetQuest(2, UI_Quest.QuestTap.Battle, false, false);
		SetQuest(3, UI_Quest.QuestTap.Battle, true, false);
		SetQuest(4, UI_Quest.QuestTap.Battle, false, true);
		// The tab list order 2, 1, 4 differs from the shown order, which proves the rows are
		// sorted rather than listed as given.
		player.BattleQuestList.AddRange(new uint[] { 2, 1, 4 });
		player.ClearQuestList.Add(3);
		UI_Quest quest = LobbyScene.BuildQuest();
		Engine.Frame();

		quest.ClickBattleTap();
		// The ids map to titles as 1 "First steps", 4 "Ogre hunter", 2 "Coin collector" and 3
		// "Regular". Ready quests 1 and 4 lead, open quest 2 follows, and cleared quest 3 comes
		// last.
		Assert.Equal(new[] { "First steps", "Ogre hunter", "Coin collector", "Regular" }, Titles(quest));
		Assert.Equal("A_UI_Button_overroll_1", quest.m_BattleTapSprite.spriteName);
		Button_Quest first = quest.m_GridPivot.GetComponentsInChildren<Button_Quest>()[0];
		Assert.Equal("UI_Icon_Gold", first.rewardIcon.spriteName);
		Assert.Equal("x500", first.rewardCnt.text);
		Button_Quest cleared = quest.m_GridPivot.GetComponentsInChildren<Button_Quest>()[3];
		Assert.True(cleared.ClearSpr.activeSelf);
		Assert.False(cleared.IsReward);

		// Get-all claims the two ready ones (500 and 1000 gold) through their rows and reloads the list once.
		quest.ClickGetAll();
		Assert.True(player.DD_Quest_Data[1].IsCleared && player.DD_Quest_Data[4].IsCleared);
		Assert.False(player.DD_Quest_Data[2].IsCleared);
		// The player started from a fresh singleton, so the purse holds just the two rewards: 500
		// + 1000 = 1500.
		Assert.Equal(1500L, player.m_PlayerInfo.coin);
		// Once quests 1 and 4 are finished they sort after the cleared quest 3.
		Assert.Equal(new[] { "Coin collector", "Regular", "First steps", "Ogre hunter" }, Titles(quest));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OpeningTheClosedQuestScreenShowsItWithItsTabsList()
	{
		SetQuest(1, UI_Quest.QuestTap.Event, false, true);
		MonoSingleton<DDPlayer>.instance.EventQuestList.Add(1);
		UI_Quest quest = LobbyScene.BuildQuest();
		Engine.Frame();
		// Closing the screen before OpenQuest tests reopening from the closed state; the second
		// close and open shows it can be repeated.
		quest.Close();

		quest.OpenQuest();
		Engine.Frame();
		Assert.True(quest.gameObject.activeSelf);
		Assert.Equal(new[] { "First steps" }, Titles(quest));

		// Closed again, it opens again.
		quest.Close();
		quest.OpenQuest();
		Engine.Frame();
		Assert.True(quest.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TakingAReadyRewardAddsItToThePurseAndListsTheQuestAsFinished()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 100;
		SetQuest(1, UI_Quest.QuestTap.Battle, false, true);
		SetQuest(2, UI_Quest.QuestTap.Battle, false, false);
		player.BattleQuestList.AddRange(new uint[] { 1, 2 });
		UI_Quest quest = LobbyScene.BuildQuest();
		Engine.Frame();
		quest.ClickBattleTap();

		// "First steps" gives 500 gold.
		quest.m_GridPivot.GetComponentsInChildren<Button_Quest>()[0].ClickRewardButton();
		// The trace is 100 + 500 = 600. The quest is now cleared and no longer ready, so it moves
		// below "Coin collector".
		Assert.Equal(600L, player.m_PlayerInfo.coin);
		Assert.True(player.DD_Quest_Data[1].IsCleared);
		Assert.False(player.DD_Quest_Data[1].IsReward);
		Assert.Equal(new[] { "Coin collector", "First steps" }, Titles(quest));
		Assert.True(quest.m_GridPivot.GetComponentsInChildren<Button_Quest>()[1].ClearSpr.activeSelf);

		// A quest whose reward is not ready gives nothing.
		quest.m_GridPivot.GetComponentsInChildren<Button_Quest>()[0].ClickRewardButton();
		Assert.Equal(0L, player.m_PlayerInfo.cash);
		Assert.False(player.DD_Quest_Data[2].IsCleared);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachTabListsOnlyItsOwnQuestsFinishedOnesIncluded()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		SetQuest(1, UI_Quest.QuestTap.Battle, false, false);
		SetQuest(2, UI_Quest.QuestTap.Event, false, false);
		SetQuest(3, UI_Quest.QuestTap.Event, true, false);
		player.BattleQuestList.Add(1);
		player.EventQuestList.Add(2);
		player.ClearQuestList.Add(3);
		UI_Quest quest = LobbyScene.BuildQuest();
		Engine.Frame();

		// The cleared quest 3 is an Event quest, so it appears under Event but not under Battle.
		quest.ClickEventTap();
		Assert.Equal(new[] { "Coin collector", "Regular" }, Titles(quest));
		quest.ClickBattleTap();
		Assert.Equal(new[] { "First steps" }, Titles(quest));
	}
}
