using EquipEnum;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game run through src/'s own code on the engine loop: the test plays the host, building
/// the battle scene of stage 3 (Town: a forward hunt of ten orcs, then the ogre), or the tutorial's,
/// as the scene and its prefabs hold it (InGameHost), and calling the collision callbacks where the
/// engine would. Then the rules the run rests on: damage, stats, monster states, time.
/// </summary>
public class InGameStageTests : EngineTest
{
	DDGameManager m_Manager;
	DDPartySystem m_Party;

	public InGameStageTests()
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.RegisterPrefabs();
		InGameHost.MakeParty(501, 502, 503);
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>Starts stage 3 and lets the player close the mission window.</summary>
	void StartStage()
	{
		m_Manager = InGameHost.BuildStage(3);
		m_Party = DDPartySystem.system;
		Engine.RunFrames(2);
		m_Manager.UIResumeGame();
		RunSeconds(0.5f);
		// Hits land exactly: no random spread around the attack, and no critical or fatal roll.
		MonoSingleton<DDGame>.instance.m_fDamageRandomRange = 0f;
		SetChances(-10000, -10000);
	}

	// The hero's critical and fatal chances out of 10000 (10000: every roll, -10000: none).
	void SetChances(int iCritical, int iFatal)
	{
		DDPlayerCharacter hero = m_Party.activeCharacter;
		hero.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Critical, iCritical);
		hero.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Fatal, iFatal);
		hero.AccureStats();
	}

	Monster PlaceOrc(float fAhead)
	{
		MonoSingleton<DDGameConfig>.instance.m_bFullAssetMode = true;
		m_Manager.m_ObjectSpawner.LoadObject(DDOBJECT_TYPE__.ORC_);
		return (Monster)DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ORC_, m_Party.transform, new Vector3(0, 0, fAhead), VIEWMODE__.FOWARD_);
	}

	// The hero's attack trigger touches the target, as the engine reports it.
	void Strike(Monster target)
	{
		m_Party.m_AttackCollider.SendMessage("OnTriggerEnter", target.collider);
	}

	[Fact]
	public void TheStageOpensPausedOnItsMissionAndThePartyRunsForwardOnceResumed()
	{
		m_Manager = InGameHost.BuildStage(3);
		Engine.RunFrames(2);

		Assert.Equal("Stage 3", m_Manager.m_MissionDescName.text);
		Assert.Equal("Crusader", m_Manager.RoleNameLabel.text);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(TimeController.isPause);
		Assert.Equal(VIEWMODE__.FOWARD_, DDPartySystem.FSM.currentStateFlag);
		Assert.Equal(0f, DDPartySystem.system.transform.position.z);

		m_Manager.UIResumeGame();
		RunSeconds(1f);

		Assert.Equal(1f, Time.timeScale);
		Assert.False(TimeController.isPause);
		Assert.True(DDPartySystem.system.transform.position.z > 5f);
		Assert.Equal("Crusader", DDPartySystem.system.activeCharacter.m_CharacterInfo.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnOrcTheHeroStrikesLosesTheHerosAttackInHpAndFallsForTheScoreAndTheHunt()
	{
		StartStage();
		Monster_Normal orc = (Monster_Normal)PlaceOrc(3f);
		int iHp = orc.hp;
		int iAttack = m_Party.activeCharacter.GetFinalStat(DDSTAT_.MeleeAttack);
		Assert.Contains(orc, Monster.ActiveMonsterList);
		// The orc has stage 3's values (normal_hp), not the first stage's.
		Assert.Equal(130, iHp);

		Strike(orc);

		// The knight's attack in the run (181) against an orc of stage 3 (130 HP): one blow fells it.
		Assert.Equal(iHp - iAttack, orc.hp);
		Assert.Equal(MONSTERFWDSTATE_.DEAD_, orc.GetFSM().currentStateFlag);
		Assert.True(orc.IsDead());
		Assert.DoesNotContain(orc, Monster.ActiveMonsterList);
		Assert.Equal(1, (int)GameManager.getInstance().MaxCombo);
		// A normal monster is worth 10 points, and an orc is the target of the stage's hunt.
		Assert.Equal(10, (int)GameManager.getInstance().Integration);
		Assert.Equal(1, HUD_BossStatePanel.instance.m_CurrentCount);
	}

	[Fact]
	public void PickedUpItemsTakeEffectAndAreCountedForTheResult()
	{
		StartStage();
		DDPlayerCharacter hero = m_Party.activeCharacter;
		hero.SetiHP = 100;

		DDItem Pick(DDOBJECT_TYPE__ type)
		{
			DDItem item = (DDItem)DDObjectSpawner.PlaceObject(type, m_Party.transform, new Vector3(0, 0, 2), VIEWMODE__.FOWARD_);
			item.SendMessage("OnTriggerEnter", hero.m_ItemTrigger);
			return item;
		}

		Pick(DDOBJECT_TYPE__.COIN_);
		Pick(DDOBJECT_TYPE__.HEALPOTION_);
		Assert.True(hero.iHP > 100);
		Pick(DDOBJECT_TYPE__.SHIELDITEM_);
		Assert.True(hero.m_ShieldEfMR.gameObject.activeSelf);
		Pick(DDOBJECT_TYPE__.MAGNETITEM_);
		Assert.True(hero.magnetItemActivate);
		Pick(DDOBJECT_TYPE__.SPEEDPOTION_);
		Assert.True(hero.isActiveDash);

		// Each item is counted once under its kind and is worth 10 points.
		Assert.Equal(new[] { 1, 1, 1, 1, 1 }, GameManager.getInstance().ItemNum);
		Assert.Equal(50, (int)GameManager.getInstance().Integration);

		// A second touch of a used item gives nothing.
		DDItem coin = Pick(DDOBJECT_TYPE__.COIN_);
		coin.SendMessage("OnTriggerEnter", hero.m_ItemTrigger);
		Assert.Equal(2, GameManager.getInstance().ItemNum[(int)GameManager.ItemType.COIN_]);
	}

	[Fact]
	public void AFullGaugeFiresTheWeaponSkillWhichSlowsTimeForItsCutInAndEnds()
	{
		StartStage();
		DDPlayerCharacter hero = m_Party.activeCharacter;
		hero.UseWeaponSkill();
		Assert.False(hero.m_SpecifyWeaponSkill.activateSkill);

		hero.SkillGageFull();
		hero.UseWeaponSkill();

		Assert.True(hero.m_SpecifyWeaponSkill.activateSkill);
		Assert.Equal(0, hero.skillGage);
		Assert.Equal(TimeController.GetController().m_fConcentrateScale, Time.timeScale);

		RunSeconds(6f);

		Assert.False(hero.m_SpecifyWeaponSkill.activateSkill);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATagSwapsInTheNextCharacterOnceTheTagTimerHasRun()
	{
		StartStage();
		Assert.Equal(501u, m_Party.activeCharacter.m_iCharID);

		RunSeconds(9f);
		Assert.True(m_Party.tagEnable);
		Assert.True(m_Party.ChangeCharacterDirection(true));
		RunSeconds(1f);

		Assert.Equal(502u, m_Party.activeCharacter.m_iCharID);
		Assert.True(m_Party.activeCharacter.gameObject.activeSelf);
		Assert.False(m_Party.tagEnable);
	}

	[Fact]
	public void KillingTheStageBossClearsTheStageAndEndsTheBattleWithASuccess()
	{
		StartStage();
		// The hunt is done: the next view is the boss's.
		m_Manager.OnChangeViewCondition();
		m_Manager.OnBattleViewStart(true);
		RunSeconds(0.5f);

		Monster boss = HUD_BossStatePanel.instance.m_TargetMonster;
		Assert.IsType<Boss_Ogre>(boss);
		Assert.Equal(1, m_Manager.stageProgress);
		Assert.Equal(1f, HUD_BossStatePanel.instance.m_BossHPBar.value);

		// Worn down to its last point: the next blow that lands kills it.
		for (int i = 0; i < 20; i++)
		{
			boss.m_iCurrentHp = 1;
			Strike(boss);
			if (boss.IsDead())
				break;
			RunSeconds(0.5f);
		}
		Assert.True(boss.IsDead());
		Assert.Equal(0f, HUD_BossStatePanel.instance.m_BossHPBar.value);
		// The boss's death slows the game down for a moment.
		Assert.Equal(TimeController.GetController().m_fSlowMotionScale, Time.timeScale);
		Assert.True(HUD_BossStatePanel.instance.m_bEndMission);
		Assert.True(MonoSingleton<DDGame>.instance.gameClear);
		Assert.False(GameManager.getInstance().InBattleFlage);
		Assert.False(GameManager.getInstance().isBattleSucced);

		RunSeconds(8f);

		Assert.True(GameManager.getInstance().isBattleSucced);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AGameOverWithNoRevivesLeftEndsTheBattleAsAFailure()
	{
		StartStage();
		GameManager.getInstance().CaseNum = 0;

		MonoSingleton<DDGame>.instance.GameOver();
		RunSeconds(1f);
		Assert.True(m_Manager.m_GameOverSprite1.gameObject.activeSelf);
		Assert.True(GameManager.getInstance().InBattleFlage);

		RunSeconds(2f);
		Assert.False(GameManager.getInstance().InBattleFlage);
		Assert.False(GameManager.getInstance().isBattleSucced);
	}

	[Fact]
	public void ACriticalBlowDoublesTheHerosAttackAndAFatalOneMultipliesItByFive()
	{
		StartStage();
		SetChances(10000, -10000);
		int iAttack = m_Party.activeCharacter.GetFinalStat(DDSTAT_.MeleeAttack);
		Monster orc = PlaceOrc(3f);
		Strike(orc);
		Assert.Equal(2 * iAttack, orc.actualDamage);
		Assert.True(orc.Critical);

		SetChances(-10000, 10000);
		orc = PlaceOrc(4f);
		Strike(orc);
		Assert.Equal(5 * iAttack, orc.actualDamage);
	}

	[Fact]
	public void BonusDamageAndSmashesStackForTheNextBlowOnly()
	{
		StartStage();
		DDPlayerCharacter hero = m_Party.activeCharacter;
		int iAttack = hero.GetFinalStat(DDSTAT_.MeleeAttack);
		Monster orc = PlaceOrc(3f);
		orc.m_iCurrentHp = 100000;

		// +50% of the attack, then two 1.5 smashes make 2.0.
		hero.SetAdditionalDamage(0.5f);
		hero.SetSmashDamage(1.5f, null);
		hero.SetSmashDamage(1.5f, null);
		Strike(orc);
		Assert.Equal((iAttack + iAttack / 2) * 2, orc.actualDamage);

		Strike(orc);
		Assert.Equal(iAttack, orc.actualDamage);
	}

	[Fact]
	public void AnOrcInAttackModeReadiesItsChargeOnceThePartyIsWithinFifteen()
	{
		StartStage();
		Monster_Normal orc = (Monster_Normal)PlaceOrc(25f);
		orc.m_bAttackMode = true;
		float fLine = orc.transform.position.z - 15f;
		Engine.Frame();

		while (m_Party.transform.position.z <= fLine)
		{
			Assert.Equal(MONSTERFWDSTATE_.IDLE_, orc.GetFSM().currentStateFlag);
			Engine.Frame();
		}
		Engine.Frame();
		Assert.Equal(MONSTERFWDSTATE_.READY_ATTACK_, orc.GetFSM().currentStateFlag);
	}

	[Fact]
	public void AnOrcThatSurvivesABlowIsHitAndADeadOneTakesNoMoreBlows()
	{
		StartStage();
		DDPlayerCharacter hero = m_Party.activeCharacter;
		Monster_Normal orc = (Monster_Normal)PlaceOrc(3f);
		orc.m_iCurrentHp = 1000;
		Strike(orc);
		Assert.Equal(MONSTERFWDSTATE_.HITTED_, orc.GetFSM().currentStateFlag);
		Assert.False(orc.IsDead());

		orc.m_iCurrentHp = 1;
		Strike(orc);
		Assert.True(orc.IsDead());
		int iBlows = hero.meleeAttackCount;
		int iHp = orc.hp;
		Strike(orc);
		Assert.Equal(iBlows, hero.meleeAttackCount);
		Assert.Equal(iHp, orc.hp);
	}

	[Fact]
	public void ABoostItemAndPartyBuffsAddUpInTheHerosStats()
	{
		// Boost 18, bought before the run: +20% health and attack.
		MonoSingleton<DDPlayer>.instance.boostItemID = 18;
		StartStage();
		DDPlayerCharacter hero = m_Party.activeCharacter;
		// The knight in the run: hp 1450 and attack 165, 181 with Valor's +10%; each then +20%, in
		// floats cut to whole points (1450 * 1.2 comes just under 1740).
		Assert.Equal(1739, hero.GetFinalStat(DDSTAT_.Hp));
		Assert.Equal(217, hero.GetFinalStat(DDSTAT_.MeleeAttack));

		// A party buff adds to the hero's own in percent (165 * 1.3 = 214, then +20%), but to
		// defence in points.
		int iDefence = hero.GetFinalStat(DDSTAT_.Defence);
		m_Party.AddPartyBuffStat(DDSTAT_.MeleeAttack, 20);
		m_Party.AddPartyBuffStat(DDSTAT_.Defence, 7);
		hero.UpdateStats();
		Assert.Equal(256, hero.GetFinalStat(DDSTAT_.MeleeAttack));
		Assert.Equal(iDefence + 7, hero.GetFinalStat(DDSTAT_.Defence));
	}

	[Fact]
	public void APauseStopsTheGameEvenInASlowMotionWhichRunsOutItsRealTimeAfterTheResume()
	{
		StartStage();
		TimeController time = TimeController.GetController();
		time.StartSlowMotion(1f);
		Assert.Equal(time.m_fSlowMotionScale, Time.timeScale);

		IngameWindow_Pause pause = InGameHost.Wire(MonoSingleton<IngameWindow_Pause>.instance);
		pause.Pause();
		float fZ = m_Party.transform.position.z;
		RunSeconds(2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(fZ, m_Party.transform.position.z);

		pause.Resume();
		RunSeconds(0.5f);
		Assert.Equal(time.m_fSlowMotionScale, Time.timeScale);
		RunSeconds(0.6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(m_Party.transform.position.z > fZ);
	}

	[Fact]
	public void TheTutorialsFirstStepWaitsForTheHerosBlowThenTheNextOneBegins()
	{
		m_Manager = InGameHost.BuildStage(1, true);
		m_Party = DDPartySystem.system;
		TutorialManager tutorial = TutorialManager.instance;
		RunSeconds(1.2f);
		Assert.Equal(0, tutorial.sequenceIndex);
		Assert.Equal("ts_03_Attack", NPCDialog.instance.m_BalloonLabel.text);

		// After its line the step spreads ten monsters and waits for the hero's first blow.
		RunSeconds(2f);
		Monster_Normal[] monsters = Object.FindObjectsOfType<Monster_Normal>();
		Assert.Equal(10, monsters.Length);
		Assert.False(NPCDialog.instance.m_DialogPivot.activeSelf);
		Assert.Equal(0, tutorial.sequenceIndex);

		Strike(monsters[0]);
		RunSeconds(0.5f);
		Assert.Equal(1, tutorial.sequenceIndex);
		Assert.True(m_Manager.m_bTutorialMonsterAttackEnable);
		// The next step lets the skeleton come, then stops the time for its line.
		RunSeconds(3.7f);
		Assert.Equal("ts_04_MonsterAttack", NPCDialog.instance.m_BalloonLabel.text);
		Assert.Equal(0f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}
}
