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
		LobbyHost.RegisterPrefabs();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	UI_Quest MakeQuestScreen()
	{
		Engine.RegisterPrefab("Prefabs/UI/Button_Quest", go =>
		{
			Button_Quest row = go.AddComponent<Button_Quest>();
			row.Title = LobbyHost.Add<UILabel>(go, "Title");
			row.Contents = LobbyHost.Add<UILabel>(go, "Contents");
			row.spr_Icon = LobbyHost.Add<UISprite>(go, "Icon");
			row.Before = LobbyHost.Child(go, "Before");
			row.Percent = LobbyHost.Add<UILabel>(row.Before, "Percent");
			row.Gauge = LobbyHost.Add<UISprite>(row.Before, "Gauge");
			row.rewardIcon = LobbyHost.Add<UISprite>(go, "RewardIcon");
			row.rewardCnt = LobbyHost.Add<UILabel>(go, "RewardCount");
			row.After = LobbyHost.Child(go, "After");
			LobbyHost.Add<UILabel>(row.After, "Label");
			row.ExpBack = LobbyHost.Child(go, "ExpBack");
			row.RewardButton = LobbyHost.Child(go, "Reward");
			row.ClearSpr = LobbyHost.Child(go, "Clear");
		});
		ObjectSpawner.CreateObjectPool<Button_Quest>("Prefabs/UI/Button_Quest", 0, "Button_Quest");

		GameObject root = new GameObject("UI_Quest");
		root.SetActive(false);
		UI_Quest quest = root.AddComponent<UI_Quest>();
		foreach (string tab in new[] { "Event", "Battle", "Collection", "Community" })
			LobbyHost.Add<UISprite>(root, tab).gameObject.AddComponent<UIButton>();
		quest.m_EventTapSprite = root.transform.Find("Event").GetComponent<UISprite>();
		quest.m_BattleTapSprite = root.transform.Find("Battle").GetComponent<UISprite>();
		quest.m_CollectionTapSprite = root.transform.Find("Collection").GetComponent<UISprite>();
		quest.m_CommunityTapSprite = root.transform.Find("Community").GetComponent<UISprite>();
		quest.m_ScrollView = LobbyHost.Add<UIScrollView>(root, "ScrollView");
		quest.m_GridPivot = LobbyHost.Add<UIGrid>(quest.m_ScrollView.gameObject, "Grid");
		quest.m_ScrollBar = LobbyHost.Add<UIScrollBar>(root, "ScrollBar");
		root.SetActive(true);
		return quest;
	}

	static void SetQuest(uint id, UI_Quest.QuestTap tab, bool bCleared, bool bReward)
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.DD_Quest_Data[id] = new DDPlayer.DD_QUEST_INFO { IsCleared = bCleared, Type = tab, IsReward = bReward };
	}

	static string[] Titles(UI_Quest quest)
	{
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
		player.BattleQuestList.AddRange(new uint[] { 2, 1, 4 });
		player.ClearQuestList.Add(3);
		UI_Quest quest = MakeQuestScreen();
		Engine.Frame();

		quest.ClickBattleTap();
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
		Assert.Equal(1500L, player.m_PlayerInfo.coin);
		Assert.Equal(new[] { "Coin collector", "Regular", "First steps", "Ogre hunter" }, Titles(quest));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OpeningTheClosedQuestScreenShowsItWithItsTabsList()
	{
		SetQuest(1, UI_Quest.QuestTap.Event, false, true);
		MonoSingleton<DDPlayer>.instance.EventQuestList.Add(1);
		UI_Quest quest = MakeQuestScreen();
		Engine.Frame();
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
		UI_Quest quest = MakeQuestScreen();
		Engine.Frame();
		quest.ClickBattleTap();

		// "First steps" gives 500 gold.
		quest.m_GridPivot.GetComponentsInChildren<Button_Quest>()[0].ClickRewardButton();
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
		UI_Quest quest = MakeQuestScreen();
		Engine.Frame();

		quest.ClickEventTap();
		Assert.Equal(new[] { "Coin collector", "Regular" }, Titles(quest));
		quest.ClickBattleTap();
		Assert.Equal(new[] { "First steps" }, Titles(quest));
	}
}
