using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// GameManager: the battle record between the Lua lobby and a run.
// The lobby starts a battle through StartBattle; during the run the scripts add score, picked-up
// items, combo and hits here; at the end BattleSucced or BattleOver closes the battle, brings the
// lobby back and hands the record to the Lua UI ("Game_BattleResult").
public class GameManager
{
	public enum ItemType
	{
		COIN_ = 0,
		HEALPOTION_,
		SHIELDITEM_,
		MAGNETITEM_,
		SPEEDPOTION_,
		MAX_
	}

	static GameManager st_Instance;

	public static GameManager getInstance()
	{
		if (st_Instance == null)
		{
			st_Instance = new GameManager();
		}
		return st_Instance;
	}

	// Prop counts the server hands over with the player data.
	public int SpeedNum;
	public int ShieldNum;
	public int MagnetNum;
	public int EnergyNum;

	public int OldBattleId;
	public bool IsNewTask_AddRole = false;

	public bool InBattleFlage = false;
	public bool isBattleSucced = false;
	// Revives left in this battle; each one costs (5 - CaseNum) * 20.
	public int CaseNum = 3;

	public ObscuredInt Integration = 0;
	public ObscuredInt MaxCombo = 0;
	public ObscuredInt MaxHitless = 0;
	public ObscuredFloat cleartime = 0f;
	public int[] ItemNum = new int[(int)ItemType.MAX_];
	public List<int> StartTypeList = new List<int>();

	public Dictionary<string, GameObject> uiEffectDic = new Dictionary<string, GameObject>();
	public Dictionary<string, DDEffectCaller> uiEffectDictionary = new Dictionary<string, DDEffectCaller>();

	bool m_bGameDataLoaded = false;

	// Loads the game's data tables once, before Lua reads the database.
	public void LoadGameData()
	{
		if (m_bGameDataLoaded)
		{
			return;
		}
		m_bGameDataLoaded = true;
		GameInit.Self.InitGameData();
	}

	// Hides the lobby and loads the battle scene on top of it.
	public void StartBattle(int battleId)
	{
		GameInit.Self.HideMainMenuUI();
		MonoSingleton<DDPlayer>.instance.StartBattleGame();
		MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.STAGE_, battleId);

		Monster.ActiveMonsterList.Clear();
		Baricate.activeBaricateList.Clear();
		DDItem.activeItemList.Clear();
		DDObject.baricateFallTriggerList.Clear();
		D_Trap.ClearTrapList();

		InBattleFlage = true;
		isBattleSucced = false;

		DDGame.m_strLoadLevelName = "MainGame";
		Application.LoadLevelAdditive("LoadScene");
	}

	// Clears the record when a stage starts.
	public void InitBattleStartData()
	{
		InBattleFlage = true;
		isBattleSucced = false;
		CaseNum = 3;
		Integration = 0;
		MaxCombo = 0;
		MaxHitless = 0;
		cleartime = 0f;
		ItemNum = new int[(int)ItemType.MAX_];
		StartTypeList.Clear();
	}

	// The star conditions of the stage, handed to the result with the record.
	public void AddStartType(int iType)
	{
		StartTypeList.Add(iType);
	}

	public void AddIntegration(int iValue)
	{
		Integration = Integration + iValue;
		if (MonoSingleton<NewDDGameManager>.isCreated && MonoSingleton<NewDDGameManager>.instance.IntegrationLabel != null)
		{
			MonoSingleton<NewDDGameManager>.instance.IntegrationLabel.text = ((int)Integration).ToString();
		}
	}

	public void AddItemNum(ItemType type)
	{
		ItemNum[(int)type]++;
	}

	public void BattleSucced(bool bSucced)
	{
		isBattleSucced = bSucced;
		_EndBattle();
	}

	public void BattleOver()
	{
		isBattleSucced = false;
		_EndBattle();
	}

	void _EndBattle()
	{
		InBattleFlage = false;
		if (GameInit.Self != null)
		{
			GameInit.Self.EndBattleGame();
		}
		if (UI.ResourceManager.MainUIState != null)
		{
			UI.ResourceManager.MainUIState.PushArg(OldBattleId);
			UI.ResourceManager.MainUIState.PushArg(isBattleSucced);
			UI.ResourceManager.MainUIState.PushArg((int)Integration);
			UI.ResourceManager.MainUIState.PushArg((int)MaxCombo);
			UI.ResourceManager.MainUIState.PushArg((int)MaxHitless);
			UI.ResourceManager.MainUIState.PushArg((float)cleartime);
			UI.ResourceManager.MainUIState.CallFunc("Game_BattleResult", 0);
		}
	}
}
