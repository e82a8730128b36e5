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
		LobbyHost.RegisterPrefabs();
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
		LobbyHost.MakeCharacterRoot();
		LobbyHost.MakeSoundListener();

		GameObject root = new GameObject("UI_ScrollStage");
		root.SetActive(false);
		UI_ScrollStage map = root.AddComponent<UI_ScrollStage>();
		map.m_CharacterCam = root.AddComponent<Camera>();

		map.m_ScrollView = LobbyHost.Add<UIScrollView>(root, "ScrollView");
		map.m_ScrollView.gameObject.AddComponent<UIPanel>();
		map.m_CharacterScrollPanel = LobbyHost.Add<UIPanel>(root, "CharacterPanel");
		map.m_CharacterScrollPanel.baseClipRegion = new Vector4(0f, 0f, 100000f, 100000f);
		map.m_CharacterPivot = LobbyHost.Child(root, "CharacterPivot");
		map.m_ThemeLabel = LobbyHost.Add<UILabel>(root, "Theme");

		map.m_StageShadow = LobbyHost.Add<UI_StageShadow>(root, "Shadow");
		map.m_StageShadow.m_Panel = map.m_StageShadow.gameObject.AddComponent<UIPanel>();
		map.m_StageShadow.m_Panel.depth = 5;

		map.m_UI_StageInfo = LobbyHost.Add<UI_StageInfo>(root, "StageInfo");
		map.m_UI_StageInfo.m_Panel = map.m_UI_StageInfo.gameObject.AddComponent<UIPanel>();
		map.m_UI_StageInfo.m_Panel.depth = 20;
		map.m_UI_StageInfo.m_StageNameLabel = LobbyHost.Add<UILabel>(map.m_UI_StageInfo.gameObject, "Name");
		map.m_UI_StageInfo.m_ThemeNameLabel = LobbyHost.Add<UILabel>(map.m_UI_StageInfo.gameObject, "ThemeName");
		map.m_UI_StageInfo.m_TargetDescLabel = LobbyHost.Add<UILabel>(map.m_UI_StageInfo.gameObject, "Target");
		map.m_UI_StageInfo.gameObject.SetActive(false);

		map.m_StageButton_Array = new Button_ScrollStage[45];
		for (int i = 0; i < 45; i++)
		{
			Button_ScrollStage button = LobbyHost.Add<Button_ScrollStage>(map.m_ScrollView.gameObject, "Stage" + (i + 1));
			button.transform.localPosition = new Vector3(0f, -60f * i, 0f);
			button.m_StageNumberLabel = LobbyHost.Add<UILabel>(button.gameObject, "Number");
			button.m_LockSprite = LobbyHost.Child(button.gameObject, "Lock");
			map.m_StageButton_Array[i] = button;
		}

		map.m_DifficultySpr = LobbyHost.Add<UISprite>(root, "Difficulty");
		map.m_DifficultyButton = map.m_DifficultySpr.gameObject.AddComponent<UIButton>();
		map.m_DifficultyLabel = LobbyHost.Add<UILabel>(root, "DifficultyLabel");
		map.m_DifficultyButtonPivot = LobbyHost.Child(root, "DifficultyMenu");
		map.m_DifficultyButtonPivot.AddComponent<Animation>();
		map.m_DifficultyButtonCollider_Arr = new Collider[3];
		map.m_DifficultyGradeSpr_Arr = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			BoxCollider col = LobbyHost.Add<BoxCollider>(map.m_DifficultyButtonPivot, "Difficulty" + i);
			col.gameObject.AddComponent<UIButton>();
			LobbyHost.Add<UILabel>(col.gameObject, "Label");
			map.m_DifficultyButtonCollider_Arr[i] = col;
			map.m_DifficultyGradeSpr_Arr[i] = LobbyHost.Add<UISprite>(root, "Grade" + i);
		}

		root.SetActive(true);
		Engine.Frame();
		return map;
	}

	[Fact]
	public void TappingAnOpenStageJumpsTheLeaderThereShowsItsInfoAndStartGoesIntoTheStage()
	{
		UI_ScrollStage map = MakeStageMap(5);
		Engine.RegisterScene("LoadScene", () => new GameObject("Loading"));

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
		LobbyHost.MakeCharacterRoot();
		Button_Stage button = new GameObject("Button_Stage").AddComponent<Button_Stage>();
		button.m_NameLabel = LobbyHost.Add<UILabel>(button.gameObject, "Name");
		button.m_JoinParticle = LobbyHost.Add<ParticleSystem>(button.gameObject, "JoinEffect");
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
		GameObject rate = new GameObject("UIRateUs");
		UIRateUs rateUs = rate.AddComponent<UIRateUs>();
		rateUs.m_Popup = LobbyHost.Child(rate, "Popup");
		rateUs.m_Popup.SetActive(false);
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
