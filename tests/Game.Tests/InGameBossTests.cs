using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The bosses other than the ogre, each through src/'s own code on the engine loop. A test starts
/// the stage whose data brings the boss (16: the forest's troll, whose rocks are the BossRocks;
/// 31: the catacomb's spector; 2: the town's dark mage, in a side view where ballistas stand; 4:
/// the town's burglar, in a helical view), plays the host as the stage tests do (it calls the
/// collision callbacks where the engine would; the registered level designs lay the road, the
/// bridges and the ballistas), and drives the fight until the boss reaches its end state.
/// </summary>
public class InGameBossTests : EngineTest
{
	DDGameManager m_Manager;
	DDPartySystem m_Party;

	public InGameBossTests()
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.ClearRunLists();
		InGameHost.RegisterPrefabs();
		InGameHost.MakeParty(501, 502, 503);
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.ClearRunLists();
		base.Dispose();
	}

	/// <summary>Starts the stage, lets the player close its mission window, and finishes its hunt.</summary>
	void StartStageAndFinishTheHunt(int iStageID)
	{
		m_Manager = InGameHost.BuildStage(iStageID);
		m_Party = DDPartySystem.system;
		Engine.RunFrames(2);
		m_Manager.UIResumeGame();
		// The party runs onto the second piece of road, which lays the next one ahead.
		InGameHost.RunUntil(() => false, 0.5f);
		// Hits land exactly: no random spread around the attack.
		MonoSingleton<DDGame>.instance.m_fDamageRandomRange = 0f;
		m_Manager.OnChangeViewCondition();
	}

	/// <summary>The stage's boss view starts after its hunt, as in the stage tests; its boss comes.</summary>
	T StartBossView<T>(int iStageID) where T : Monster
	{
		StartStageAndFinishTheHunt(iStageID);
		m_Manager.OnBattleViewStart(true);
		Engine.RunFrames(2);
		return Assert.IsType<T>(HUD_BossStatePanel.instance.m_TargetMonster);
	}

	// The hero's attack trigger touches the target, as the engine reports it.
	void Strike(Component target)
	{
		m_Party.m_AttackCollider.SendMessage("OnTriggerEnter", target.collider);
	}

	float Distance(Component a, Component b) { return (a.transform.position - b.transform.position).magnitude; }

	/// <summary>
	/// Starts the stage and finishes its hunt; the party plays its mission-complete act, then runs on
	/// (the test playing its touches): the next piece it enters lays the bridge and the next view's
	/// pieces from their level designs, and the bridge's triggers take it into the view, whose target
	/// comes.
	/// </summary>
	T CrossBridgeInto<T>(int iStageID, VIEWMODE__ view) where T : Monster
	{
		// The player has had the Lua lobby's hint at the weapon skill, which the orcs felled on the way fill.
		PlayerPrefs.SetInt("NewTaskStep_" + (int)PROTOCOL.GAME.NEW_TASK.P_USER_SKILL_USE_, 0);
		StartStageAndFinishTheHunt(iStageID);
		InGameHost.RunUntil(() => false, 2f);
		Assert.True(m_Party.bIsStateControlAnimation);
		Assert.True(InGameHost.RunUntil(() => ViewModeManager.GetManager().GetCurrentViewMode() == view, 20f));
		Engine.Frame();
		Assert.Equal(view, DDPartySystem.FSM.currentStateFlag);
		return Assert.IsType<T>(HUD_BossStatePanel.instance.m_TargetMonster);
	}

	/// <summary>
	/// The next ballista the side view's level design stands ahead; the party runs up to it (the test
	/// playing its touches until just before the ballista's).
	/// </summary>
	Balista PlaceBallista()
	{
		Balista ballista = null;
		Assert.True(InGameHost.RunUntil(() => (ballista = Object.FindObjectsOfType<Balista>()
			.Where(b => !b.m_bShot && b.transform.position.z > m_Party.transform.position.z + 2f)
			.OrderBy(b => b.transform.position.z).FirstOrDefault()) != null, 20f));
		InGameHost.RunUntil(() => ballista.transform.position.z - m_Party.transform.position.z < 1.5f, 20f);
		while (m_Party.transform.position.z < ballista.transform.position.z)
			Engine.Frame();
		return ballista;
	}

	/// <summary>The spear flies on until it meets the target, where the engine reports the touch.</summary>
	void SpearHits(Balista ballista, Monster target)
	{
		for (int i = 0; i < 60 && Distance(ballista.m_Spear, target) > 1f; i++)
			Engine.Frame();
		Assert.True(Distance(ballista.m_Spear, target) <= 1f);
		ballista.m_Spear.SendMessage("OnTriggerEnter", target.collider);
	}

	/// <summary>A boss is taken away four seconds of game time after its death (the death's slow
	/// motion stretches them), and the battle then ends as a success.</summary>
	static void TakenAwayThenTheBattleIsWon(Component boss)
	{
		RunSeconds(4f);
		Assert.True(boss.gameObject.activeSelf);
		RunSeconds(1.5f);
		Assert.False(boss.gameObject.activeSelf);
		RunSeconds(3f);
		Assert.True(GameManager.getInstance().isBattleSucced);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheTrollIsKnockedAheadByABlowAndFallsIntoItsClearStateWhichClearsTheStageAndTakesItAway()
	{
		Boss_Troll troll = StartBossView<Boss_Troll>(16);
		// It came in at the party and runs along with it.
		Assert.Equal(BOSSTROLLSTATE_.Run, troll.FSM.currentStateFlag);
		Assert.Equal(1f, HUD_BossStatePanel.instance.m_BossHPBar.value);
		float fZ = troll.transform.position.z;

		Strike(troll);
		Assert.Equal(BOSSTROLLSTATE_.Hit, troll.FSM.currentStateFlag);
		Assert.True(HUD_BossStatePanel.instance.m_BossHPBar.value < 1f);
		Engine.Frame();
		Assert.True(troll.transform.position.z > fZ);

		// Worn down to its last point: the next blow fells it.
		troll.m_iCurrentHp = 1;
		Strike(troll);
		Assert.Equal(BOSSTROLLSTATE_.Clear, troll.FSM.currentStateFlag);
		Assert.True(troll.IsDead());
		Assert.True(MonoSingleton<DDGame>.instance.gameClear);
		// Its clear state holds: a further blow moves it no more.
		Strike(troll);
		Engine.Frame();
		Assert.Equal(BOSSTROLLSTATE_.Clear, troll.FSM.currentStateFlag);

		TakenAwayThenTheBattleIsWon(troll);
	}

	[Fact]
	public void AGoblinRockTheTrollBatsAtTheHeroIsBattedBackAndHitsTheTroll()
	{
		Boss_Troll troll = StartBossView<Boss_Troll>(16);
		// Seeded after the stage's manager, which seeds it by the clock as it wakes.
		Random.seed = 3;
		int iAttack = m_Party.activeCharacter.m_CharacterInfo.stats.GetStat(EquipEnum.DDSTAT_.MeleeAttack);

		// The troll throws and bats rocks in turn; now and then it bats a goblin rock.
		BossRock rock = null;
		for (int i = 0; i < 3000 && rock == null; i++)
		{
			Engine.Frame();
			rock = Object.FindObjectsOfType<BossRock>().FirstOrDefault(r => r.m_bMonsterBullet && r.FSM.currentState != null
				&& r.FSM.currentStateFlag == BOSSROCKSTATE_.HitBat);
		}
		Assert.NotNull(rock);
		Assert.Equal(BOSSTROLLSTATE_.HitBall, troll.FSM.currentStateFlag);

		// It flies at the hero, whose attack trigger meets it: the hero swings it back.
		while (rock.transform.position.z - m_Party.transform.position.z > 0.5f)
			Engine.Frame();
		int iHeroHp = m_Party.activeCharacter.iHP;
		rock.SendMessage("OnTriggerEnter", m_Party.m_AttackCollider.collider);
		Assert.Equal(BOSSROCKSTATE_.ReturnBoss, rock.FSM.GetNewStateFlag());
		Assert.Equal(iHeroHp, m_Party.activeCharacter.iHP);

		// It homes in on the troll and strikes it for the hero's own attack, then it is gone.
		int iTrollHp = troll.hp;
		for (int i = 0; i < 60 && Distance(rock, troll) > 1f; i++)
			Engine.Frame();
		Assert.True(Distance(rock, troll) <= 1f);
		rock.SendMessage("OnTriggerEnter", troll.collider);
		Assert.Equal(iTrollHp - iAttack, troll.hp);
		Assert.Equal(BOSSTROLLSTATE_.Hit, troll.FSM.currentStateFlag);
		Assert.False(rock.gameObject.activeSelf);
		Assert.False(rock.m_bStartReturnBoss);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSpectorIsKnockedAheadByABlowAndFallsIntoItsClearStateWhichClearsTheStageAndTakesItAway()
	{
		Boss_Spector spector = StartBossView<Boss_Spector>(31);
		// Arrived within ten of the party, it keeps to its side while its HP bar shows.
		Assert.Equal(BOSSSPECTORSTATE_.Idle, spector.FSM.currentStateFlag);
		Assert.True(HUD_BossStatePanel.instance.m_BossModePivot.activeSelf);
		float fZ = spector.transform.position.z;

		Strike(spector);
		Assert.Equal(BOSSSPECTORSTATE_.Hit, spector.FSM.currentStateFlag);
		Assert.True(HUD_BossStatePanel.instance.m_BossHPBar.value < 1f);
		Engine.Frame();
		Assert.True(spector.transform.position.z > fZ);

		// Worn down to its last point: the next blow fells it.
		spector.m_iCurrentHp = 1;
		Strike(spector);
		Engine.Frame();
		Assert.Equal(BOSSSPECTORSTATE_.Clear, spector.FSM.currentStateFlag);
		Assert.True(spector.IsDead());
		Assert.True(MonoSingleton<DDGame>.instance.gameClear);

		TakenAwayThenTheBattleIsWon(spector);
	}

	[Fact]
	public void TheDarkMageAppearsAheadInTheSideViewAndFallsToBallistaSpearsWhichClearsTheStageAndTakesItAway()
	{
		// The mage picks its attacks at random once worn down.
		Random.seed = 1;
		DarkMage mage = CrossBridgeInto<DarkMage>(2, VIEWMODE__.SIDE_);
		Engine.Frame();
		Assert.Equal(DARKMAGESTATE_.APPEAR_, mage.GetFSM().currentStateFlag);
		Assert.False(mage.m_MainCollider.enabled);

		// Its entrance over, it hovers eight ahead of the party as the side view's target.
		Engine.Frame();
		Assert.Equal(DARKMAGESTATE_.IDLE_, mage.GetFSM().currentStateFlag);
		Assert.True(mage.m_MainCollider.enabled);
		Assert.Same(mage, ViewModeManager.GetManager().m_State_Side.GetFirstAttackTarget());
		Assert.Equal(8f, mage.transform.position.z - m_Party.transform.position.z, 1);

		// A spear of a ballista the hero fires staggers it; it floats back to its idle.
		Balista ballista = PlaceBallista();
		Strike(ballista);
		SpearHits(ballista, mage);
		Assert.Equal(DARKMAGESTATE_.HITTED_, mage.GetFSM().currentStateFlag);
		Assert.True(HUD_BossStatePanel.instance.m_BossHPBar.value < 1f);
		Engine.RunFrames(2);
		Assert.Equal(DARKMAGESTATE_.IDLE_, mage.GetFSM().currentStateFlag);

		// Worn down to its last point: the next spear fells it, and it leaves the side view.
		mage.m_iCurrentHp = 1;
		ballista = PlaceBallista();
		Strike(ballista);
		SpearHits(ballista, mage);
		Assert.Equal(DARKMAGESTATE_.DEAD_, mage.GetFSM().currentStateFlag);
		Assert.True(mage.IsDead());
		Assert.Null(ViewModeManager.GetManager().m_State_Side.GetFirstAttackTarget());
		Assert.True(MonoSingleton<DDGame>.instance.gameClear);
		// Dead, it takes no escape when the view moves on, and is taken away when its death is played.
		mage.OnViewChange();
		Engine.Frame();
		Assert.False(mage.gameObject.activeSelf);
		Assert.Null(mage.GetFSM().currentState);

		RunSeconds(8f);
		Assert.True(GameManager.getInstance().isBattleSucced);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABallistaTheHeroStrikesFiresItsSpearOnceAtTheDarkMageWhichTheSpearHitsForTheHerosAttack()
	{
		DarkMage mage = CrossBridgeInto<DarkMage>(2, VIEWMODE__.SIDE_);
		Engine.RunFrames(2);
		int iAttack = m_Party.activeCharacter.m_CharacterInfo.stats.GetStat(EquipEnum.DDSTAT_.MeleeAttack);
		Balista ballista = PlaceBallista();
		Assert.False(ballista.m_bShot);
		Assert.False(ballista.m_Spear.gameObject.activeSelf);

		Strike(ballista);
		Assert.True(ballista.m_bShot);
		Assert.True(ballista.m_Spear.gameObject.activeSelf);
		Engine.Frame();
		// A second blow fires nothing: the spear flies on from where it was.
		Assert.True(m_Party.bIsStateControlAnimation);
		Vector3 vSpear = ballista.m_Spear.transform.position;
		Strike(ballista);
		Assert.Equal(vSpear, ballista.m_Spear.transform.position);

		// The spear flies at the mage and strikes it for the hero's own attack, then it is gone.
		int iHp = mage.hp;
		SpearHits(ballista, mage);
		Assert.Equal(iHp - iAttack, mage.hp);
		Assert.False(ballista.m_Spear.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBurglarOfTheHelicalViewLeapsFromABlowOutrunsTheNextAndFallsWhenCaughtWhichClearsTheStage()
	{
		Burglar burglar = CrossBridgeInto<Burglar>(4, VIEWMODE__.HELICAL_);
		// It spawned at the party and flees round the spiral.
		Assert.Equal(BURGLARSTATE.RUN_, burglar.FSM.currentStateFlag);
		Assert.True(burglar.bRotateHelical);

		Strike(burglar);
		Assert.Equal(BURGLARSTATE.JUMP_, burglar.FSM.currentStateFlag);
		Assert.True(HUD_BossStatePanel.instance.m_BossHPBar.value < 1f);
		// It sprints off: blows miss it until it slows down again.
		Assert.False(burglar.bHitAvailable);
		int iHp = burglar.hp;
		Strike(burglar);
		Assert.Equal(iHp, burglar.hp);
		for (int i = 0; i < 60 && !burglar.bHitAvailable; i++)
			Engine.Frame();
		Assert.True(burglar.bHitAvailable);

		// Worn down to its last point: the next blow fells it.
		burglar.m_iCurrentHp = 1;
		Strike(burglar);
		Assert.Equal(BURGLARSTATE.DEAD_, burglar.FSM.currentStateFlag);
		Assert.True(burglar.IsDead());
		Assert.True(MonoSingleton<DDGame>.instance.gameClear);

		// It is taken away three seconds of game time later (the death's slow motion stretches them).
		RunSeconds(3.5f);
		Assert.True(burglar.gameObject.activeSelf);
		RunSeconds(1f);
		Assert.False(burglar.gameObject.activeSelf);
		RunSeconds(4f);
		Assert.True(GameManager.getInstance().isBattleSucced);
		Assert.Empty(Engine.Errors);
	}
}
