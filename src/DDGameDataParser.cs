using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// The game's own DDGameDataParser (missing from the first commit), written from its callers: it
// reads the game's tables from the Reference database (GameDB) and builds the game's objects from
// them: characters, equipment, pets and abilities on their prefabs, and the stage, theme, monster,
// pet and level data the lobby and the runs look up. The small tables are read once when the
// parser is first used; the objects are built on each call. A row that is missing is logged and
// answered with null (objects, data) or 0 (levels, exp).
public class DDGameDataParser : Singleton<DDGameDataParser>
{
	// A PlayerModel names its character's prefab by the file name in this folder.
	public const string st_strCharacterPrefabFolder = "Prefabs/Character/";

	// The Stage_MonsterData columns in table order; StageMonsterData holds one value per column and
	// getMonstDataStr gives a column's index.
	static readonly string[] st_MonsterDataColumns = new string[]
	{
		"stage_id", "monster_level", "gold_rate", "exp_rate",
		"normal_hp", "normal_atk", "wanted_hp", "wanted_atk",
		"boss_hp", "boss_atk", "raid_hp", "raid_atk",
	};

	public List<LevelThemeData> levelThemeDataList = new List<LevelThemeData>();
	public MonsterInfo[] monsterInfoList = new MonsterInfo[(int)DDMONSTER_TYPE_.MONSTER_MAX_];
	public int[] StageMonsterData = new int[st_MonsterDataColumns.Length];

	Dictionary<int, StageData> m_StageData_Dic = new Dictionary<int, StageData>();
	Dictionary<int, DDMONSTER_TYPE_> m_MonsterType_Dic = new Dictionary<int, DDMONSTER_TYPE_>();
	Dictionary<int, DDPetInfo> m_PetInfo_Dic = new Dictionary<int, DDPetInfo>();
	Dictionary<int, DDPetInfo> m_PetInfo_PetID_Dic = new Dictionary<int, DDPetInfo>();
	Dictionary<int, DDPetUpgradeInfo> m_PetUpgradeInfo_Dic = new Dictionary<int, DDPetUpgradeInfo>();

	// Level tables keyed by grade * 1000 + level; the values are the exp at which the next level
	// starts and the stat growth (in percent) at that level.
	Dictionary<int, int> m_CharacterReqExp_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_CharacterStatUpRate_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_CharacterMaxLevel_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_ItemReqExp_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_ItemStatUpRate_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_ItemUseCoin_Dic = new Dictionary<int, int>();
	Dictionary<int, CurrencyType> m_ItemCurrency_Dic = new Dictionary<int, CurrencyType>();
	Dictionary<int, int> m_ItemMaxLevel_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_ItemMaterialExp_Dic = new Dictionary<int, int>();
	Dictionary<int, int> m_PlayerReqExp_Dic = new Dictionary<int, int>();
	int m_iPlayerMaxLevel = 0;

	protected override void _Init()
	{
		_LoadThemes();
		_LoadStages();
		_LoadMonsters();
		_LoadPets();
		_LoadLevels();
		_LoadFirstStageMonsterData();
	}

	DBConnection referenceDB
	{
		get { return Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference); }
	}

	static int _LevelKey(int iGrade, int iLevel)
	{
		return iGrade * 1000 + iLevel;
	}

	#region Loading

	void _LoadThemes()
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Stage_Region ORDER BY region_id");
		while (query.Step())
		{
			LevelThemeData data = new LevelThemeData();
			data.regionID = query.GetInt32("region_id");
			data.theme = _GetTheme(data.regionID);
			data.name = query.GetString("name");
			data.description = query.GetString("description");
			data.activeStory = query.GetInt32("active_story");
			levelThemeDataList.Add(data);
		}
		query.Close();
	}

	/// <summary>
	/// Region 1 is Town, 2 Forest, 3 Catacomb; any other region has no theme (MAX_).
	/// </summary>
	static LEVELTHEME__ _GetTheme(int iRegionID)
	{
		if (iRegionID < 1 || iRegionID > (int)LEVELTHEME__.MAX_)
		{
			return LEVELTHEME__.MAX_;
		}
		return (LEVELTHEME__)(iRegionID - 1);
	}

	void _LoadStages()
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Main ORDER BY stage_id");
		while (query.Step())
		{
			StageData data = new StageData();
			data.stageID = query.GetInt32("stage_id");
			data.theme = _GetTheme(query.GetInt32("region_id"));
			data.stageNumber = query.GetInt32("stage_number");
			data.name = query.GetString("name");
			data.activeStory = query.GetInt32("active_story");
			data.targetDesc = query.GetString("target_desc");
			data.s_cond1 = query.GetInt32("s_cond1");
			data.s_cond2 = query.GetInt32("s_cond2");
			data.s_desc1 = query.GetString("s_desc1");
			data.s_desc2 = query.GetString("s_desc2");
			data.clearTime = query.GetInt32("clear_time");
			m_StageData_Dic.Add(data.stageID, data);
		}
		query.Close();
	}

	void _LoadMonsters()
	{
		for (int i = 0; i < monsterInfoList.Length; i++)
		{
			monsterInfoList[i] = new MonsterInfo(true);
		}

		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Monster_MonsterList ORDER BY monster_id");
		while (query.Step())
		{
			int iMonsterID = query.GetInt32("monster_id");
			int iType = query.GetInt32("type");
			m_MonsterType_Dic.Add(iMonsterID, (DDMONSTER_TYPE_)iType);

			// Several monsters may share a type; the type's stats come from its first one.
			if (monsterInfoList[iType].id != 0)
			{
				continue;
			}

			MonsterInfo info = new MonsterInfo(true);
			info.id = iMonsterID;
			info.name = query.GetString("name");
			info.iconName = query.GetString("icon_name");
			info.type = query.GetString("grade_type");
			info.datatype = query.GetString("data_type");
			info.originalStats.SetStat(DDMONSTERSTAT_.Hp, query.GetInt32("hp"));
			info.originalStats.SetStat(DDMONSTERSTAT_.Attack, query.GetInt32("attack"));
			info.stats.SetStat(DDMONSTERSTAT_.Hp, query.GetInt32("hp"));
			info.stats.SetStat(DDMONSTERSTAT_.Attack, query.GetInt32("attack"));
			monsterInfoList[iType] = info;
		}
		query.Close();
	}

	void _LoadPets()
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Pet_PetList ORDER BY pet_id");
		while (query.Step())
		{
			DDPetInfo info = new DDPetInfo();
			info.globalID = query.GetInt32("global_id");
			info.petID = query.GetInt32("pet_id");
			info.name = query.GetString("name");
			info.grade = query.GetInt32("grade");
			info.petClass = DDPet.GetClass(query.GetString("class"));
			info.iconSpriteName = query.GetString("icon_sprite_name");
			info.prefabPath = query.GetString("prefab_path");
			info.isGroundType = query.GetInt32("ground_type") != 0;
			info.upgradeType = DDPet.GetUpgradeType(query.GetString("upgrade_type"));
			info.stat = query.GetInt32("stat");
			info.actCycle = query.GetFloat("act_cycle");
			info.statUpRate = query.GetInt32("stat_up_rate");
			info.actCycleUpRate = query.GetInt32("act_cycle_up_rate");
			info.catchDescription = query.GetString("catch_desc");
			info.attackDescription = query.GetString("attack_desc");
			info.comboAttackDescription = query.GetString("combo_attack_desc");
			info.UpdateStatRate();

			m_PetInfo_Dic.Add(info.globalID, info);
			m_PetInfo_PetID_Dic.Add(info.petID, info);
		}
		query.Close();

		query = referenceDB.GetQuary("SELECT * FROM Pet_Upgrade");
		while (query.Step())
		{
			DDPetUpgradeInfo info = new DDPetUpgradeInfo();
			info.grade = query.GetInt32("grade");
			info.level = query.GetInt32("level");
			info.upgradeCost = query.GetInt32("cost");
			info.currency = (CurrencyType)query.GetInt32("currency");
			m_PetUpgradeInfo_Dic.Add(_LevelKey(info.grade, info.level), info);
		}
		query.Close();
	}

	void _LoadLevels()
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Character_Level");
		while (query.Step())
		{
			int iGrade = query.GetInt32("grade");
			int iLevel = query.GetInt32("level");
			m_CharacterReqExp_Dic.Add(_LevelKey(iGrade, iLevel), query.GetInt32("req_exp"));
			m_CharacterStatUpRate_Dic.Add(_LevelKey(iGrade, iLevel), query.GetInt32("stat_up_rate"));
			_KeepMax(m_CharacterMaxLevel_Dic, iGrade, iLevel);
		}
		query.Close();

		query = referenceDB.GetQuary("SELECT * FROM Item_Level");
		while (query.Step())
		{
			int iGrade = query.GetInt32("grade");
			int iLevel = query.GetInt32("level");
			int iKey = _LevelKey(iGrade, iLevel);
			m_ItemReqExp_Dic.Add(iKey, query.GetInt32("req_exp"));
			m_ItemStatUpRate_Dic.Add(iKey, query.GetInt32("stat_up_rate"));
			m_ItemUseCoin_Dic.Add(iKey, query.GetInt32("use_coin"));
			m_ItemCurrency_Dic.Add(iKey, (CurrencyType)query.GetInt32("currency"));
			_KeepMax(m_ItemMaxLevel_Dic, iGrade, iLevel);
		}
		query.Close();

		query = referenceDB.GetQuary("SELECT * FROM Item_Grade");
		while (query.Step())
		{
			m_ItemMaterialExp_Dic.Add(query.GetInt32("grade"), query.GetInt32("material_exp"));
		}
		query.Close();

		query = referenceDB.GetQuary("SELECT * FROM Player_Level");
		while (query.Step())
		{
			int iLevel = query.GetInt32("level");
			m_PlayerReqExp_Dic.Add(iLevel, query.GetInt32("req_exp"));
			if (iLevel > m_iPlayerMaxLevel)
			{
				m_iPlayerMaxLevel = iLevel;
			}
		}
		query.Close();
	}

	static void _KeepMax(Dictionary<int, int> maxDic, int iKey, int iValue)
	{
		int iOld;
		if (!maxDic.TryGetValue(iKey, out iOld) || iOld < iValue)
		{
			maxDic[iKey] = iValue;
		}
	}

	/// <summary>
	/// Until a stage sets its own, the monsters use the first stage's values.
	/// </summary>
	void _LoadFirstStageMonsterData()
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Stage_MonsterData ORDER BY stage_id LIMIT 1");
		if (query.Step())
		{
			_ReadStageMonsterData(query);
		}
		query.Close();
	}

	void _ReadStageMonsterData(SQLiteQuery query)
	{
		for (int i = 0; i < st_MonsterDataColumns.Length; i++)
		{
			StageMonsterData[i] = query.GetInt32(st_MonsterDataColumns[i]);
		}
	}

	#endregion

	#region Levels and exp

	public int GetItemMaxLevel(int iGrade)
	{
		int iMaxLevel;
		m_ItemMaxLevel_Dic.TryGetValue(iGrade, out iMaxLevel);
		return iMaxLevel;
	}

	public int GetCharacterMaxLevel(int iGrade)
	{
		int iMaxLevel;
		m_CharacterMaxLevel_Dic.TryGetValue(iGrade, out iMaxLevel);
		return iMaxLevel;
	}

	public int GetPlayerMaxLevel()
	{
		return m_iPlayerMaxLevel;
	}

	/// <summary>
	/// The exp one enchant material of this grade gives.
	/// </summary>
	public int GetExpectedExp(int iGrade)
	{
		int iExp;
		m_ItemMaterialExp_Dic.TryGetValue(iGrade, out iExp);
		return iExp;
	}

	/// <summary>
	/// For a character of this grade at this level: the exp at which the level started (0 at level
	/// 1), the exp at which the next one starts, and the level's stat growth in percent. A level
	/// the table lacks gives 0 for all three (the tutorial makes its party at level 90 before it
	/// raises their grade to one that reaches it).
	/// </summary>
	public void GetCharacter_ReqExqNStatUpRate(out ObscuredInt iLastReqExp, out ObscuredInt iReqExp, out int iStatUpRate, int iGrade, int iLevel)
	{
		int iKey = _LevelKey(iGrade, iLevel);
		int iReq = 0;
		int iLastReq = 0;
		int iRate = 0;

		if (m_CharacterReqExp_Dic.TryGetValue(iKey, out iReq))
		{
			m_CharacterReqExp_Dic.TryGetValue(_LevelKey(iGrade, iLevel - 1), out iLastReq);
			m_CharacterStatUpRate_Dic.TryGetValue(iKey, out iRate);
		}
		else
		{
			CLogger.LogWarning(GString.Append("DDGameDataParser] No character level {0} for grade {1}", iLevel, iGrade));
		}

		iLastReqExp = iLastReq;
		iReqExp = iReq;
		iStatUpRate = iRate;
	}

	/// <summary>
	/// Sets a piece's level and exp, its exp thresholds, enchant price and level stat growth.
	/// </summary>
	void _ApplyEquipLevel(DDEquip equip, int iLevel, int iExp)
	{
		DDEquipInfo info = equip.m_EquipInfo;
		int iKey = _LevelKey(info.grade, iLevel);
		int iReq = 0;
		int iLastReq = 0;
		int iRate = 0;
		int iUseCoin = 0;
		CurrencyType currency = CurrencyType.Gold;

		if (m_ItemReqExp_Dic.TryGetValue(iKey, out iReq))
		{
			m_ItemReqExp_Dic.TryGetValue(_LevelKey(info.grade, iLevel - 1), out iLastReq);
			m_ItemStatUpRate_Dic.TryGetValue(iKey, out iRate);
			m_ItemUseCoin_Dic.TryGetValue(iKey, out iUseCoin);
			m_ItemCurrency_Dic.TryGetValue(iKey, out currency);
		}
		else
		{
			CLogger.LogError(GString.Append("DDGameDataParser] No item level {0} for grade {1}", iLevel, info.grade));
		}

		info.ApplyStats_LevelRate(iRate);
		equip.m_EquipInfo = info;
		equip.m_iLevel = iLevel;
		equip.m_iExp = iExp;
		equip.m_iReqExp = iReq;
		equip.m_iLastReqExp = iLastReq;
		equip.m_iUseCoin = iUseCoin;
		equip.m_UpgradeCurrency = currency;
	}

	#endregion

	#region Currencies

	/// <summary>
	/// Each currency is the Item_ItemList item of its CurrencyType number.
	/// </summary>
	public string GetCurrencyIconName(CurrencyType currency)
	{
		return _GetCurrencyColumn(currency, "icon_name");
	}

	/// <summary>
	/// The same for a payment ID, the CurrencyType number.
	/// </summary>
	public string GetCurrencyIconName(int iPaymentID)
	{
		return GetCurrencyIconName((CurrencyType)iPaymentID);
	}

	public string GetCurrencyName(CurrencyType currency)
	{
		return _GetCurrencyColumn(currency, "name");
	}

	string _GetCurrencyColumn(CurrencyType currency, string strColumn)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Item_ItemList WHERE item_id=?1");
		query.Bind((int)currency);
		string strValue = string.Empty;
		if (query.Step())
		{
			strValue = query.GetString(strColumn);
		}
		query.Close();
		return strValue;
	}

	#endregion

	#region Stages, themes and monsters

	public StageData GetStageData(int iStageID)
	{
		StageData data;
		m_StageData_Dic.TryGetValue(iStageID, out data);
		return data;
	}

	/// <summary>
	/// Every stage, keyed by stage ID.
	/// </summary>
	public Dictionary<int, StageData> GetStageDataList()
	{
		return m_StageData_Dic;
	}

	/// <summary>
	/// The stages of one theme, in stage order.
	/// </summary>
	public List<StageData> GetStageDataList(LEVELTHEME__ theme)
	{
		List<StageData> list = new List<StageData>();
		foreach (KeyValuePair<int, StageData> pair in m_StageData_Dic)
		{
			if (pair.Value.theme == theme)
			{
				list.Add(pair.Value);
			}
		}
		return list;
	}

	public int GetLastStageID()
	{
		int iLastID = 0;
		foreach (int iStageID in m_StageData_Dic.Keys)
		{
			if (iStageID > iLastID)
			{
				iLastID = iStageID;
			}
		}
		return iLastID;
	}

	public LevelThemeData GetThemeInfo(LEVELTHEME__ theme)
	{
		return levelThemeDataList[(int)theme];
	}

	/// <summary>
	/// Loads the monster values of a stage into StageMonsterData; a stage without a row keeps the
	/// values there are.
	/// </summary>
	public void SetStageMonsterData(int iStageID)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Stage_MonsterData WHERE stage_id=?1");
		query.Bind(iStageID);
		if (query.Step())
		{
			_ReadStageMonsterData(query);
		}
		else
		{
			CLogger.LogError(GString.Append("DDGameDataParser] No monster data for stage {0}", iStageID));
		}
		query.Close();
	}

	/// <summary>
	/// The StageMonsterData index of a column such as "normal_hp"; -1 for a name that is not a
	/// column.
	/// </summary>
	public int getMonstDataStr(string strColumn)
	{
		return Array.IndexOf(st_MonsterDataColumns, strColumn);
	}

	public DDMONSTER_TYPE_ GetMonsterType(int iMonsterID)
	{
		DDMONSTER_TYPE_ type;
		if (!m_MonsterType_Dic.TryGetValue(iMonsterID, out type))
		{
			CLogger.LogError(GString.Append("DDGameDataParser] No monster {0}", iMonsterID));
			return DDMONSTER_TYPE_.MONSTER_MAX_;
		}
		return type;
	}

	public BossModeData GetBossModeData(int iID)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM BossMode WHERE id=?1");
		query.Bind(iID);
		if (!query.Step())
		{
			query.Close();
			CLogger.LogError(GString.Append("DDGameDataParser] No boss mode {0}", iID));
			return null;
		}

		BossModeData data = new BossModeData();
		data.id = iID;
		data.regionID = query.GetInt32("region_id");
		data.levelPrefabPath = query.GetString("level_prefab_path");
		data.monsterLevel = query.GetInt32("monster_level");
		data.monsterRageRate = query.GetInt32("monster_rage_rate");
		data.bossID = query.GetInt32("boss_id");
		data.bossName = query.GetString("boss_name");
		for (int i = 0; i < data.bossProperty.Length; i++)
		{
			data.bossProperty[i] = query.GetInt32(GString.Append("Property{0}", i));
		}
		for (int i = 0; i < BossModeData.maxRankReward; i++)
		{
			data.rankRewardID[i] = query.GetInt32(GString.Append("reward_id{0}", i + 1));
			data.rankRewardStack[i] = query.GetInt32(GString.Append("reward_stack{0}", i + 1));
			data.rankRewardName[i] = query.GetString(GString.Append("reward_name{0}", i + 1));
			data.rankRewardIcon[i] = query.GetString(GString.Append("reward_icon{0}", i + 1));
		}
		query.Close();
		return data;
	}

	/// <summary>
	/// A reader already on the first row of strTable whose strKey column is iValue.
	/// </summary>
	public SQLiteQuery GetReaderFromReferenceTable(string strKey, int iValue, string strTable)
	{
		SQLiteQuery query = referenceDB.GetQuary(GString.Append("SELECT * FROM {0} WHERE {1}=?1", strTable, strKey));
		query.Bind(iValue);
		query.Step();
		return query;
	}

	#endregion

	#region Pets

	/// <summary>
	/// The pet numbered iPetID in the collection, or null.
	/// </summary>
	public DDPetInfo GetPetInfo_PetID(int iPetID)
	{
		DDPetInfo info;
		m_PetInfo_PetID_Dic.TryGetValue(iPetID, out info);
		return info;
	}

	/// <summary>
	/// The price of raising a pet of this grade from this level, or null.
	/// </summary>
	public DDPetUpgradeInfo GetPetUpgradeInfo(int iGrade, int iLevel)
	{
		DDPetUpgradeInfo info;
		m_PetUpgradeInfo_Dic.TryGetValue(_LevelKey(iGrade, iLevel), out info);
		return info;
	}

	/// <summary>
	/// A new pet on its prefab, sharing the parser's info object for the pet, its abilities set up.
	/// </summary>
	public DDPet CreatePet(int iGlobalID)
	{
		DDPetInfo info;
		if (!m_PetInfo_Dic.TryGetValue(iGlobalID, out info))
		{
			CLogger.LogError(GString.Append("DDGameDataParser] No pet {0}", iGlobalID));
			return null;
		}

		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(info.prefabPath));
		DDPet pet = obj.GetComponent<DDPet>();
		pet.m_PetInfo = info;
		pet.InitPet();
		return pet;
	}

	#endregion

	#region Abilities

	/// <summary>
	/// A new ability on its prefab with its Skill_SkillList row; iLevel picks the star column of its
	/// stat value (1 to 5). bInitAbility binds its events at once.
	/// </summary>
	public DDAbility CreateAbility(int iSkillID, int iLevel, bool bInitAbility = true)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Skill_SkillList WHERE skill_id=?1");
		query.Bind(iSkillID);
		if (!query.Step())
		{
			query.Close();
			CLogger.LogError(GString.Append("DDGameDataParser] No skill {0}", iSkillID));
			return null;
		}

		DDAbilityInfo info = new DDAbilityInfo(true);
		info.id = iSkillID;
		info.type = query.GetString("type") == "Skill" ? DDABILITYTYPE_.Skill : DDABILITYTYPE_.Ability;
		info.charName = query.GetString("name");
		info.prefabPath = query.GetString("prefab_path");
		info.iconSpriteName = query.GetString("icon_sprite_name");
		info.toolTip = query.GetString("tooltip");
		info.grade = iLevel;
		info.priority = query.GetInt32("priority");
		info.showIcon = query.GetInt32("show_icon") != 0;
		info.isRageSkill = query.GetInt32("rage_skill") != 0;
		info.skillTypeID = query.GetInt32("skill_type_id");
		info.statType = (DDSTAT_)query.GetInt32("stat_type");
		info.bPartyStat = query.GetInt32("party_stat") != 0;
		info.statValue = query.GetFloat(GString.Append("star{0}_stat", iLevel));
		query.Close();

		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(info.prefabPath));
		DDAbility ability = obj.GetComponent<DDAbility>();
		ability.m_AbilityInfo = info;

		if (bInitAbility)
		{
			ability.InitAbility();
		}
		return ability;
	}

	/// <summary>
	/// Adds a passive (Skill_PassiveSkill row) to a character: its value, category, chance and
	/// charges add up per stat. A passive without a start condition (NIL or InBattle) is on for the
	/// whole run; any other waits for its condition.
	/// </summary>
	public void LoadPassiveskills(DDPlayerCharacter character, int iSkillID)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Skill_PassiveSkill WHERE skill_id=?1");
		query.Bind(iSkillID);
		if (!query.Step())
		{
			query.Close();
			CLogger.LogError(GString.Append("DDGameDataParser] No passive skill {0}", iSkillID));
			return;
		}

		int iStat = query.GetInt32("stat");
		float fValue = query.GetFloat("value");
		string strCategory = query.GetString("category");
		float fProbability = query.GetFloat("probability");
		int iCount = query.GetInt32("count");
		DDPlayerCharacter.PassiveStartType startType;
		if (!Enum.TryParse(query.GetString("start_type"), out startType))
		{
			startType = DDPlayerCharacter.PassiveStartType.NIL;
		}
		query.Close();

		character.PassiveStatData[iStat] += fValue;
		character.PassiveCategoryData[iStat] = strCategory;
		character.PassiveProbability[iStat] = fProbability;
		character.PassiveSum[iStat] += iCount;
		character.nowPassiveNum[iStat] += iCount;

		if (startType == DDPlayerCharacter.PassiveStartType.NIL || startType == DDPlayerCharacter.PassiveStartType.InBattle)
		{
			character.PassiveToStart[iStat] = true;
		}
		else
		{
			DDPlayerCharacter.PassiveStartClass condition = new DDPlayerCharacter.PassiveStartClass();
			condition.Stat = (DDSTAT_)iStat;
			condition.StartType = startType;
			condition.Probability = (int)fProbability;
			character.PassiveStartCondition.Add(condition);
		}
	}

	/// <summary>
	/// Takes a used-up passive off a character: its value, charges, chance and start conditions.
	/// </summary>
	public void RemovePassiveskills(DDPlayerCharacter character, DDSTAT_ stat)
	{
		int iStat = (int)stat;
		character.PassiveStatData[iStat] = 0f;
		character.PassiveCategoryData[iStat] = string.Empty;
		character.PassiveProbability[iStat] = 0f;
		character.PassiveToStart[iStat] = false;
		character.PassiveSum[iStat] = 0;
		character.nowPassiveNum[iStat] = 0;
		character.PassiveStartCondition.RemoveAll(condition => condition.Stat == stat);
	}

	/// <summary>
	/// The server's talent values for character pId: its weapon skill hits for skillValue percent
	/// of its attack (after the attack multiplier), e.g. 150 of 200 attack gives 300.
	/// </summary>
	public void UpdateStateSkill(DDPlayerCharacter character, int pId, int skillValue, int attack)
	{
		character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.SkillAttack, (int)(attack * skillValue * 0.01f));
		character.UpdateStats_OnlyCharacter();
	}

	#endregion

	#region Characters

	static DDCHARACTERCLASS_ _GetClass(string strClass)
	{
		switch (strClass)
		{
			case "Knight":
				return DDCHARACTERCLASS_.FIGHTER_;
			case "Elf":
				return DDCHARACTERCLASS_.ELF_;
			case "Thief":
				return DDCHARACTERCLASS_.THIEF_;
			case "Dwarf":
				return DDCHARACTERCLASS_.DWARF_;
			case "Magician":
				return DDCHARACTERCLASS_.MAGE_;
		}
		return DDCHARACTERCLASS_.COMMON_;
	}

	SQLiteQuery _GetCharacterRow(uint iCharID)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Character_ChrList WHERE item_id=?1");
		query.Bind((int)iCharID);
		if (!query.Step())
		{
			query.Close();
			CLogger.LogError(GString.Append("DDGameDataParser] No character {0}", iCharID));
			return null;
		}
		return query;
	}

	static DDPlayerCharacter _InstantiateCharacter(string strPrefabPath)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(strPrefabPath));
		return obj.GetComponent<DDPlayerCharacter>();
	}

	static void _FillCharacterInfo(DDPlayerCharacter player, SQLiteQuery query)
	{
		DDCharInfo info = new DDCharInfo(true);
		info.id = query.GetInt32("item_id");
		info.grade = query.GetInt32("grade");
		info.name = query.GetString("name");
		info.alias = query.GetString("alias");
		info.prefabPath = query.GetString("prefab_path");
		info.iconPath = query.GetString("icon_path");
		info.charClass = _GetClass(query.GetString("class"));
		info.skillNumber = query.GetInt32("skill_id");
		info.weaponSkillNumber = query.GetInt32("weapon_skill_id");
		info.doubleJumpHeight = query.GetFloat("double_jump");
		info.headNumber = query.GetInt32("head_id");
		info.bodyNumber = query.GetInt32("body_id");
		info.weaponNumber = query.GetInt32("weapon_id");
		info.story = query.GetString("story");

		info.originalStats.SetStat(DDSTAT_.Hp, query.GetInt32("hp"));
		info.originalStats.SetStat(DDSTAT_.MeleeAttack, query.GetInt32("melee_attack"));
		info.originalStats.SetStat(DDSTAT_.SkillAttack, query.GetInt32("skill_attack"));
		info.originalStats.SetStat(DDSTAT_.Defence, query.GetInt32("defence"));
		info.originalStats.SetStat(DDSTAT_.Critical, query.GetInt32("critical"));
		info.originalStats.SetStat(DDSTAT_.Dodge, query.GetInt32("dodge"));
		info.originalStats.SetStat(DDSTAT_.Fatal, query.GetInt32("fatal"));
		info.originalStats.SetStat(DDSTAT_.Recovery, query.GetInt32("recovery"));
		info.originalStats.SetStat(DDSTAT_.SkillDelay, query.GetInt32("skill_delay"));
		info.originalStats.SetStat(DDSTAT_.GoldGain, query.GetInt32("gold_gain"));
		info.originalStats.SetStat(DDSTAT_.MagnetRange, query.GetInt32("magnet_range"));
		info.UpdateStat_LevelUpRate();

		player.m_CharacterInfo = info;
		player.m_Class = info.charClass;
		player.m_iCharID = (uint)info.id;
	}

	/// <summary>
	/// The character's own skill (skillNumber), mounted on it.
	/// </summary>
	void _LoadCharacterSkill(DDPlayerCharacter player)
	{
		if (player.m_CharacterInfo.skillNumber == 0)
		{
			return;
		}

		DDAbility skill = CreateAbility(player.m_CharacterInfo.skillNumber, 1);
		skill.transform.parent = player.transform;
		skill.m_Player = player;
		player.m_Skill = skill;
		player.SetSkill(skill);
	}

	/// <summary>
	/// The class skills (Skill_ClassSkill, a step each) mounted on the character, and the step its
	/// level has reached: a step is learned once the level reaches its require_level.
	/// </summary>
	void _LoadClassSkills(DDPlayerCharacter player)
	{
		List<DDClassAbilityInfo> infoList = new List<DDClassAbilityInfo>();
		List<int> skillIDList = new List<int>();
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Skill_ClassSkill ORDER BY step");
		while (query.Step())
		{
			DDClassAbilityInfo info = new DDClassAbilityInfo();
			info.step = query.GetInt32("step");
			info.pickStep = query.GetInt32("pick_step");
			info.requireLevel = query.GetInt32("require_level");
			infoList.Add(info);
			skillIDList.Add(query.GetInt32("skill_id"));
		}
		query.Close();

		player.m_iClassSkillStep = 0;
		for (int i = 0; i < infoList.Count && i < player.m_ClassSkillList.Length; i++)
		{
			DDAbility skill = CreateAbility(skillIDList[i], 1);
			skill.transform.parent = player.transform;
			skill.m_Player = player;
			skill.m_ClassSkillInfo = infoList[i];
			player.m_ClassSkillList[i] = skill;
			if (infoList[i].requireLevel <= player.m_iLevel)
			{
				player.m_iClassSkillStep = infoList[i].step;
			}
		}
	}

	/// <summary>
	/// A new character of Character_ChrList on its prefab, at the given level and exp, with its
	/// skill and class skills, its stats for the level and full HP.
	/// </summary>
	public DDPlayerCharacter CreatePlayerCharacter(uint iCharID, int iLevel, int iExp = 0)
	{
		SQLiteQuery query = _GetCharacterRow(iCharID);
		if (query == null)
		{
			return null;
		}

		DDPlayerCharacter player = _InstantiateCharacter(query.GetString("prefab_path"));
		_FillCharacterInfo(player, query);
		query.Close();

		player.m_iLevel = iLevel;
		player.m_iExp = iExp;
		player.InitPlayer();
		_LoadCharacterSkill(player);
		_LoadClassSkills(player);

		player.ApplyStat_LevelRate();
		player.UpdateStats_OnlyCharacter();
		player.InitHP();
		return player;
	}

	/// <summary>
	/// A new character on the prefab the server names (st_strCharacterPrefabFolder + prefab), with
	/// its Character_ChrList row and the server's level; setPlayerDBData then gives it its skill and
	/// its stats for that level.
	/// </summary>
	public DDPlayerCharacter CreatePlayerObjectData(uint iCharID, PlayerModel model)
	{
		SQLiteQuery query = _GetCharacterRow(iCharID);
		if (query == null)
		{
			return null;
		}

		DDPlayerCharacter player = _InstantiateCharacter(st_strCharacterPrefabFolder + model.prefab);
		_FillCharacterInfo(player, query);
		query.Close();

		player.m_iLevel = model.Level;
		player.InitPlayer();
		return player;
	}

	/// <summary>
	/// Gives a server character its skill, its class skills and its stats for the model's level
	/// (with the grade the caller set meanwhile), and full HP.
	/// </summary>
	public void setPlayerDBData(PlayerModel model, DDPlayerCharacter player)
	{
		player.m_iLevel = model.Level;
		_LoadCharacterSkill(player);
		_LoadClassSkills(player);
		player.ApplyStat_LevelRate();
		player.UpdateStats_OnlyCharacter();
		player.InitHP();
	}

	#endregion

	#region Equipment

	static DDEQUIPPART_ _GetPart(string strSlot)
	{
		switch (strSlot)
		{
			case "Head":
				return DDEQUIPPART_.HEAD_;
			case "Body":
				return DDEQUIPPART_.BODY_;
			case "Face":
				return DDEQUIPPART_.FACE_;
			case "Weapon":
				return DDEQUIPPART_.WEAPON_;
		}
		return DDEQUIPPART_.EQUIP_MAX_;
	}

	static DDEquipInfo _ReadEquipInfo(SQLiteQuery query, int iIndex)
	{
		DDEquipInfo info = new DDEquipInfo(true);
		info.id = query.GetInt32("item_id");
		info.index = iIndex;
		info.name = query.GetString("name");
		info.part = _GetPart(query.GetString("equip_slot"));
		info.equipClass = _GetClass(query.GetString("class"));
		info.grade = query.GetInt32("grade");
		info.maxMastery = query.GetInt32("max_mastery");
		info.setID = query.GetInt32("set_id");
		info.iconName = query.GetString("icon_name");
		info.prefabPath = query.GetString("prefab_path");
		info.originalStats.SetStat(DDEQUIPSTAT_.Hp, query.GetInt32("hp"));
		info.originalStats.SetStat(DDEQUIPSTAT_.MeleeAttack, query.GetInt32("melee_attack"));
		info.originalStats.SetStat(DDEQUIPSTAT_.SkillAttack, query.GetInt32("skill_attack"));
		return info;
	}

	/// <summary>
	/// Builds a piece on its prefab with its item data, level, set and ability (effect is a skill
	/// ID, 0 for none).
	/// </summary>
	IEquip _CreateEquip(DDEquipInfo info, int iLevel, int iExp, int iEffectID)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(info.prefabPath));
		DDEquip equip = obj.GetComponent<DDEquip>();
		equip.m_EquipInfo = info;
		_ApplyEquipLevel(equip, iLevel, iExp);
		equip.m_SetEquipInfo = MonoSingleton<DDInventory>.instance.GetSetEquipInfo_ToSetID(info.setID);

		if (iEffectID != 0)
		{
			DDAbility ability = CreateAbility(iEffectID, 1);
			DDAbilityInfo abilityInfo = ability.m_AbilityInfo;
			abilityInfo.equipName = info.name;
			ability.m_AbilityInfo = abilityInfo;
			ability.transform.parent = equip.transform;
			equip.m_Ability = ability;
		}
		return equip;
	}

	/// <summary>
	/// A new piece of Item_Equipment at the given level and exp. index is its inventory key (-1 for
	/// a piece outside the inventory); strPrefabPath, when given, replaces the table's prefab.
	/// </summary>
	public IEquip CreateEquipment(int iItemID, int iLevel, int iExp, int iEffectID, int iIndex, string strPrefabPath = "")
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Item_Equipment WHERE item_id=?1");
		query.Bind(iItemID);
		if (!query.Step())
		{
			query.Close();
			CLogger.LogError(GString.Append("DDGameDataParser] No equipment {0}", iItemID));
			return null;
		}

		DDEquipInfo info = _ReadEquipInfo(query, iIndex);
		query.Close();

		if (!string.IsNullOrEmpty(strPrefabPath))
		{
			info.prefabPath = strPrefabPath;
		}
		return _CreateEquip(info, iLevel, iExp, iEffectID);
	}

	/// <summary>
	/// A piece the server hands over: its prefab, icon and part come from the server; its item data
	/// from Item_Equipment when the table has the item.
	/// </summary>
	public IEquip CreateEquipmentNew(int iItemID, int iLevel, int iExp, int iEffectID, int iIndex, string strPrefabPath, string strIconName, DDEQUIPPART_ part)
	{
		SQLiteQuery query = referenceDB.GetQuary("SELECT * FROM Item_Equipment WHERE item_id=?1");
		query.Bind(iItemID);
		DDEquipInfo info;
		if (query.Step())
		{
			info = _ReadEquipInfo(query, iIndex);
		}
		else
		{
			info = new DDEquipInfo(true);
			info.id = iItemID;
			info.index = iIndex;
			info.equipClass = DDCHARACTERCLASS_.COMMON_;
		}
		query.Close();

		info.prefabPath = strPrefabPath;
		info.iconName = strIconName;
		info.part = part;
		return _CreateEquip(info, iLevel, iExp, iEffectID);
	}

	#endregion
}
