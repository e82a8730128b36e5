/*
 * Checks the game's data layer against the shipped database and pins the numbers it produces. Each
 * test starts from EngineTest's fresh engine and folder, registers prefabs, and then asks the
 * DDGameDataParser singleton for characters, equipment, pets, abilities, stages and monsters. The
 * inventory and player singletons are used for set items, weapon skills and characters loaded from
 * a server model. Most expected values come from database rows combined with the level and growth
 * tables, so a change to those tables shows up here as a changed number. Dispose drops every
 * singleton, so nothing built in one test is carried into the next.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using EquipEnum;
using GameDataEditor;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's data: GameDB opening the shipped database (Assets/Resources/Binary/DB/clinet.bytes,
/// made by the build from its SQL text), DDGameDataParser building characters, equipment, pets
/// and abilities from it, and the level, exp and stage rules it answers. The prefabs the database
/// names are the player's (player/Prefabs.cs).
/// </summary>
public class GameDataTests : EngineTest
{
	/// <summary>
	/// This runs after EngineTest's constructor has reset the engine and disposed the singletons,
	/// so the prefabs are registered into each test's fresh engine.
	/// </summary>
	public GameDataTests()
	{
		Prefabs.Register();
	}

	/// <summary>
	/// Singletons are dropped before base.Dispose resets the engine and deletes the folder that
	/// holds the database copy.
	/// </summary>
	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>
	/// Each read returns whatever Singleton currently holds. The first test reads it before
	/// checking for the database copy, because bringing up the parser is what makes that copy.
	/// </summary>
	static DDGameDataParser parser { get { return Singleton<DDGameDataParser>.instance; } }

	[Fact]
	public void TheGameOpensItsDatabaseFromResourcesAndTheParserReadsThemesAndStages()
	{
		DDGameDataParser data = parser;

		// Outside the editor GameDB copies the TextAsset out of Resources and opens the copy.
		Assert.True(File.Exists(Path.Combine(PersistentDir, "Binary/DB/Test/clinet.bytes")));

		// The themes come back in row order, and the assertion depends on that order.
		Assert.Equal(new[] { "Town", "Forest", "Catacomb" }, data.levelThemeDataList.ConvertAll(t => t.name).ToArray());
		Assert.Equal(15, data.GetThemeInfo(LEVELTHEME__.Forest).activeStory);

		var forest = data.GetStageDataList(LEVELTHEME__.Forest);
		// Forest has 45 stages, while stageNumber keeps counting across difficulties. The
		// sixteenth entry is stage 61, yet its number is 16, not 1.
		Assert.Equal(45, forest.Count);
		Assert.Equal(16, forest[0].stageID);
		// The second difficulty's Forest stages follow the first's: stage 61 is Forest stage 16.
		Assert.Equal(61, forest[15].stageID);
		Assert.Equal(16, forest[15].stageNumber);

		StageData stage = data.GetStageData(47);
		Assert.Equal(LEVELTHEME__.Town, stage.theme);
		Assert.Equal(17, stage.stageNumber);
		Assert.Equal(46, stage.activeStory);
		// The list returned by GetStageDataList is indexed by stage ID, so entry 47 is the same
		// object as GetStageData(47). An unknown ID such as 500 gives null rather than throwing.
		Assert.Equal(136, data.GetLastStageID());
		Assert.Same(stage, data.GetStageDataList()[47]);
		Assert.Null(data.GetStageData(500));
	}

	[Fact]
	public void ACharacterIsBuiltFromItsRowAtItsLevelWithItsSkillAndFullHp()
	{
		DDPlayerCharacter knight = parser.CreatePlayerCharacter(501, 10);

		Assert.Equal(501u, knight.m_iCharID);
		Assert.Equal("Crusader", knight.m_CharacterInfo.name);
		Assert.Equal(DDCHARACTERCLASS_.FIGHTER_, knight.m_Class);
		Assert.Equal(30101, knight.m_CharacterInfo.weaponNumber);

		// Level 10 of grade 3 grows the first four stats by 45%: Hp 1000 -> 1450, attack 100 -> 145.
		Assert.Equal(1450, knight.m_CharacterInfo.stats.GetStat(DDSTAT_.Hp));
		// These figures fit (10 × level)² for the exp the level needs, with the previous level's
		// value as the last requirement. At level 10 that gives 100² = 10000 and 90² = 8100.
		Assert.Equal(8100, (int)knight.m_iLastReqExp);
		Assert.Equal(10000, (int)knight.m_iRequireExp);

		// Its own skill (Valor, +10% melee attack at level 1) is mounted and counted.
		Assert.Equal(20101, knight.m_Skill.m_AbilityInfo.id);
		Assert.Same(knight, knight.m_Skill.m_Player);
		// Valor's +10% applies to the grown 145, and the fraction is dropped: 145 × 1.1 = 159.5,
		// which becomes 159.
		Assert.Equal(159, knight.GetFinalStat(DDSTAT_.MeleeAttack));
		// A newly created character starts at its full grown Hp.
		Assert.Equal(1450, knight.iHP);
	}

	[Fact]
	public void EquipmentMountsInItsSlotAddsItsStatsAndAbilityAndComesOffAgain()
	{
		DDPlayerCharacter knight = parser.CreatePlayerCharacter(501, 1);
		// The last argument becomes the item's index. Level 2 of this sword turns a level-1 melee
		// attack of 120 into 132.
		IEquip sword = parser.CreateEquipment(35131, 2, 300, 50001, 7);

		Assert.Equal("Crusader Sword", sword.m_EquipInfo.name);
		Assert.Equal(DDEQUIPPART_.WEAPON_, sword.m_EquipInfo.part);
		Assert.Equal(7, sword.m_EquipInfo.index);
		// Level 2 of grade 5: +10% stats, exp from 250 to 1000, 500 gold a material.
		Assert.Equal(132, sword.m_EquipInfo.stats.GetStat(DDEQUIPSTAT_.MeleeAttack));
		Assert.Equal(250, sword.m_iLastReqExp);
		Assert.Equal(1000, sword.m_iReqExp);
		Assert.Equal(500, sword.m_iUseCoin);
		Assert.Equal(CurrencyType.Gold, sword.m_UpgradeCurrency);
		// The bar is the share of the current level's span that the held exp covers: (300 − 250) /
		// (1000 − 250) = 50 / 750 ≈ 0.0667.
		Assert.Equal(0.0667f, sword.GetExpValue(), 3);
		Assert.True(sword.CheckClass(knight));

		int iAttackBefore = knight.GetFinalStat(DDSTAT_.MeleeAttack);
		int iCriticalBefore = knight.GetFinalStat(DDSTAT_.Critical);
		sword.Mount(knight);

		Assert.Same(sword, knight.m_EquipSystem.m_Weapon);
		Assert.Same(knight, sword.mountCharacter);
		// 100 + 132 melee attack, then Valor's +10%; the Sharp Edge effect adds 3 critical.
		Assert.Equal(255, knight.GetFinalStat(DDSTAT_.MeleeAttack));
		// 232 × 1.1 = 255.2, which drops to 255.
		Assert.Equal(iCriticalBefore + 3, knight.GetFinalStat(DDSTAT_.Critical));

		// Each OnMeleeAttack call on the mounted weapon adds one to its swing count.
		knight.m_EquipSystem.m_Weapon.OnMeleeAttack();
		Assert.Equal(1, knight.m_EquipSystem.m_Weapon.m_iSwingCount);

		// Another weapon takes the slot and the first comes off.
		IEquip training = parser.CreateEquipment(30101, 1, 0, 0, 8);
		// Mounting into an occupied slot unmounts the item that was there, which clears its
		// mountCharacter.
		training.Mount(knight);
		Assert.Null(sword.mountCharacter);
		Assert.Same(training, knight.m_EquipSystem.m_Weapon);

		// After the unmount, attack and critical both return to their values from before any
		// weapon, so the sword's stats and its Sharp Edge effect have been removed.
		training.UnMount();
		Assert.Null(knight.m_EquipSystem.m_Weapon);
		Assert.Equal(iAttackBefore, knight.GetFinalStat(DDSTAT_.MeleeAttack));
		Assert.Equal(iCriticalBefore, knight.GetFinalStat(DDSTAT_.Critical));
	}

	[Fact]
	public void AWholeSetGivesItsSkillUntilAPieceComesOff()
	{
		// Set data is loaded before any piece is created, and the set counts and set ability below
		// depend on it.
		MonoSingleton<DDInventory>.instance.LoadSetItemInfo();
		DDPlayerCharacter knight = parser.CreatePlayerCharacter(501, 1);
		IEquip armor = parser.CreateEquipment(35111, 1, 0, 0, 1);
		IEquip helm = parser.CreateEquipment(35121, 1, 0, 0, 2);
		IEquip sword = parser.CreateEquipment(35131, 1, 0, 0, 3);

		armor.Mount(knight);
		helm.Mount(knight);
		// Two of the three pieces are counted, but the set ability needs the whole set, so it
		// stays null.
		Assert.Equal(2, helm.GetCharacter_Mount_SetEquipCount());
		Assert.Null(knight.m_EquipSystem.m_SetAbility);
		// The worn armor's transform becomes the character's body object.
		Assert.Same(armor.transform, knight.m_EquipSystem.m_BodyObject);

		sword.Mount(knight);
		Assert.Equal(3, sword.GetMaxSetEquipCount());
		// The Crusader set's skill at its ability grade 3: +30% melee attack.
		Assert.Equal(40001, knight.m_EquipSystem.m_SetAbility.m_AbilityInfo.id);
		Assert.Equal(30f, (float)knight.m_EquipSystem.m_SetAbility.m_AbilityInfo.statValue);
		// 100 + 10 (helm) + 120 (sword) melee attack, then Valor's 10% and the set's 30%.
		Assert.Equal(322, knight.GetFinalStat(DDSTAT_.MeleeAttack));

		helm.UnMount();
		Assert.Null(knight.m_EquipSystem.m_SetAbility);
		// Once the set ability is gone, only Valor is left: (100 + 120) × 1.1 = 242.
		Assert.Equal(242, knight.GetFinalStat(DDSTAT_.MeleeAttack));
	}

	[Fact]
	public void TheInventoryLoadsSetsAndWeaponSkillsAndKeepsItsEquipmentByIndex()
	{
		DDInventory inventory = MonoSingleton<DDInventory>.instance;
		inventory.LoadSetItemInfo();
		inventory.LoadSpecifyWeaponSkillInfo();

		SetEquipInfo set = inventory.GetSetEquipInfo_ToSetID(2);
		Assert.Equal("Rogue Set", set.name);
		Assert.Equal(5, set.skillStat);
		Assert.Equal("Set_Rogue", set.skillIcon);
		// A weapon skill is looked up by the pair of character and weapon. The rogue dagger gives
		// a skill for character 502 and null for 501.
		Assert.Equal(10301, inventory.GetSpecifyWeaponSkillInfo(502, 35231).skillID);
		Assert.Null(inventory.GetSpecifyWeaponSkillInfo(501, 35231));

		// Creating equipment through the inventory files it in indexInven under its index and
		// counts it in itemCount. The item also shares the set object the inventory loaded.
		IEquip dagger = inventory.CreateEquipment(35231, 1, 0, 0, 12);
		Assert.Same(set, dagger.m_SetEquipInfo);
		Assert.Same(dagger, inventory.indexInven[12]);
		Assert.Equal(1, inventory.itemCount);
	}

	[Fact]
	public void ALobbyCharacterFromTheServerGetsItsRowAndItsWornParts()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		// The purchasable-character rows are keyed by character ID.
		player.LoadBuyCharacterInfo();
		Assert.Equal("Smith", player.m_BuyCharInfo_List[504].characterName);
		Assert.Equal(DDLOCKCODE_.PlayerLevel, player.m_BuyCharInfo_List[504].lockCode);

		PlayerModel model = new PlayerModel();
		model.PID = 502;
		model.prefab = "Thief";
		model.Level = 5;
		model.WeaponID = 35231;
		model.strAnotherEquipPrefab = new[] { "Prefabs/Equip/Weapon", "", "" };
		// The returned character is also stored, so GetCharacter(502) finds the same object. Its
		// weapon is created from WeaponID and placed in both the equip system and IEquipList.
		DDPlayerCharacter rogue = player.LoadPlayerData(502, model, 0);

		Assert.Same(rogue, player.GetCharacter(502));
		Assert.Equal("Rogue", rogue.m_CharacterInfo.name);
		Assert.True(rogue.isPurchased);
		Assert.Equal(5, (int)rogue.m_iLevel);
		Assert.Equal("35231", rogue.m_EquipSystem.m_Weapon.m_EquipInfo.iconName);
		Assert.Same(rogue.m_EquipSystem.m_Weapon, rogue.IEquipList[(int)DDEQUIPPART_.WEAPON_]);
		// Level 5 grows attack 110 by 20% to 132, the Rogue Dagger adds 130.
		Assert.Equal(262, rogue.GetFinalStat(DDSTAT_.MeleeAttack));
	}

	[Fact]
	public void APetSharesItsInfoWithThePetScreenAndGrowsByItsUpgradeType()
	{
		// Pet 1001 is backed by the info row for pet ID 1, and the pet holds that same object.
		// Changing info.level therefore changes what the pet computes.
		DDPet owl = parser.CreatePet(1001);
		DDPetInfo info = parser.GetPetInfo_PetID(1);

		Assert.Same(info, owl.m_PetInfo);
		Assert.Equal(PETCLASS_.Attacker_, info.petClass);
		Assert.Equal(50, owl.finalStat);

		// A stat pet grows its stat 10% a level and keeps its cycle; an act_cycle pet the other way.
		info.level = 3;
		// The owl is a stat pet, so its stat grows by 10% for each level above 1: at level 3, 50 ×
		// 1.2 = 60. Its act cycle stays at 3.0.
		owl.UpdateStatRate();
		Assert.Equal(60, owl.finalStat);
		Assert.Equal(3.0f, owl.finalActCycle);
		DDPetInfo fox = parser.GetPetInfo_PetID(2);
		fox.level = 3;
		fox.UpdateStatRate();
		Assert.Equal(30, fox.finalStat);
		Assert.Equal(4.5f, fox.finalActCycle, 3);

		// Upgrade info is keyed by pet and level, and a pair with no row gives null.
		DDPetUpgradeInfo upgrade = parser.GetPetUpgradeInfo(2, 4);
		Assert.Equal(8000, upgrade.upgradeCost);
		Assert.Equal(CurrencyType.Gems, upgrade.currency);
		Assert.Null(parser.GetPetUpgradeInfo(1, 9));
	}

	[Fact]
	public void BoughtPassivesAreLoadedPerStatRolledAndTakenOffWhenUsed()
	{
		DDPlayerCharacter knight = parser.CreatePlayerCharacter(501, 1);
		int iAttack = knight.GetFinalStat(DDSTAT_.MeleeAttack);

		// Passive set 3 adds a flat 50 melee attack.
		parser.LoadPassiveskills(knight, 3);
		Assert.Equal(iAttack + 50, knight.GetFinalStat(DDSTAT_.MeleeAttack));

		// A start dash is on from the start with one sure charge.
		parser.LoadPassiveskills(knight, 1);
		// GetPassiveState spends the single charge: the first read gives 1 and the next gives 0.
		Assert.Equal(1f, knight.GetPassiveState(DDSTAT_.speedstart));
		Assert.Equal(0f, knight.GetPassiveState(DDSTAT_.speedstart));
		parser.RemovePassiveskills(knight, DDSTAT_.speedstart);
		// A removed passive is not restored when the battle data is initialised again.
		knight.InitBattlePlayerData();
		Assert.Equal(0f, knight.GetPassiveState(DDSTAT_.speedstart));

		// A passive with a start condition waits for it.
		parser.LoadPassiveskills(knight, 4);
		// A conditional passive is recorded with its stat, its trigger and its amount of 5, but it
		// is not marked to start until the trigger happens.
		DDPlayerCharacter.PassiveStartClass condition = knight.PassiveStartCondition[0];
		Assert.Equal(DDSTAT_.vampiric, condition.Stat);
		Assert.Equal(DDPlayerCharacter.PassiveStartType.Attack, condition.StartType);
		Assert.Equal(5, knight.nowPassiveNum[(int)DDSTAT_.vampiric]);
		Assert.False(knight.PassiveToStart[(int)DDSTAT_.vampiric]);

		parser.RemovePassiveskills(knight, DDSTAT_.vampiric);
		Assert.Empty(knight.PassiveStartCondition);
	}

	[Fact]
	public void MonstersTakeTheirStatsFromTheStagesMonsterData()
	{
		// GetMonsterType maps a monster ID to its type. An ID with no match gives MONSTER_MAX_.
		DDMONSTER_TYPE_ type = parser.GetMonsterType(110023);
		Assert.Equal(DDMONSTER_TYPE_.Skeleton_Wanted_V2, type);
		MonsterInfo info = parser.monsterInfoList[(int)type];
		Assert.Equal(500, info.originalStats.GetStat(DDMONSTERSTAT_.Hp));

		// Until a stage sets its own values the first stage's are used: wanted_hp 530.
		info.ApplyStat();
		Assert.Equal(530, info.stats.GetStat(DDMONSTERSTAT_.Hp));

		// Stage 137 gives Hp 500 + 30 × 137 = 4610 and attack 20 + 2 × 137 = 294.
		parser.SetStageMonsterData(137);
		info.ApplyStat();
		Assert.Equal(500 + 30 * 137, info.stats.GetStat(DDMONSTERSTAT_.Hp));
		Assert.Equal(20 + 2 * 137, info.stats.GetStat(DDMONSTERSTAT_.Attack));

		// The tutorials write the slots by number: 4 and 5 are the normal monsters' hp and attack.
		Assert.Equal(4, parser.getMonstDataStr("normal_hp"));
		Assert.Equal(11, parser.getMonstDataStr("raid_atk"));
		Assert.Equal(-1, parser.getMonstDataStr("orc_hp"));

		// A stage without monster data keeps the values there are.
		parser.SetStageMonsterData(999);
		Assert.Equal(500 + 30 * 137, parser.StageMonsterData[parser.getMonstDataStr("wanted_hp")]);
		Assert.Equal(DDMONSTER_TYPE_.MONSTER_MAX_, parser.GetMonsterType(1));
	}

	[Fact]
	public void LevelsAndExpFollowTheLevelTablesAndMissingLevelsGiveZero()
	{
		DDGameDataParser data = parser;
		// Maximum levels are looked up per grade, and a grade with no row gives 0.
		Assert.Equal(15, data.GetCharacterMaxLevel(1));
		Assert.Equal(90, data.GetCharacterMaxLevel(6));
		Assert.Equal(0, data.GetCharacterMaxLevel(7));
		Assert.Equal(10, data.GetItemMaxLevel(1));
		Assert.Equal(35, data.GetItemMaxLevel(6));
		Assert.Equal(50, data.GetPlayerMaxLevel());
		Assert.Equal(800, data.GetExpectedExp(5));

		ObscuredInt iLast, iReq;
		int iRate;
		// The arguments are grade and level. Level 31 has no row for grade 2, so all three outputs
		// come back zero.
		data.GetCharacter_ReqExqNStatUpRate(out iLast, out iReq, out iRate, 2, 1);
		Assert.Equal(new[] { 0, 100, 0 }, new[] { (int)iLast, (int)iReq, iRate });
		data.GetCharacter_ReqExqNStatUpRate(out iLast, out iReq, out iRate, 2, 30);
		Assert.Equal(new[] { 84100, 90000, 145 }, new[] { (int)iLast, (int)iReq, iRate });
		data.GetCharacter_ReqExqNStatUpRate(out iLast, out iReq, out iRate, 2, 31);
		Assert.Equal(new[] { 0, 0, 0 }, new[] { (int)iLast, (int)iReq, iRate });

		// A character halfway through its level shows a half bar, and a full one at max level.
		DDPlayerCharacter hunter = parser.CreatePlayerCharacter(503, 10, 9050);
		Assert.Equal(0.5f, hunter.GetExpValue(), 3);
		DDPlayerCharacter maxed = parser.CreatePlayerCharacter(503, 45, 0);
		Assert.Equal(1f, maxed.GetExpValue());

		// At maximum level the bar is full even with no exp.
		IEquip maxSword = parser.CreateEquipment(30101, 10, 0, 0, -1);
		Assert.True(maxSword.isMaxLevel);
		Assert.Equal(1f, maxSword.GetExpValue());
	}

	[Fact]
	public void CurrenciesAreTheItemsOfTheirNumberAndMissingRowsGiveNothing()
	{
		DDGameDataParser data = parser;
		// A plain currency number works like the enum value. Empty gives an empty string rather
		// than null.
		Assert.Equal("UI_Icon_Gold", data.GetCurrencyIconName(CurrencyType.Gold));
		Assert.Equal("UI_Icon_Crystal", data.GetCurrencyIconName((ObscuredInt)3));
		Assert.Equal("Friendship", data.GetCurrencyName(CurrencyType.Friendship));
		Assert.Equal(string.Empty, data.GetCurrencyIconName(CurrencyType.Empty));

		// Each of these IDs has no row, so each call returns null instead of throwing.
		Assert.Null(data.CreatePlayerCharacter(999, 1));
		Assert.Null(data.CreateEquipment(1, 1, 0, 0, -1));
		Assert.Null(data.CreatePet(5));
		Assert.Null(data.CreateAbility(7, 1));
		Assert.Null(data.GetPetInfo_PetID(9));
		Assert.Null(data.GetBossModeData(2));
		Assert.Equal(110053, data.GetBossModeData(1).bossID);
	}

	[Fact]
	public void APvpCharacterTakesTheScalesOfItsFormationAndPlaceAndItsWornGear()
	{
		DDPlayerCharacter rogue = parser.CreatePlayerCharacter(502, 1);
		parser.CreateEquipment(35231, 1, 0, 0, -1).Mount(rogue);

		// The scales depend on both party place and formation: second place in Attack gives 1.1
		// attack and 0.9 hp. The gear array holds one entry for each worn piece.
		PVPCharacterMeta attacker = new PVPCharacterMeta(rogue, PVPPartyOrder.Second_, PVPFormation.Attack);
		Assert.Equal(1.1f, attacker.attScale, 3);
		Assert.Equal(0.9f, attacker.hpScale, 3);
		Assert.Equal(35231u, Assert.Single(attacker.equipInfoArr).ID);

		// First place in Defence gives the opposite trade-off: 0.8 attack and 1.3 hp.
		PVPCharacterMeta defender = new PVPCharacterMeta(rogue, PVPPartyOrder.First_, PVPFormation.Defence);
		Assert.Equal(0.8f, defender.attScale, 3);
		Assert.Equal(1.3f, defender.hpScale, 3);
	}
}
