using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as its users run it in the player: typed lines (Hand) applied by Program's own loop,
/// which plays the physics engine's touches after each frame.
/// </summary>
public class PlayerHandTests : EngineTest
{
	public PlayerHandTests() { Singleton.DisposeAllSingletonObject(); InGameHost.ClearRunLists(); }

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.ClearRunLists();
		base.Dispose();
	}

	/// <summary>Runs the player's frames until the condition holds or the seconds of game time have passed.</summary>
	static bool Play(Func<bool> condition, float fSeconds)
	{
		for (float t = 0; t < fSeconds && !Engine.QuitRequested; t += Engine.FrameStep)
		{
			if (condition())
				return true;
			Program.Frame();
		}
		return condition();
	}

	static void Type(string strLine) { Assert.True(Hand.Type(strLine)); }

	static bool LastBattle(string strCheck) { return UI.ResourceManager.MainUIState.LuaDoString("assert(LastBattle and " + strCheck + ")"); }

	/// <summary>The Lua lobby hands over its knight, puts it in the party and enters the stage; the player taps the mission window's button.</summary>
	static void EnterStage(int iStageID, int iLevel = 10)
	{
		Type("lua local ba = WriteByteArray() ba:WriteInt(1) ba:WriteInt(501) ba:WriteUTF('Knight') ba:WriteInt(" + iLevel + ") " +
			"InitGamePlayerData(ba) PlayBattle(501) TestStartBattle(" + iStageID + ")");
		StartTheMission();
	}

	/// <summary>The stage loaded, the player taps the mission window's button, which starts the run.</summary>
	static void StartTheMission()
	{
		Assert.True(Play(() => Application.loadedLevelName == "MainGame" && DDGameManager.isCreated, 5f));
		Play(() => false, 0.1f);
		Assert.Equal(0f, Time.timeScale);
		Type("click MainBattleObject/GameManager/m_MissionDescPivot/Button_Start");
		Assert.True(Play(() => !TimeController.GetController().isStop, 0.1f));
	}

	/// <summary>On the title scene (PreIntro) the player taps its tutorial button.</summary>
	static void StartTheTutorial()
	{
		Type("click StartRoot/Button_Tutorial");
		Assert.True(Play(() => Application.loadedLevelName == "Tutorial" && TutorialManager.isCreated, 10f));
	}

	[Fact]
	public void StageThreeFromTheLuaLobbyIsHuntedAndItsOgreFelledByPlayToTheClear()
	{
		using (Program.Start())
		{
			EnterStage(3);
			Assert.True(Play(() => HUD_BossStatePanel.instance.m_TargetMonster is Boss_Ogre, 40f));
			Assert.True(HUD_BossStatePanel.instance.m_CurrentCount >= HUD_BossStatePanel.instance.m_TotalCount);
			Assert.True(Play(() => MonoSingleton<DDGame>.instance.gameClear, 180f));
			// Its death is played, then the battle ends as won, the lobby hears of it and takes the battle away.
			Play(() => false, 8f);
			Assert.True(LastBattle("LastBattle.id == 3 and LastBattle.succeeded"));
			Assert.Null(GameObject.Find("MainBattleObject"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void KnockedBackGoblinsComeToRestWithinReachAndStageTwentysHuntReachesItsGoal()
	{
		using (Program.Start())
		{
			EnterStage(20);
			// A goblin takes more than one blow: each pushes it on ahead of the party, where it stops.
			Monster goblin = null;
			Assert.True(Play(() => (goblin = Monster.ActiveMonsterList.Find(m => m.m_iCurrentHp < m.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp) && !m.IsDead())) != null, 10f));
			Assert.True(goblin.rigidbody.velocity.z > 0f);
			Assert.True(Play(() => goblin.rigidbody.velocity.magnitude < 0.5f || goblin.IsDead(), 1f));
			Assert.True(Play(() => HUD_BossStatePanel.instance.m_CurrentCount >= HUD_BossStatePanel.instance.m_TotalCount, 40f));
			Assert.True(Play(() => ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.BOSS_, 20f));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void StageTwentysTrollFallsToTheGoblinRocksItsKnightBatsBackByPlay()
	{
		using (Program.Start())
		{
			EnterStage(20, 70);
			Assert.True(Play(() => HUD_BossStatePanel.instance.m_TargetMonster is Boss_Troll, 60f));
			Boss_Troll troll = (Boss_Troll)HUD_BossStatePanel.instance.m_TargetMonster;
			// The knight watches the goblin rock in the troll's hand and in its flight at the party, and
			// steps into its lane whenever it sees it in another, once it stands still after its last step;
			// with no rock in sight it steps into the lane of the troll that swings its hammer before it.
			// Each rock that flies at it is batted back: none flies past.
			Transform hero = DDPartySystem.system.transform;
			float fLastX = hero.position.x;
			int iFrame = 0, iSwiped = -10, iPassed = 0;
			BossRock seen = null;
			Assert.True(Play(() =>
			{
				iFrame++;
				bool bStill = Mathf.Abs(hero.position.x - fLastX) < 0.01f;
				fLastX = hero.position.x;
				BossRock rock = Array.Find(UnityEngine.Object.FindObjectsOfType<BossRock>(), r => r.m_bMonsterBullet && !r.m_bStartReturnBoss);
				if (seen != null && seen != rock && !seen.m_bStartReturnBoss && seen.gameObject.activeSelf)
					iPassed++;
				seen = rock;
				Transform target = rock != null ? rock.transform : troll.FSM.currentState != null && troll.FSM.currentStateFlag == BOSSTROLLSTATE_.MeleeAttack ? troll.transform : hero;
				float dx = target.position.x - hero.position.x;
				if (Mathf.Abs(dx) > 1.5f && bStill && iFrame >= iSwiped + 5)
				{
					Type(dx > 0 ? "swipe right" : "swipe left");
					iSwiped = iFrame;
				}
				return troll.IsDead();
			}, 400f));
			Assert.Equal(0, iPassed);
			Assert.True(MonoSingleton<DDGame>.instance.gameClear);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheHudsPauseStopsTheRunResumeGoesOnAndARefusedReviveReturnsTheResultToTheLuaLobby()
	{
		using (Program.Start())
		{
			EnterStage(3);
			Type("click MainBattleObject/GameManager/m_PauseButton");
			Assert.True(Play(() => TimeController.GetController().isStop, 0.1f));
			Assert.NotNull(GameObject.Find("MainBattleObject/IngameWindow_Pause/WindowPivot"));
			Type("click MainBattleObject/IngameWindow_Pause/WindowPivot/Button_Resume");
			Assert.True(Play(() => !TimeController.GetController().isStop, 0.1f));
			float z = DDPartySystem.system.transform.position.z;
			Play(() => false, 1f);
			Assert.True(DDPartySystem.system.transform.position.z > z);
			// The game over's revive button is not there while the hero lives.
			Assert.Null(GameObject.Find("MainBattleObject/GameManager/m_GameOverSprite/Button_Revive"));

			// The party falls; the player, with no diamonds, asks for a revive during the countdown.
			MonoSingleton<DDGame>.instance.GameOver();
			Assert.True(Play(() => GameObject.Find("MainBattleObject/GameManager/m_GameOverSprite/Button_Revive") != null, 3f));
			Play(() => false, 2f);
			Type("click MainBattleObject/GameManager/m_GameOverSprite/Button_Revive");
			Assert.True(Play(() => !GameManager.getInstance().InBattleFlage && LastBattle("LastBattle.id == 3"), 3f));
			Assert.True(LastBattle("not LastBattle.succeeded"));
			Assert.Equal(3, GameManager.getInstance().CaseNum);
			Assert.Null(GameObject.Find("MainBattleObject"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ThePauseWindowsLobbyButtonEndsTheBattleAsLostAndTheLobbyTakesItAway()
	{
		using (Program.Start())
		{
			EnterStage(3);
			Play(() => false, 2f);
			Type("click MainBattleObject/GameManager/m_PauseButton");
			Type("click MainBattleObject/IngameWindow_Pause/WindowPivot/Button_Lobby");
			Assert.True(Play(() => GameObject.Find("MainBattleObject") == null, 1f));
			Assert.True(LastBattle("LastBattle.id == 3 and not LastBattle.succeeded"));
			Play(() => false, 2f);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void AFirstStartsTutorialIsSkippedByItsPromptIntoTheDownload()
	{
		using (Program.Start())
		{
			// After Main's boot, which loads no title scene itself.
			Engine.LoadScene("PreIntro");
			StartTheTutorial();
			// No leaves the prompt and the tutorial as they were.
			Type("click MainBattleObject/Button_Skip");
			Type("click MainBattleObject/UI_SkipTutorial/Button_No");
			Play(() => false, 0.2f);
			Assert.Equal("Tutorial", Application.loadedLevelName);
			Assert.Null(GameObject.Find("MainBattleObject/UI_SkipTutorial"));
			Type("click MainBattleObject/Button_Skip");
			Type("click MainBattleObject/UI_SkipTutorial/Button_Yes");
			Assert.True(Play(() => Application.loadedLevelName == "DownloadAssetBundle", 5f));
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>The download after the tutorial, its zip served by the player's resource server, completes; its button goes on to the title.</summary>
	static void DownloadToTheTitle()
	{
		Assert.True(Play(() => GameObject.Find("DDAssetBundleDownload/Button_Relaunch") != null, 10f));
		Type("click DDAssetBundleDownload/Button_Relaunch");
		Assert.True(Play(() => Application.loadedLevelName == "PreIntro" && GameObject.Find("StartRoot") != null, 10f));
	}

	[Fact]
	public void TheTutorialsSkipInTheSpiralLeavesNoneOfTheBattleInTheDownloadAndItsPartyPlaysTheTitlesBattle()
	{
		using (Program.Start("PreIntro"))
		{
			StartTheTutorial();
			Assert.True(FollowTheTutorial(() => ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ && Burglar.burglar != null, 240f));
			Play(() => false, 2f);
			Type("click MainBattleObject/Button_Skip");
			Type("click MainBattleObject/UI_SkipTutorial/Button_Yes");
			Assert.True(Play(() => Application.loadedLevelName == "DownloadAssetBundle", 5f));
			// The load takes the battle away with all it holds; what it kept across goes on without it.
			Play(() => false, 3f);
			Assert.Null(GameObject.Find("MainBattleObject"));
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Monster>());
			Assert.Empty(Engine.Errors);

			// The tutorial's party, kept, plays the title's battle: the Crusader runs and fells the hunt's monsters.
			DownloadToTheTitle();
			Type("click StartRoot/Button_Battle");
			StartTheMission();
			Assert.Equal(501u, DDPartySystem.system.activeCharacter.m_iCharID);
			float z = DDPartySystem.system.transform.position.z;
			Assert.True(Play(() => HUD_BossStatePanel.instance.m_CurrentCount > 0, 20f));
			Assert.True(DDPartySystem.system.transform.position.z > z + 10f);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TypedSwipesMoveTheRunnerBetweenLanesAndTapsReachTheGame()
	{
		using (Program.Start())
		{
			EnterStage(3);
			Play(() => false, 1f);
			Transform hero = DDPartySystem.system.transform;
			float x = hero.position.x;
			// With no swipe, the runner faces the same way from frame to frame.
			bool bRight = DDPartySystem.system.bIsSideDirRight;
			Program.Frame();
			Assert.Equal(bRight, DDPartySystem.system.bIsSideDirRight);
			Type("swipe left");
			Play(() => false, 1f);
			Assert.True(hero.position.x < x - 1f);
			Type("swipe right");
			Type("swipe right");
			Play(() => false, 1.5f);
			Assert.True(hero.position.x > x + 1f);
			Assert.False(Hand.Type("poke"));
			// A tap is a press for one frame, then its release.
			Type("tap");
			Program.Frame();
			Assert.True(Input.GetMouseButtonDown(0));
			Program.Frame();
			Assert.False(Input.GetMouseButton(0));
			Assert.True(Input.GetMouseButtonUp(0));
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>
	/// Runs the player's frames as the player follows the tutorial's hints: a tap as the tap hand
	/// shows, the tag and skill buttons while their hints show; in the spiral it jumps the ghost's
	/// traps as they come, a tap and another as the party falls.
	/// </summary>
	static bool FollowTheTutorial(Func<bool> condition, float fSeconds)
	{
		TutorialManager tutorial = TutorialManager.instance;
		StatePC_Helical jump = DDPartySystem.system.m_State_Helical;
		int iFrame = 0, iTap = -4;
		bool bHandShown = false;
		return Play(() =>
		{
			if (condition())
				return true;
			iFrame++;
			bool bHand = UserInputGuide.instance.m_TouchGuide.activeSelf;
			bool bTrap = ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ && (jump.IsGround() || jump.ySpeed < 0) &&
				Array.Exists(UnityEngine.Object.FindObjectsOfType<BoobyTrap>(), b =>
				{
					Vector3 v = b.transform.position - DDPartySystem.system.transform.position;
					return new Vector2(v.x, v.z).magnitude < (jump.IsGround() ? 2f : 2.5f);
				});
			if ((bTrap && iFrame >= iTap + 4) || (bHand && !bHandShown)) { Type("tap"); iTap = iFrame; }
			else if (iFrame % 6 == 0 && tutorial.m_DragTagUI.activeSelf) Type("click MainBattleObject/TagUI/TagButton");
			else if (iFrame % 6 == 0 && tutorial.m_DragSkillUI.activeSelf) Type("click MainBattleObject/UI_SkillGage/skillButton");
			bHandShown = bHand;
			return false;
		}, fSeconds);
	}

	[Fact]
	public void AFirstStartsTutorialFollowedByItsHintsPlaysPastTheGargoyleAndOutOfTheSpiralIntoTheBossViewWhoseFallLeadsOnToTheDownload()
	{
		using (Program.Start("PreIntro"))
		{
			StartTheTutorial();
			// The side view's jumps leave its gargoyle in place: it falls, and the side view ends (TS_17).
			Assert.True(FollowTheTutorial(() => TutorialManager.instance.sequenceIndex == 15, 180f));
			// The ghost the spiral brings is caught, and the spiral's way out leads into the boss view.
			Assert.True(FollowTheTutorial(() => ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.BOSS_, 90f));
			Assert.True(Burglar.burglar.IsDead());
			// The last boss falls to the Hunter's arrows and skill, and the tutorial goes on to the
			// download by itself, its battle gone with the clear it had begun.
			Assert.True(FollowTheTutorial(() => Application.loadedLevelName == "DownloadAssetBundle", 600f));
			Play(() => false, 8f);
			Assert.Null(GameObject.Find("MainBattleObject"));
			Assert.Empty(Engine.Errors);

			// From the title, the tutorial plays again from its first step with the party it kept.
			DownloadToTheTitle();
			StartTheTutorial();
			Assert.True(FollowTheTutorial(() => TutorialManager.instance.sequenceIndex == 1, 60f));
			Assert.Empty(Engine.Errors);
		}
	}
}
