using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The abilities the skill data mounts, in a run: the ranged classes' attack, the weapon skills
/// fired by the skill button, and the abilities that answer the party's events.
/// </summary>
public class InGameAbilityTests : EngineTest
{
	/// <summary>The Lua lobby hands over the characters (id, prefab, level), puts them in the party and starts the stage.</summary>
	static DDGameManager EnterStage(int iStageID, int iLevel, params (int id, string prefab)[] party)
	{
		string strLua = string.Join(" ", party.Select(c =>
			$"do local ba = WriteByteArray() ba:WriteInt(1) ba:WriteInt({c.id}) ba:WriteUTF('{c.prefab}') ba:WriteInt({iLevel}) InitGamePlayerData(ba) PlayBattle({c.id}) end"));
		Assert.True(UI.ResourceManager.MainUIState.LuaDoString(strLua + $" TestStartBattle({iStageID})"));
		for (int i = 0; i < 300 && Application.loadedLevelName != "MainGame"; i++)
			Engine.Frame();
		Engine.RunFrames(2);
		DDGameManager stage = Object.FindObjectOfType<DDGameManager>();
		stage.UIResumeGame();
		return stage;
	}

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
			EnterStage(31, 70, (505, "Magician"), (503, "Elf"), (501, "Knight"));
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
}
