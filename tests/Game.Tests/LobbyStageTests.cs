using UnityEngine;
using Xunit;

/// <summary>
/// Choosing a stage on the stage map and entering it, through src's own UI_ScrollStage and the
/// stage buttons, stage info and shadow it holds, on the engine loop.
/// </summary>
public class LobbyStageTests : EngineTest
{
	public LobbyStageTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
		UI_ScrollStage.focusStageNumber = -1;
	}

	public override void Dispose()
	{
		UI_ScrollStage.focusStageNumber = -1;
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	UI_ScrollStage m_Map;
	DDPlayerCharacter m_Leader;

	/// <summary>The stage map as its prefab holds it: 45 stage buttons down a scroll view, the
	/// shadow, the stage info popup and the difficulty menu.</summary>
	UI_ScrollStage MakeStageMap(int iStoryLevel)
	{
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel = iStoryLevel;
		m_Leader = LobbyHost.MakeParty(501)[0];
		LobbyScene.BuildCharacterRoot();
		LobbyScene.BuildSoundListener();

		UI_ScrollStage map = LobbyScene.BuildStageMap();
		Engine.Frame();
		return map;
	}

	[Fact]
	public void TappingAnOpenStageJumpsTheLeaderThereShowsItsInfoAndStartGoesIntoTheStage()
	{
		UI_ScrollStage map = MakeStageMap(5);

		// Stage 6 is the next to play, so the leader stands on its button.
		Assert.Same(map.m_StageButton_Array[5], map.targetButton);
		Assert.Equal(map.m_StageButton_Array[5].transform.position, map.m_CharacterPivot.transform.position);

		LobbyHost.Click(map.m_StageButton_Array[2]);
		RunSeconds(1f);

		Assert.Same(map.m_StageButton_Array[2], map.targetButton);
		Assert.Equal(map.m_StageButton_Array[2].transform.localPosition, map.m_CharacterPivot.transform.localPosition);
		Assert.True(map.m_UI_StageInfo.gameObject.activeSelf);
		StageData stage = Singleton<DDGameDataParser>.instance.GetStageData(3);
		Assert.Equal(stage.name, map.m_UI_StageInfo.m_StageNameLabel.text);
		Assert.Equal("Town", map.m_UI_StageInfo.m_ThemeNameLabel.text);
		// The shadow sits just under the info and a tap on it closes the info.
		Assert.Equal(19, map.m_StageShadow.m_Panel.depth);

		map.GameStart();
		Assert.Equal(3, MonoSingleton<DDGame>.instance.m_iStageID);
		Assert.Equal(DDGAMEMODE.STAGE_, MonoSingleton<DDGame>.instance.m_GameMode);

		// The item shop before the run starts it: the game goes to the loading scene for MainGame.
		MonoSingleton<UI_IngameItemShop>.instance.GameStart();
		Engine.Frame();
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal(3, UI_ScrollStage.focusStageNumber);
	}

	[Fact]
	public void AStageButtonGoesIntoItsOwnStageASecondAfterJoinOnceTheLeaderHasAWeapon()
	{
		DDPlayerCharacter leader = LobbyHost.MakeParty(501)[0];
		LobbyScene.BuildCharacterRoot();
		Button_Stage button = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Button_Stage"))).GetComponent<Button_Stage>();
		Engine.Frame();

		button.UpdateStageButton(Singleton<DDGameDataParser>.instance.GetStageData(7));
		Assert.Equal("Stage 7", button.m_NameLabel.text);

		// Without a weapon the leader cannot go.
		button.ClickJoinButton();
		RunSeconds(1.1f);
		Assert.NotEqual(7, MonoSingleton<DDGame>.instance.m_iStageID);
		Assert.False(button.m_JoinParticle.isPlaying);

		// With one the join effect plays while the stage starts.
		Singleton<DDGameDataParser>.instance.CreateEquipment(30101, 1, 0, 0, -1).Mount(leader);
		button.ClickJoinButton();
		Assert.True(button.m_JoinParticle.isPlaying);
		RunSeconds(0.9f);
		Assert.NotEqual(7, MonoSingleton<DDGame>.instance.m_iStageID);
		RunSeconds(0.2f);
		Assert.Equal(7, MonoSingleton<DDGame>.instance.m_iStageID);
		Assert.Equal(DDGAMEMODE.STAGE_, MonoSingleton<DDGame>.instance.m_GameMode);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ALockedStageShowsLockedAndATapOnItNeitherMovesNorOpensAnything()
	{
		UI_ScrollStage map = MakeStageMap(5);

		Assert.False(map.m_StageButton_Array[5].m_LockSprite.activeSelf);
		Assert.True(map.m_StageButton_Array[6].m_LockSprite.activeSelf);

		LobbyHost.Click(map.m_StageButton_Array[6]);
		RunSeconds(1f);
		Assert.Same(map.m_StageButton_Array[5], map.targetButton);
		Assert.False(map.m_UI_StageInfo.gameObject.activeSelf);
	}

	[Fact]
	public void TappingTheStageTheLeaderStandsOnOpensItsInfoAndTheShadowClosesItAgain()
	{
		UI_ScrollStage map = MakeStageMap(5);

		LobbyHost.Click(map.m_StageButton_Array[5]);
		Engine.Frame();
		Assert.True(map.m_UI_StageInfo.gameObject.activeSelf);

		LobbyHost.Click(map.m_StageShadow);
		Assert.False(map.m_UI_StageInfo.gameObject.activeSelf);
		Assert.Equal(5, map.m_StageShadow.m_Panel.depth);

		// Back at its first depth the shadow closes the whole map.
		LobbyHost.Click(map.m_StageShadow);
		Assert.False(map.gameObject.activeSelf);
	}

	[Fact]
	public void EachFullPageOfStoryOpensTheNextDifficultyWhoseButtonsShowTheNextPageOfStages()
	{
		UI_ScrollStage map = MakeStageMap(50);

		// Story level 50 of 45 a page: Normal and Hard are open, Hardest is not.
		Assert.True(map.m_DifficultyButtonCollider_Arr[1].GetComponent<UIButton>().isEnabled);
		Assert.False(map.m_DifficultyButtonCollider_Arr[2].GetComponent<UIButton>().isEnabled);
		Assert.Equal(GAME_DIFFICULTY.Hard, MonoSingleton<DDGame>.instance.m_Difficulty);
		Assert.Equal(46, map.m_StageButton_Array[0].m_StageData.stageID);

		map.ClickNormalButton();
		Assert.Equal("普通", map.m_DifficultyLabel.text);
		Assert.Equal(1, map.m_StageButton_Array[0].m_StageData.stageID);
		Assert.Equal(45, map.m_StageButton_Array[44].m_StageData.stageID);
		Assert.False(map.m_StageButton_Array[44].m_LockSprite.activeSelf);
	}

	[Fact]
	public void BackFromAClearedStageTheLeaderCheersAsksForARatingEveryFifthClearAndMovesOnToTheNextStage()
	{
		UIRateUs rateUs = LobbyScene.BuildRateUs();
		PlayerPrefs.SetInt("RateUsClearCount", 4);
		// The run of stage 6 started from the map and was cleared.
		UI_ScrollStage.stageNumber = 6;
		MonoSingleton<DDGame>.instance.m_bMainMenuStageOpen = true;
		MonoSingleton<DDGame>.instance.m_bGameResultStageClear = true;

		UI_ScrollStage map = MakeStageMap(6);
		Assert.Same(map.m_StageButton_Array[5], map.targetButton);
		Assert.False(rateUs.m_Popup.activeSelf);

		RunSeconds(0.8f);
		Assert.True(rateUs.m_Popup.activeSelf);
		RunSeconds(0.7f);
		Assert.Same(map.m_StageButton_Array[6], map.targetButton);
		Assert.Equal(map.m_StageButton_Array[6].transform.localPosition, map.m_CharacterPivot.transform.localPosition);
		Assert.False(map.m_UI_StageInfo.gameObject.activeSelf);
		Assert.False(MonoSingleton<DDGame>.instance.m_bMainMenuStageOpen);

		// Rated once, it never asks again.
		rateUs.ClickRate();
		Assert.Contains(rateUs.m_strRateURL, Application.OpenedUrls);
		for (int i = 0; i < 5; i++) rateUs.CheckShowRateUI();
		Assert.False(rateUs.m_Popup.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
