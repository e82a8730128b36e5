using System.Linq;
using EquipEnum;
using UnityEngine;
using Xunit;

/// <summary>
/// Class skills in the Lobby scene, through src's own UI_CharacterEquip (its class-skill button and
/// pick slots), the character list's info buttons and UI_SelectClassSkill (the character info
/// window's picker), by taps on the engine loop.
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
	public void TheInfoAndClassSkillButtonsOpenTheCharacterPanelWhosePickerIconsPickTheLearnedSteps()
	{
		// The player's data as the login leaves it, then the player started on the lobby.
		MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
		DDPlayerCharacter hero = LobbyHost.MakeParty(501, 502, 503)[0];
		using (Program.Start(LobbyScene.Name))
		{
			Engine.Frame();
			// A character entry's info button shows the panel on its character.
			LobbyHost.Click(GameObject.Find("Menu/Button_Character"));
			UIButton_CharacterSelect rogue = Object.FindObjectsOfType<UIButton_CharacterSelect>().Single(e => e.m_NameLabel.text == "Rogue");
			LobbyHost.Click(rogue.transform.Find("Button_Info").gameObject);
			UI_CharacterInfo info = MonoSingleton<UI_CharacterInfo>.instance;
			Assert.True(info.gameObject.activeSelf);
			Assert.Equal("Rogue", info.m_NameLabel.text);

			// The hero screen's class-skill button shows it on the leader with the picker open: at
			// level 10 the first two steps (levels 1 and 6) are learned.
			LobbyHost.Click(GameObject.Find("Menu/Button_Equip"));
			UI_CharacterEquip screen = MonoSingleton<UI_CharacterEquip>.instance;
			Assert.Equal(new[] { "EmptySprite", "", "", "" }, screen.m_ClassSkillIconList.Select(s => s.spriteName));
			LobbyHost.Click(GameObject.Find("UI_CharacterEquip/Button_OpenSelectClassSkill"));
			Assert.Equal("Crusader", info.m_NameLabel.text);
			UI_SelectClassSkill picker = info.GetComponent<UI_SelectClassSkill>();
			Assert.Equal(Enumerable.Range(0, 12).Select(i => i >= 2), picker.m_LockList.Select(l => l.activeSelf));
			Assert.Equal("Class_Might", picker.m_SkillIconList[1].spriteName);

			int iAttack = hero.GetFinalStat(DDSTAT_.MeleeAttack);
			LobbyHost.Click(picker.m_SkillIconList[1]);
			Assert.Equal(2, hero.m_iActiveClassSkillNumber[0]);
			Assert.True(picker.m_SelectList[1].activeSelf);
			Assert.Equal((int)(iAttack * 1.05f), hero.GetFinalStat(DDSTAT_.MeleeAttack));
			screen.UpdateClassSkill();
			Assert.Equal("Class_Might", screen.m_ClassSkillIconList[0].spriteName);

			// A step not learned yet stays unpicked; the slot's other step replaces the pick.
			LobbyHost.Click(picker.m_SkillIconList[2]);
			Assert.Equal(2, hero.m_iActiveClassSkillNumber[0]);
			LobbyHost.Click(picker.m_SkillIconList[0]);
			Assert.Equal(1, hero.m_iActiveClassSkillNumber[0]);
			Assert.False(picker.m_SelectList[1].activeSelf);
			Assert.Equal(iAttack, hero.GetFinalStat(DDSTAT_.MeleeAttack));
			Assert.Empty(Engine.Errors);
		}
	}
}
