using System.Linq;
using EquipEnum;
using UnityEngine;
using Xunit;

/// <summary>
/// Class skills in the lobby, through src's own UI_CharacterEquip (its pick slots),
/// UI_ClassSkill_Main (the learned and locked steps beside it) and UI_SelectClassSkill (the
/// character info window's picker), on the engine loop.
/// </summary>
public class LobbyClassSkillTests : EngineTest
{
	public LobbyClassSkillTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	[Fact]
	public void AHeroHasLearnedTheStepsItsLevelReachesAndPicksOneOfThemForItsSlot()
	{
		DDPlayerCharacter hero = LobbyHost.MakeParty(501, 502, 503)[0];
		UI_CharacterEquip screen = LobbyScene.BuildCharacterEquip();

		// At level 10 the first two steps (levels 1 and 6) are learned; the first slot is open
		// and empty, the others closed.
		UI_ClassSkill_Main window = UI_ClassSkill_Main.instance;
		Assert.Equal(2, hero.m_iClassSkillStep);
		Assert.Equal(Enumerable.Range(0, 12).Select(i => i >= 2), window.m_LockList.Select(l => l.activeSelf));
		Assert.Equal("Class_Might", window.m_SkillIconList[1].spriteName);
		Assert.Equal(new[] { "EmptySprite", "", "", "" }, screen.m_ClassSkillIconList.Select(s => s.spriteName));

		UI_SelectClassSkill picker = LobbyScene.BuildCharacterInfo().GetComponent<UI_SelectClassSkill>();
		picker.UpdateSkillWindow(hero);
		int iAttack = hero.GetFinalStat(DDSTAT_.MeleeAttack);
		picker.SelectSkill(2);
		Assert.Equal(2, hero.m_iActiveClassSkillNumber[0]);
		Assert.True(picker.m_SelectList[1].activeSelf);
		Assert.Equal((int)(iAttack * 1.05f), hero.GetFinalStat(DDSTAT_.MeleeAttack));
		screen.UpdateClassSkill();
		Assert.Equal("Class_Might", screen.m_ClassSkillIconList[0].spriteName);

		// A step not learned yet changes nothing; the slot's other step replaces the pick.
		picker.SelectSkill(3);
		Assert.Equal(2, hero.m_iActiveClassSkillNumber[0]);
		picker.SelectSkill(1);
		Assert.Equal(1, hero.m_iActiveClassSkillNumber[0]);
		Assert.False(picker.m_SelectList[1].activeSelf);
		Assert.Equal(iAttack, hero.GetFinalStat(DDSTAT_.MeleeAttack));
		Assert.Empty(Engine.Errors);
	}
}
