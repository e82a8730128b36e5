using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game started as the player starts it: the first scene, the boot, and a stage entered from the lobby.</summary>
public class PlayerTests : EngineTest
{
	[Fact]
	public void TheBootOpensTheLuaStatesLoadsTheTablesAndSavesOnTheLoop()
	{
		using (Program.Start())
		{
			Assert.NotNull(UI.ResourceManager.MainUIState);
			Assert.NotNull(UI.ResourceManager.MainGameState);
			Assert.True(UI.ResourceManager.GetInstance().FindGroup("MainUI").Show);
			Assert.True(DDGameDataParser.isCreated);
			Assert.NotEmpty(Singleton<DDGameDataParser>.instance.levelThemeDataList);
			Assert.False(File.Exists(Path.Combine(PersistentDir, "save.dat")));
			RunSeconds(5.1f);
			Assert.True(File.Exists(Path.Combine(PersistentDir, "save.dat")));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void AStageEnteredFromTheLobbyLoadsItsSceneRunsAndHandsTheResultBack()
	{
		using (Program.Start())
		{
			// The Lua lobby hands over the player's character, puts it in the party and starts stage 3.
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString(
				"local ba = WriteByteArray() ba:WriteInt(1) ba:WriteInt(501) ba:WriteUTF('Knight') ba:WriteInt(10) " +
				"InitGamePlayerData(ba) PlayBattle(501) TestStartBattle(3)"));
			Assert.True(GameManager.getInstance().InBattleFlage);
			RunSeconds(3f);
			Assert.Equal("MainGame", Application.loadedLevelName);
			DDGameManager stage = Object.FindObjectOfType<DDGameManager>();
			Assert.Equal(3, MonoSingleton<DDGame>.instance.m_iStageID);

			// The mission window closes, the party runs, and the run ends in a game over with no revives left.
			stage.UIResumeGame();
			float fStart = DDPartySystem.system.transform.position.z;
			RunSeconds(2f);
			Assert.True(DDPartySystem.system.transform.position.z > fStart);
			GameManager.getInstance().CaseNum = 0;
			MonoSingleton<DDGame>.instance.GameOver();
			for (int i = 0; i < 600 && GameManager.getInstance().InBattleFlage; i++)
				Engine.Frame();
			Assert.False(GameManager.getInstance().InBattleFlage);
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("assert(LastBattle.id == 3 and not LastBattle.succeeded)"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheBootLoadsEveryMusicTrackAndPlaysTheTitle()
	{
		using (Program.Start())
		{
			SoundListener sound = SoundListener.instance;
			Assert.All(sound.m_BGMClipList, Assert.NotNull);
			Assert.Equal("BGM_Title", sound.m_BGMAudio.clip.name);
			Assert.True(sound.m_BGMAudio.isPlaying);
		}
	}

	[Fact]
	public void PrefsSetInTheGameAreWrittenWhenItQuits_AndTheNextStartReadsThem()
	{
		using (Program.Start())
		{
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("PlayerPrefs.SetInt('NewTaskStep_1', 2) GameQuit()"));
			Engine.Frame();
		}
		Engine.Reset();
		using (Program.Start())
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("assert(PlayerPrefs.GetInt('NewTaskStep_1') == 2)"));
	}

	[Fact]
	public void AMemoryHackOnAnObscuredValueQuitsTheGameWithoutSavingOnItsWayOut()
	{
		using (Program.Start())
		{
			GameManager.getInstance().Integration = 50;
			Engine.Frame();
			Assert.False(Engine.QuitRequested);

			// A memory editor changes the value in place; the next read sees it.
			object boxed = GameManager.getInstance().Integration;
			var hidden = boxed.GetType().GetField("hidden", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			hidden.SetValue(boxed, (int)hidden.GetValue(boxed) ^ 1);
			GameManager.getInstance().Integration = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)boxed;
			int iRead = GameManager.getInstance().Integration;

			// GameInit's handler, still in force after DDGame started the detectors again, marks the detection.
			Assert.True(Engine.QuitRequested);
			Assert.True(GameInit.IsDetected);
			Engine.Frame();
			Assert.False(File.Exists(Path.Combine(PersistentDir, "save.dat")));
		}
	}
}
