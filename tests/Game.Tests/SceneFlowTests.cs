using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene changes the game's own code makes, from the player's start: each goes through the
/// loading scene (or straight) to the scene player/ builds for its name, with no error; and a
/// lobby screen reached in the Lobby scene doing its job on its buttons' taps.
/// </summary>
public class SceneFlowTests : EngineTest
{
	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	static void RunUntilLoaded(string strScene)
	{
		for (int i = 0; i < 300 && Application.loadedLevelName != strScene; i++) Engine.Frame();
		Assert.Equal(strScene, Application.loadedLevelName);
		Engine.Frame();
	}

	[Fact]
	public void LeavingAPvpMatchLandsInTheLobbyWithThePartyOnItsStand()
	{
		using (Program.Start())
		{
			MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
			DDPlayerCharacter[] party = LobbyHost.MakeParty(501, 502, 503);
			MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.PVP_, 0);
			RunUntilLoaded("MainGamePVP");

			MonoSingleton<DDGame>.instance.ReturnLobbyScene();
			Application.LoadLevel("LoadScene");
			RunUntilLoaded(LobbyScene.Name);
			Assert.Same(party[0], MonoSingleton<CharacterRoot>.instance.m_CharacterList[0]);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void AStageRunsResultGoesToTheResultSceneAndItsStageButtonToTheLobby()
	{
		using (Program.Start())
		{
			InGameHost.MakeParty(501, 502, 503);
			foreach (DDPlayerCharacter c in MonoSingleton<DDPlayer>.instance.characterList.Values) c.Purchase();
			MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
			DDGame game = MonoSingleton<DDGame>.instance;
			game.GameStart(DDGAMEMODE.STAGE_, 3);
			game.EndProcessGameStart();
			RunUntilLoaded("MainGame");
			Object.FindObjectOfType<DDGameManager>().UIResumeGame();

			// The run over, DDGame changes scene (a message, as the engine calls it by name).
			game.SendMessage("SceneChange");
			RunUntilLoaded(GameResultScene.Name);
			UI_GameResult result = Object.FindObjectOfType<UI_GameResult>();
			Assert.Same(result.m_CharacterPivot[0], MonoSingleton<DDPlayer>.instance.GetCharacter(501).transform.parent);
			Assert.True(result.m_ToStageButton.gameObject.activeSelf);

			LobbyHost.Click(result.m_ToStageButton);
			RunUntilLoaded(LobbyScene.Name);
			Assert.Same(MonoSingleton<DDPlayer>.instance.GetCharacter(501), MonoSingleton<CharacterRoot>.instance.m_CharacterList[0]);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>From the player's start, a stage run of the party 501-503 over, its result, then its stage button to the lobby.</summary>
	static void ToTheLobbyFromAStageResult()
	{
		InGameHost.MakeParty(501, 502, 503);
		foreach (DDPlayerCharacter c in MonoSingleton<DDPlayer>.instance.characterList.Values) c.Purchase();
		MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
		MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.STAGE_, 3);
		MonoSingleton<DDGame>.instance.EndProcessGameStart();
		RunUntilLoaded("MainGame");
		Object.FindObjectOfType<DDGameManager>().UIResumeGame();
		MonoSingleton<DDGame>.instance.SendMessage("SceneChange");
		RunUntilLoaded(GameResultScene.Name);
		LobbyHost.Click(Object.FindObjectOfType<UI_GameResult>().m_ToStageButton);
		RunUntilLoaded(LobbyScene.Name);
	}

	[Fact]
	public void TheLobbysForgeGoesBackToTheMusicThatPlayedBeforeIt()
	{
		using (Program.Start())
		{
			ToTheLobbyFromAStageResult();
			SoundListener sound = MonoSingleton<SoundListener>.instance;
			AudioClip before = sound.m_BGMAudio.clip;
			Assert.NotNull(before);
			MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 5000;
			IEquip sword = LobbyHost.AddToInventory(35131, 1, 1);
			UI_Enchant enchant = MonoSingleton<UI_Enchant>.instance;
			enchant.gameObject.SetActive(true);
			enchant.UpdateEnchantUI(sword);
			enchant.AddMaterial(LobbyHost.AddToInventory(31101, 1, 2));
			LobbyHost.Click(GameObject.Find("UI_Enchant/Start"));
			LobbyHost.Click(GameObject.Find("UI_Enchant/Confirm/OK"));
			RunSeconds(7f);
			Assert.Equal("BGM_Gacha", sound.m_BGMAudio.clip.name);

			LobbyHost.Click(GameObject.Find("Acting_BlackSmith/OK"));
			RunSeconds(1.5f);
			Assert.Same(before, sound.m_BGMAudio.clip);
		}
	}

	[Fact]
	public void TheDownloadsCompleteButtonGoesOnToTheCleanStart()
	{
		// The additional data's zip comes from the player's resource server: the bundle list is empty, so it holds nothing.
		using (Program.Start("DownloadAssetBundle"))
		{
			Transform download = GameObject.Find("DDAssetBundleDownload").transform;
			GameObject relaunch = download.Find("Button_Relaunch").gameObject;
			for (int i = 0; i < 1000 && !relaunch.activeSelf; i++) { Engine.Frame(); Thread.Sleep(5); }
			Assert.Equal("Complete (0/0)", download.Find("Label").GetComponent<UILabel>().text);

			LobbyHost.Click(relaunch);
			RunUntilLoaded("PreIntro");
			Assert.NotNull(GameObject.Find("StartRoot"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheLobbysGachaDrawsAPieceOnItsButtonsTaps()
	{
		// The player's data as the login leaves it, then the player started on the lobby.
		Scenes.Register();
		MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501, 502, 503);
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 5000;
		using (Program.Start(LobbyScene.Name))
		{
			Engine.Frame();
			LobbyHost.Click(GameObject.Find("Menu/Button_Gacha"));
			LobbyHost.Click(GameObject.Find("UI_Gacha/Button_Gacha0"));
			LobbyHost.Click(GameObject.Find("MessageBoxController/Camera2D/Panel_Messagebox/Popup_GeneralMessagebox/OK"));
			Assert.Equal(2000L, MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin);
			Assert.Single(MonoSingleton<DDInventory>.instance.inven);
			Assert.True(MonoSingleton<Acting_Gacha>.instance.m_ActCameraList[0].enabled);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheNameScreenRenamesThePlayerWhomTheRankingPanelShowsAsItsOwnLineAndFirstOnTheBoard()
	{
		using (Program.Start())
		{
			// The lobby shows its board a few seconds in.
			RunSeconds(4f);
			Transform name = GameObject.Find("NetName/obj").transform;
			UILabel message = name.Find("erji3/Label").GetComponent<UILabel>();

			// A code of the wrong length is refused without asking the server.
			string strCode = ConstData.NiceCode;
			LobbyHost.Click(name.Find("AnchorCenter/Bottonduihuanma/btnExit111").gameObject);
			name.Find("erji2/Input").GetComponent<UIInput>().value = "ABC";
			LobbyHost.Click(name.Find("erji2/btn").gameObject);
			RunSeconds(1.5f);
			Assert.Equal("请输入正确长度的兑换码。", message.text);
			Assert.Equal(strCode, ConstData.NiceCode);

			// A name with a word of the list is starred out and kept back; a plain one is sent.
			UIInput input = name.Find("Input").GetComponent<UIInput>();
			GameObject change = name.Find("AnchorCenter/BottomPos/btnExit111").gameObject;
			input.value = "damn";
			LobbyHost.Click(change);
			Assert.Equal("存在敏感词，请重新输入！", name.Find("erji/Label").GetComponent<UILabel>().text);
			input.value = "Ann";
			LobbyHost.Click(change);
			Assert.Equal("修改成功！", name.Find("erji/Label").GetComponent<UILabel>().text);
			RunSeconds(1f);

			// The player opens the board: its own line on top, and first on the board below.
			Transform ranking = GameObject.Find("RankingUI").transform;
			LobbyHost.Click(ranking.Find("OPEN_CLOSE").gameObject);
			RunSeconds(3f);
			Assert.Equal("1", ranking.Find("Down/RankBg/LabSelfRankingValue").GetComponent<UILabel>().text);
			Assert.Equal("Ann", ranking.Find("item1111/imgNameBg/LabName").GetComponent<UILabel>().text);
			Assert.Equal("Ann", ranking.Find("ScrollView/Grid/item0/imgNameBg/LabName").GetComponent<UILabel>().text);
			Assert.Equal("待定", ranking.Find("ScrollView/Grid/item1/imgNameBg/LabName").GetComponent<UILabel>().text);
			Assert.Equal(ConstData.ID.ToString(), DRClickRanking.GetInstance().rank[0].ID);
			Assert.Empty(Engine.Errors);
		}
	}
}
