using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the host for the in-game tests: the lobby's part (the party, the stage chosen, the sound
/// and config objects the first scene holds), then the battle scene as the player builds it.
/// </summary>
public static class InGameHost
{
	public static GameObject Root { get { return InGameScene.Root; } }

	public static void RegisterPrefabs() { Prefabs.Register(); }

	public static T Wire<T>(T c) where T : Component { return Prefabs.Wire(c); }

	/// <summary>The player's party as the lobby leaves it: three characters in the slots.</summary>
	public static void MakeParty(params uint[] ids)
	{
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		foreach (uint id in ids)
		{
			DDPlayerCharacter c = parser.CreatePlayerCharacter(id, 10);
			player.characterList.Add(id, c);
			player.LoadSkill(c, c.m_CharacterInfo.weaponSkillNumber);
			player.m_charSlotNumber.Add(id);
		}
	}

	// The static lists of a run's live objects, which the lobby empties as a battle starts or ends.
	public static void ClearRunLists()
	{
		Monster.ActiveMonsterList.Clear();
		Baricate.activeBaricateList.Clear();
		DDItem.activeItemList.Clear();
		DDObject.baricateFallTriggerList.Clear();
		D_Trap.ClearTrapList();
	}

	/// <summary>Runs a frame of the player's loop, which then plays the physics engine's touches.</summary>
	public static void Frame() { Program.Frame(); }

	/// <summary>Runs frames with the physics engine's part until the condition holds or the seconds of game time have passed.</summary>
	public static bool RunUntil(System.Func<bool> condition, float fSeconds)
	{
		for (float t = 0; t < fSeconds && !Engine.QuitRequested; t += Engine.FrameStep)
		{
			if (condition())
				return true;
			Frame();
		}
		return condition();
	}

	/// <summary>
	/// The game from the player's start: the Lua lobby hands over its characters (id, prefab; the
	/// Crusader if none is named) at the level, puts them in the party and enters the stage. Returns
	/// the stage's manager, its mission window still open.
	/// </summary>
	public static DDGameManager EnterFromTheLobby(int iStageID, int iLevel, params (int id, string prefab)[] party)
	{
		if (party.Length == 0) party = new[] { (501, "Knight") };
		string strLua = string.Join(" ", party.Select(c =>
			$"do local ba = WriteByteArray() ba:WriteInt(1) ba:WriteInt({c.id}) ba:WriteUTF('{c.prefab}') ba:WriteInt({iLevel}) InitGamePlayerData(ba) PlayBattle({c.id}) end"));
		Assert.True(UI.ResourceManager.MainUIState.LuaDoString(strLua + $" TestStartBattle({iStageID})"));
		Assert.True(RunUntil(() => Application.loadedLevelName == "MainGame" && DDGameManager.isCreated, 10f));
		Engine.RunFrames(2);
		return DDGameManager.instance;
	}

	/// <summary>Builds the battle scene of a stage (or the tutorial scene) and wakes it.</summary>
	public static DDGameManager BuildStage(int iStageID, bool bTutorial = false)
	{
		MonoSingleton<DDGameConfig>.instance.m_bFullAssetMode = true;
		SoundListener sound = Wire(MonoSingleton<SoundListener>.instance);
		sound.m_BGMClipList = new AudioClip[(int)BGMLIST_.BGM_MAX_];
		MonoSingleton<DDGame>.instance.m_GameMode = DDGAMEMODE.STAGE_;
		MonoSingleton<DDGame>.instance.m_iStageID = iStageID;
		return InGameScene.Build(bTutorial);
	}
}
