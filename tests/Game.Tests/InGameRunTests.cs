using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game run as the level designs, the monsters' attacks and the HUD carry it: the test plays
/// the host, building the battle scene through player/ (or starting the game from the player's
/// start and entering the stage as the Lua lobby does), and plays the collisions the physics engine
/// would (InGameHost.Frame).
/// </summary>
public class InGameRunTests : EngineTest
{
	public InGameRunTests()
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.ClearRunLists();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.ClearRunLists();
		base.Dispose();
	}

	/// <summary>Builds stage 3 (Town: a hunt of ten orcs, then the ogre) with the party of three, and lets the player close its mission window.</summary>
	static DDGameManager StartStage()
	{
		InGameHost.RegisterPrefabs();
		InGameHost.MakeParty(501, 502, 503);
		DDGameManager manager = InGameHost.BuildStage(3);
		Engine.RunFrames(2);
		manager.UIResumeGame();
		return manager;
	}

	[Fact]
	public void TheRoadIsLaidAheadPieceByPieceEachWithItsPartOfTheDesignAndThePiecesBehindAreTakenAway()
	{
		StartStage();
		DDPartySystem party = DDPartySystem.system;
		// The two pieces the stage starts on, and no design on them.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<LevelData>().Length);
		Assert.Empty(Monster.ActiveMonsterList);

		// Entering the second piece lays a third; the design's first part comes on it, one object a frame.
		Assert.True(InGameHost.RunUntil(() => Monster.ActiveMonsterList.Count == 3, 2f));
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<LevelData>().Length);
		Assert.Equal(new[] { 26f, 32f, 38f }, Monster.ActiveMonsterList.Select(m => m.transform.position.z).OrderBy(z => z));
		Assert.All(Monster.ActiveMonsterList, m => Assert.IsType<Monster_Normal>(m));
		Assert.True(InGameHost.RunUntil(() => DDItem.activeItemList.Any(i => i is Coin && i.transform.position.z == 23f), 0.2f));

		// Halfway along it the piece behind goes; the road never holds more than three pieces.
		for (int i = 0; i < 300; i++)
		{
			InGameHost.Frame();
			Assert.InRange(UnityEngine.Object.FindObjectsOfType<LevelData>().Length, 2, 3);
		}
		Assert.True(party.transform.position.z > 50f);
		Assert.True(HUD_BossStatePanel.instance.m_CurrentCount > 0);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnOrcsSwingHitsTheHeroAsItCharges()
	{
		StartStage();
		DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;
		DDGameManager.instance.m_ObjectSpawner.LoadObject(DDOBJECT_TYPE__.ORC_);
		Monster_Normal orc = (Monster_Normal)DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ORC_, DDPartySystem.system.transform, new Vector3(0, 0, 16f), VIEWMODE__.FOWARD_);
		orc.m_bAttackMode = true;
		int iHp = hero.iHP;

		// It readies its charge, then swings as it charges at the hero: the swing lands before the
		// hero's blow, and a hit takes five points before the sixth stage.
		Assert.True(InGameHost.RunUntil(() => orc.GetFSM().currentState != null && orc.GetFSM().currentStateFlag == MONSTERFWDSTATE_.MELEE_ATTACK_, 3f));
		Assert.True(InGameHost.RunUntil(() => hero.iHP <= iHp - 5, 0.3f));
		// (A second's tick of the run may have taken its two points meanwhile.)
		Assert.InRange(iHp - hero.iHP, 5, 7);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AHitOnTheHeroLowersItsHpBarAndShakesIt()
	{
		StartStage();
		DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;

		// The bar's tween has played its first round out.
		RunSeconds(4f);
		Assert.False(PC_HPBar.instance.m_DamagedTween.enabled);

		int iHp = hero.iHP;
		float fBar = PC_HPBar.instance.m_HPBar.value;
		hero.Hitted(100);

		// Stages before the sixth take five points a hit.
		Assert.Equal(iHp - 5, hero.iHP);
		Assert.True(PC_HPBar.instance.m_HPBar.value < fBar);
		Assert.True(PC_HPBar.instance.m_DamagedTween.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EveryPooledObjectOfThePoolTableIsAPrefabOfItsKind()
	{
		StartStage();
		DBConnection db = new DBConnection();
		db.LoadDirect("ObjPSize");
		SQLiteQuery q = db.GetQuary("SELECT type FROM ObjectPoolSize");
		int iTypes = 0;
		// A pool makes its first objects from the prefab at once, each by its DDObject script.
		for (; q.Step(); iTypes++)
			DDGameManager.instance.m_ObjectSpawner.LoadObject((DDOBJECT_TYPE__)Enum.Parse(typeof(DDOBJECT_TYPE__), q.GetString("type")));
		q.Close();
		db.Close();
		Assert.Equal(38, iTypes);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHuntsCountOnTheHudStartsAtNoneOfTheStagesGoal()
	{
		StartStage();

		Assert.True(HUD_BossStatePanel.instance.m_CollectModePivot.activeSelf);
		Assert.Equal("0/" + DDGameManager.instance.totalGoalQuantity, HUD_BossStatePanel.instance.m_CollectCountLabel.text);
		// The stage's whole goal: the hunt's ten orcs and the boss.
		Assert.Equal(11, DDGameManager.instance.totalGoalQuantity);
	}

	[Fact]
	public void TheFirstPlayOfStageOneStopsOnTheBalloonOverTheBossHeadUntilItCloses()
	{
		using (Program.Start())
		{
			DDGameManager manager = InGameHost.EnterFromTheLobby(1, 10);

			manager.UIResumeGame();

			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("assert(NewTask.Show)"));
			Assert.Equal(0, PlayerPrefs.GetInt("NewTaskStep_10", -1));
			Assert.True(TimeController.GetController().isStop);

			// The balloon's close resumes the run.
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("ResumeGameByNewTask()"));
			RunSeconds(1f);
			Assert.True(DDPartySystem.system.transform.position.z > 1f);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>
	/// Runs stage 3 from the lobby through its hunt to its boss: the design's orcs swing at the hero
	/// (a swing takes five points before the sixth stage, the run two a second) and fall to its blows,
	/// it picks up the design's items, and once ten orcs are down the next piece lays the bridge,
	/// which leads into the boss's view.
	/// </summary>
	static Boss_Ogre HuntToTheBoss()
	{
		InGameHost.EnterFromTheLobby(3, 10).UIResumeGame();
		DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;
		int iHits = 0, iLastHp = hero.iHP;
		Assert.True(InGameHost.RunUntil(() =>
		{
			if (hero.iHP < iLastHp - 2) iHits++;
			iLastHp = hero.iHP;
			return HUD_BossStatePanel.instance.m_TargetMonster is Boss_Ogre;
		}, 60f));
		Assert.True(iHits > 0);
		Assert.True(GameManager.getInstance().ItemNum.Sum() > 0);
		Assert.True(HUD_BossStatePanel.instance.m_CurrentCount >= 10);
		Assert.Equal(VIEWMODE__.BOSS_, ViewModeManager.GetManager().GetCurrentViewMode());
		Assert.Empty(Engine.Errors);
		return (Boss_Ogre)HUD_BossStatePanel.instance.m_TargetMonster;
	}

	[Fact]
	public void ARunFromTheLobbyHuntsItsOrcsCrossesTheBridgeAndClearsTheStageOnTheOgre()
	{
		using (Program.Start())
		{
			Boss_Ogre ogre = HuntToTheBoss();
			// It hides to the front once below half its HP, once more below a fifth, and no more.
			int iMaxHp = ogre.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
			ogre.m_iCurrentHp = iMaxHp * 2 / 5;
			Assert.True(ogre.CheckFrontHide());
			Assert.False(ogre.CheckFrontHide());
			ogre.m_iCurrentHp = iMaxHp / 10;
			Assert.True(ogre.CheckFrontHide());
			Assert.False(ogre.CheckFrontHide());
			// Worn down to its last point: the hero's next blow that lands fells it.
			Assert.True(InGameHost.RunUntil(() => { ogre.m_iCurrentHp = Math.Min(ogre.m_iCurrentHp, 1); return ogre.IsDead(); }, 60f));
			Assert.True(MonoSingleton<DDGame>.instance.gameClear);
			// Its death is played, then the battle ends as won and the lobby hears of it.
			RunSeconds(10f);
			Assert.True(GameManager.getInstance().isBattleSucced);
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("assert(LastBattle.id == 3 and LastBattle.succeeded)"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheOgresRangeAttackClipThrowsItsHammersByItsEventsAndOneLandsOnTheHero()
	{
		using (Program.Start())
		{
			Boss_Ogre ogre = HuntToTheBoss();
			DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;
			Assert.True(InGameHost.RunUntil(() => ogre.GetFSM().currentState == ogre.m_State_Idle && ogre.transform.position.z > hero.transform.position.z + 5f, 10f));
			ogre.GetFSM().ChangeState(BOSSOGRESTATE_.RANGEATT_);
			Assert.True(InGameHost.RunUntil(() => ogre.GetFSM().currentState == ogre.m_State_RangeAttack, 0.1f));
			// The slots are random; the hero stands in the first one.
			Vector3 vFirst = ogre.m_State_RangeAttack.m_ShootPos_Array[0];
			ogre.m_State_RangeAttack.m_ShootPos_Array[0] = new Vector3(DDPartySystem.system.transform.position.x, vFirst.y, 0f);
			// Each round of the clip throws a hammer at its middle, which lands where the hero runs;
			// the round after the stage's three ends the attack.
			int iHits = 0, iLastHp = hero.iHP;
			Assert.True(InGameHost.RunUntil(() =>
			{
				if (hero.iHP <= iLastHp - 5) iHits++;
				iLastHp = hero.iHP;
				return ogre.GetFSM().currentState == ogre.m_State_Idle;
			}, 4f));
			Assert.Equal(3, ogre.m_State_RangeAttack.m_iShootCount);
			Assert.True(iHits > 0);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ARunFromTheLobbyWhoseHeroRunsOutOfHpUnderTheMonstersSwingsEndsInAGameOver()
	{
		using (Program.Start())
		{
			// The catacomb's hardest stage for a first-level knight with little HP left: its skeletons
			// take several blows each and swing at it, each hit taking its full damage, until one takes
			// its last points.
			InGameHost.EnterFromTheLobby(135, 1).UIResumeGame();
			DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;
			hero.SetiHP = 200;
			int iLastHp = hero.iHP;
			Assert.True(InGameHost.RunUntil(() => { if (!hero.isDead) iLastHp = hero.iHP; return hero.isDead; }, 120f));
			Assert.True(iLastHp > 10);
			// The game over is played, its revive offer counts down unanswered, and the battle ends as lost.
			RunSeconds(20f);
			Assert.False(GameManager.getInstance().InBattleFlage);
			Assert.False(GameManager.getInstance().isBattleSucced);
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("assert(LastBattle.id == 135 and not LastBattle.succeeded)"));
			Assert.Empty(Engine.Errors);
		}
	}
}
