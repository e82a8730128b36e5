using EquipEnum;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game run through src/'s own code on the engine loop: the test plays the host, building
/// the battle scene of stage 3 (Town: a forward hunt of ten orcs, then the ogre) as the scene and
/// its prefabs hold it (InGameHost), and calling the collision callbacks where the engine would.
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
		// Hits land exactly: no random spread around the attack.
		MonoSingleton<DDGame>.instance.m_fDamageRandomRange = 0f;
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
	public void AnOrcTheHeroStrikesLosesTheHerosAttackInHpAndFalls()
	{
		StartStage();
		Monster_Normal orc = (Monster_Normal)PlaceOrc(3f);
		int iHp = orc.hp;
		int iAttack = m_Party.activeCharacter.GetFinalStat(DDSTAT_.MeleeAttack);
		Assert.Contains(orc, Monster.ActiveMonsterList);

		Strike(orc);

		// Knight attack 159 (level 10) against an orc of stage 3 (130 HP): one blow fells it.
		Assert.Equal(iHp - iAttack, orc.hp);
		Assert.Equal(MONSTERFWDSTATE_.DEAD_, orc.GetFSM().currentStateFlag);
		Assert.Equal(1, (int)GameManager.getInstance().MaxCombo);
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
}
