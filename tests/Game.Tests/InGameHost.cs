using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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

	// The touches between the party's colliders and the others at the end of the last frame, and the
	// world's colliders that were there.
	static HashSet<(Collider, Collider)> st_Touching = new HashSet<(Collider, Collider)>();
	static HashSet<Collider> st_Present = new HashSet<Collider>();

	// The static lists of a run's live objects, which the lobby empties as a battle starts or ends.
	public static void ClearRunLists()
	{
		Monster.ActiveMonsterList.Clear();
		Baricate.activeBaricateList.Clear();
		DDItem.activeItemList.Clear();
		DDObject.baricateFallTriggerList.Clear();
		D_Trap.ClearTrapList();
	}

	/// <summary>
	/// Runs a frame, then plays the physics engine's part: each touch that began between the party's
	/// colliders and the world's (boxes overlapping, both on) sends OnTriggerEnter to both objects.
	/// The party's attack trigger meets everything; its hero's item trigger meets only items. A collider
	/// that has just appeared takes part from the next frame on, once its scripts have started and
	/// updated, as in the engine's step. The party's flying bullets (arrows, ballista spears) meet the
	/// monsters.
	/// </summary>
	public static void Frame()
	{
		Engine.Frame();
		DDPartySystem party = DDPartySystem.system;
		if (party == null || party.activeCharacter == null)
			return;
		Collider attack = party.m_AttackCollider.collider, item = party.activeCharacter.m_ItemTrigger;
		var bullets = Object.FindObjectsOfType<DDPlayerBullet>().Select(b => b.collider).Where(c => c != null).ToArray();
		var touching = new HashSet<(Collider, Collider)>();
		var present = new HashSet<Collider>();
		foreach (Collider world in Object.FindObjectsOfType<Collider>())
		{
			if (!world.enabled || world.transform.IsChildOf(party.transform) || world.transform.IsChildOf(party.activeCharacter.transform))
				continue;
			present.Add(world);
			if (!st_Present.Contains(world))
				continue;
			foreach (Collider mine in bullets.Prepend(item).Prepend(attack))
			{
				if (mine == null || mine == world || !mine.enabled || !mine.gameObject.activeInHierarchy || !mine.bounds.Intersects(world.bounds))
					continue;
				if (mine == item && world.GetComponent<DDItem>() == null)
					continue;
				if (mine != attack && mine != item && world.GetComponent<Monster>() == null)
					continue;
				touching.Add((mine, world));
				if (st_Touching.Contains((mine, world)))
					continue;
				world.SendMessage("OnTriggerEnter", mine, SendMessageOptions.DontRequireReceiver);
				mine.SendMessage("OnTriggerEnter", world, SendMessageOptions.DontRequireReceiver);
			}
		}
		st_Touching = touching;
		st_Present = present;
	}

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
