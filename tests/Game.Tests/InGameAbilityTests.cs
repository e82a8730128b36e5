using EquipEnum;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The abilities the skill data mounts, in a run: the ranged classes' attack, the weapon skills
/// fired by the skill button, and the abilities that answer the party's events.
/// </summary>
public class InGameAbilityTests : EngineTest
{
	static VIEWMODE__ View() { return ViewModeManager.GetManager().GetCurrentViewMode(); }

	/// <summary>
	/// The Sage leads stage 31: a mage's blows deal nothing, so its magic bolts fell the hunt's
	/// monsters; in the boss view the tag button brings the Hunter, whose arrows reach the spector
	/// held ten ahead and beat it.
	/// </summary>
	[Fact]
	public void TheRangedClassesShootTheMonstersAndTheSpectorWhichTheirShotsBeat()
	{
		using (Program.Start())
		{
			InGameHost.EnterFromTheLobby(31, 70, (505, "Magician"), (503, "Elf"), (501, "Knight")).UIResumeGame();
			DDPartySystem party = DDPartySystem.system;
			DDPlayerCharacter sage = party.activeCharacter;
			Assert.Equal("Prefabs/Ability/Ability_RangeAttack_Magic", Assert.IsType<Ability_RangeAttack>(sage.m_Skill).m_AbilityInfo.prefabPath);
			Assert.True(InGameHost.RunUntil(() => View() == VIEWMODE__.BOSS_, 30f));

			UIButton tag = Object.FindObjectsOfType<UIButton>().First(b => b.name == "TagButton");
			Assert.True(InGameHost.RunUntil(() => { tag.SendMessage("OnClick"); return party.activeCharacter != sage; }, 5f));
			Assert.Equal("Prefabs/Ability/Ability_RangeAttack_Arrow", party.activeCharacter.m_Skill.m_AbilityInfo.prefabPath);
			Boss_Spector spector = Boss_Spector.st_Boss;
			int iHp = spector.m_iCurrentHp;
			Assert.True(InGameHost.RunUntil(() => spector.m_iCurrentHp < iHp, 5f));
			Assert.True(InGameHost.RunUntil(() => spector.IsDead(), 60f));
			Assert.True(MonoSingleton<DDGame>.instance.gameClear);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>Stage 3 with the Crusader, the Rogue and the Hunter, its mission window closed; hits land exactly.</summary>
	static DDPlayerCharacter StartStage(params uint[] party)
	{
		Singleton.DisposeAllSingletonObject();
		InGameHost.ClearRunLists();
		InGameHost.RegisterPrefabs();
		InGameHost.MakeParty(party.Length == 0 ? new uint[] { 501, 502, 503 } : party);
		// The boot's part: the system parameters and the item drop tables (a critical blow drops an item).
		MonoSingleton<DDGame>.instance.LoadSystemParam();
		DDGameManager manager = InGameHost.BuildStage(3);
		Engine.RunFrames(2);
		manager.UIResumeGame();
		RunSeconds(0.5f);
		MonoSingleton<DDGame>.instance.m_fDamageRandomRange = 0f;
		manager.m_ObjectSpawner.LoadObject(DDOBJECT_TYPE__.ORC_);
		return DDPartySystem.system.activeCharacter;
	}

	/// <summary>An orc of much HP that keeps five ahead of the party, out of its blows' reach.</summary>
	static Monster OrcAhead()
	{
		Monster orc = (Monster)DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ORC_, DDPartySystem.system.transform, new Vector3(0, 0, 5f), VIEWMODE__.FOWARD_);
		orc.m_iCurrentHp = 1000000;
		return orc;
	}

	/// <summary>The hero's weapon skill, mounted from its row as the lobby mounts it, fired by the full gauge.</summary>
	static Ability_WeaponSkill Fire(DDPlayerCharacter hero, int iSkillID)
	{
		Ability_WeaponSkill skill = Assert.IsAssignableFrom<Ability_WeaponSkill>(MonoSingleton<DDPlayer>.instance.LoadSkill(hero, iSkillID));
		hero.SkillGageFull();
		hero.UseWeaponSkill();
		Assert.True(skill.activateSkill);
		return skill;
	}

	[Fact]
	public void EachWeaponSkillThatShootsOrStrikesHurtsAMonsterAheadWhileItActs()
	{
		DDPlayerCharacter hero = StartStage();
		Transform party = DDPartySystem.system.transform;
		foreach (int id in new[] { 10101, 10203, 10202, 10204, 10302, 10301, 10501, 10502, 10503, 10504 })
		{
			// The last skill's bullets have landed or gone.
			Assert.True(InGameHost.RunUntil(() => Object.FindObjectsOfType<DDPlayerBullet>().Length == 0, 5f));
			Monster orc = OrcAhead();
			Ability_WeaponSkill skill = Fire(hero, id);
			Assert.True(InGameHost.RunUntil(() => { orc.transform.position = party.position + new Vector3(0, 0, 5f); return orc.hp < 1000000; }, 8f), skill.GetType().Name);
			Assert.True(InGameHost.RunUntil(() => !skill.activateSkill, 10f));
			orc.gameObject.SetActive(false);
			Assert.Empty(Engine.Errors);
		}

		// The spree's last, big arrow strikes at the skill's own final rate.
		Ability_ShootingSpree spree = Assert.IsType<Ability_ShootingSpree>(Fire(hero, 10204));
		DDPlayerBullet big = null;
		Assert.True(InGameHost.RunUntil(() => (big = Object.FindObjectsOfType<DDPlayerBullet>().FirstOrDefault(b => b.name.StartsWith("Bow_Arrow_Big"))) != null, 10f));
		Assert.Equal(spree.m_fFinalDamageRate, big.m_fDamageRate);
	}

	[Fact]
	public void TheGiantGrowsAndStrikesWithItsBodyAndTheCritOrDamageSkillMakesTheHerosBlowsCrit()
	{
		DDPlayerCharacter hero = StartStage();
		Monster orc = OrcAhead();
		Ability_GiantGrowth giant = (Ability_GiantGrowth)Fire(hero, 10401);
		Collider body = giant.m_GrowthAttackCollider.collider;
		Assert.True(InGameHost.RunUntil(() => body.gameObject.activeInHierarchy, 5f));
		Assert.True(InGameHost.RunUntil(() => hero.transform.localScale.x == 2f, 2f));
		// The grown body touches the orc, as the engine reports it.
		body.SendMessage("OnTriggerEnter", orc.collider);
		Assert.True(orc.hp < 1000000);
		Assert.True(InGameHost.RunUntil(() => !giant.activateSkill, 10f));
		Assert.False(body.gameObject.activeInHierarchy);
		RunSeconds(1f);
		Assert.Equal(1f, hero.transform.localScale.x);

		// While the skill acts, the hero's blows crit (or, failing, would cost it HP): the orc takes double.
		int iAttack = hero.GetFinalStat(DDSTAT_.MeleeAttack);
		System.Func<int> blow = () =>
		{
			orc.m_iCurrentHp = 1000000;
			DDPartySystem.system.m_AttackCollider.SendMessage("OnTriggerEnter", orc.collider);
			return 1000000 - orc.hp;
		};
		Assert.Equal(iAttack, blow());
		Ability_WeaponSkill crit = Fire(hero, 10102);
		Assert.True(InGameHost.RunUntil(() => blow() == 2 * iAttack, 6f));
		Assert.True(InGameHost.RunUntil(() => !crit.activateSkill, 10f));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>A helm whose effect is the ability of the row, worn by the hero (its last helm, and that helm's ability, come off).</summary>
	static DDAbility Wear(DDPlayerCharacter hero, int iEffectID)
	{
		IEquip helm = Singleton<DDGameDataParser>.instance.CreateEquipment(31101, 1, 0, iEffectID, -1);
		helm.Mount(hero);
		Assert.True(helm.m_Ability.mounted);
		return helm.m_Ability;
	}

	/// <summary>The hero's blow on the monster (its attack trigger touching it, as the engine reports it): the damage dealt.</summary>
	static int Blow(Monster mon)
	{
		mon.m_iCurrentHp = 1000000;
		DDPartySystem.system.m_AttackCollider.SendMessage("OnTriggerEnter", mon.collider);
		return 1000000 - mon.hp;
	}

	/// <summary>
	/// The abilities on the hero's blows (MELEEATTACK_, DASH_END_ and the update): the kick-off adds
	/// half, the backstab a half on the blows of a dash, the smash a half on the blow after a dash
	/// ends, the exposure a critical bonus, the lightning strikes another monster, the charge
	/// carries the hero's invincibility on when its end is near.
	/// </summary>
	[Fact]
	public void TheAbilitiesOnTheHerosBlowsChangeWhatTheBlowsDo()
	{
		DDPlayerCharacter hero = StartStage();
		hero.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Critical, -10000);
		hero.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Fatal, -10000);
		hero.AccureStats();
		Monster orc = OrcAhead();
		int iAttack = hero.GetFinalStat(DDSTAT_.MeleeAttack);
		Assert.Equal(iAttack, Blow(orc));

		Wear(hero, 50008);
		Assert.Equal(iAttack * 3 / 2, Blow(orc));
		Assert.Equal(iAttack * 3 / 2, Blow(orc));

		Wear(hero, 50003);
		Assert.Equal(iAttack, Blow(orc));
		hero.UseSpeedItem();
		Assert.True(hero.isActiveDash);
		Blow(orc);
		Assert.Equal(iAttack * 3 / 2, Blow(orc));
		RunSeconds(2.5f);
		// The last blow of the dash readied a half for the next.
		Assert.Equal(iAttack * 3 / 2, Blow(orc));

		Wear(hero, 50012);
		Assert.Equal(iAttack, Blow(orc));
		hero.UseSpeedItem();
		RunSeconds(1.1f);
		Assert.False(hero.isActiveDash);
		Assert.Equal(iAttack * 3 / 2, Blow(orc));
		Assert.Equal(iAttack, Blow(orc));

		Wear(hero, 50007);
		Assert.Equal(0f, hero.addCriticalPercetage);
		Blow(orc);
		Assert.Equal(0.3f, hero.addCriticalPercetage, 3);

		Wear(hero, 50009);
		Monster other = OrcAhead();
		other.transform.position += new Vector3(1f, 0f, 1f);
		other.m_iCurrentHp = 1000000;
		Blow(orc);
		Assert.True(other.hp < 1000000);

		Wear(hero, 50004);
		hero.StartUltimate(0.4f);
		Engine.Frame();
		Blow(orc);
		RunSeconds(0.45f);
		Assert.True(hero.bUltimate);
		Assert.True(DDPartySystem.system.m_State_Foward.m_fSpeedScale > 1f);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// The abilities against hits (the update, HIT_): the dodge takes a hit, then comes back five
	/// seconds on; under the super armor a hit does not slow the hero; luck, on a hit, heals, draws
	/// coins or shields.
	/// </summary>
	[Fact]
	public void TheAbilitiesAgainstHitsDodgeShrugOffTheSlowOrBringLuck()
	{
		DDPlayerCharacter hero = StartStage();
		StatePC_Foward run = DDPartySystem.system.m_State_Foward;
		Wear(hero, 50005);
		Assert.True(hero.dodgeReady);
		int iHp = hero.iHP;
		hero.Hitted(100);
		Assert.Equal(iHp, hero.iHP);
		// Charged since it was worn, it is ready again at once; then it charges for five seconds.
		Engine.Frame();
		hero.Hitted(100);
		Assert.Equal(iHp, hero.iHP);
		Engine.Frame();
		Assert.False(hero.dodgeReady);
		hero.Hitted(100);
		Assert.True(hero.iHP < iHp);
		Assert.True(run.m_fSpeedScale < 1f);
		RunSeconds(4.5f);
		Assert.False(hero.dodgeReady);
		RunSeconds(0.6f);
		Assert.True(hero.dodgeReady);

		Wear(hero, 50013);
		RunSeconds(2.5f);
		Assert.True(hero.dontSpeedDown);
		run.ResetSpeed();
		iHp = hero.iHP;
		hero.Hitted(100);
		Assert.True(hero.iHP < iHp);
		Assert.Equal(1f, run.m_fSpeedScale);

		Wear(hero, 50010);
		RunSeconds(2.5f);
		iHp = hero.iHP;
		hero.Hitted(100);
		Engine.Frame();
		// Its effect plays over the hero as it hands out its boon.
		Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Ef_Lucky") && p.gameObject.activeInHierarchy);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// The abilities on moves and shots, with the Hunter leading: the double jump and the quick
	/// firing while worn; the aim under on each shot (RANGEATTACK_); the whirlwind as a dash starts.
	/// </summary>
	[Fact]
	public void TheAbilitiesOnMovesAndShotsJumpTwiceShootFasterAimLowerAndWhirl()
	{
		DDPlayerCharacter hero = StartStage(503, 501, 502);
		hero.m_CharacterInfo.doubleJumpHeight = 0f;
		Wear(hero, 50006);
		Assert.Equal(0.65f, hero.m_CharacterInfo.doubleJumpHeight);
		float fRate = hero.fireRate;
		Wear(hero, 50011);
		Assert.Equal(0f, hero.m_CharacterInfo.doubleJumpHeight);
		Assert.Equal(fRate - 0.15f, hero.fireRate, 3);

		Wear(hero, 50002);
		var range = typeof(DDPlayerCharacter).GetField("m_fAddRangeCritical", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Equal(0f, (float)range.GetValue(hero));
		Assert.True(InGameHost.RunUntil(() => (float)range.GetValue(hero) > 0f, 2f));
		Assert.Equal(fRate, hero.fireRate, 3);

		Wear(hero, 50014);
		hero.SkillGageFull();
		Assert.False(hero.m_WhirlWindTrigger.gameObject.activeSelf);
		hero.UseSpeedItem();
		Assert.True(hero.m_WhirlWindTrigger.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// The character alone enters the stage from the Lua lobby; the player taps the mission window's
	/// start, plays until the character's own hits have filled its gauge, then taps the HUD's skill
	/// button. Returns its weapon skill, acting.
	/// </summary>
	static Ability_WeaponSkill FillTheGaugeAndTapTheSkill(int iStageID, (int, string) character)
	{
		InGameHost.EnterFromTheLobby(iStageID, 10, character);
		Assert.True(Hand.Type("click MainBattleObject/GameManager/m_MissionDescPivot/Button_Start"));
		DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;
		Assert.True(InGameHost.RunUntil(() => hero.isSkillGageFull, 20f), "gauge " + hero.skillGage);
		Assert.True(Hand.Type("click MainBattleObject/UI_SkillGage/skillButton"));
		Ability_WeaponSkill skill = (Ability_WeaponSkill)hero.m_SpecifyWeaponSkill;
		Assert.True(InGameHost.RunUntil(() => skill.activateSkill, 1f));
		return skill;
	}

	/// <summary>On stage 31's hunt the Hunter's arrows fill its gauge; the skill button fires Arrow Rain, whose arrows fly.</summary>
	[Fact]
	public void AHuntersArrowsFillItsGaugeAndTheSkillButtonFiresArrowRain()
	{
		using (Program.Start())
		{
			Ability_WeaponSkill rain = Assert.IsType<Ability_FireRain>(FillTheGaugeAndTapTheSkill(31, (503, "Elf")));
			Assert.True(InGameHost.RunUntil(() => Object.FindObjectsOfType<DDPlayerBullet>().Any(b => b.name.StartsWith("Grenade_Arrow")), 5f));
			Assert.True(InGameHost.RunUntil(() => !rain.activateSkill, 10f));
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>
	/// On stage 3 the Sage's meteors come down among the orcs ahead: one is struck within half a
	/// second of the first meteor's fall (the meteors' hits are the only ones no character's attack deals).
	/// </summary>
	[Fact]
	public void ASagesMagicFillsItsGaugeAndTheSkillButtonsMeteorsStrikeTheMonstersAhead()
	{
		using (Program.Start())
		{
			Assert.IsType<Ability_NewMeteor>(FillTheGaugeAndTapTheSkill(3, (505, "Magician")));
			Assert.True(InGameHost.RunUntil(() => Object.FindObjectsOfType<DDPlayerBullet>().Any(b => b.name.StartsWith("Ef_Meteor")), 5f));
			Assert.True(InGameHost.RunUntil(() => Object.FindObjectsOfType<Monster>().Any(m => m.m_attData.iDamage > 0 && !m.m_attData.bCharacterAttack), 0.5f));
			Assert.Empty(Engine.Errors);
		}
	}
}
