using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's menu tutorial, through src's own MenuTutorialManager and its steps (MT_MENU_*),
/// with the NPC dialog, the touch guide, the daily gift and the unlock popup it waits for, on the
/// engine loop.
/// </summary>
public class LobbyTutorialTests : EngineTest
{
	public LobbyTutorialTests()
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
	public void TheMenuTutorialWaitsForTheDailyGiftAndTheUnlockPopupThenPointsAtTheCharacterButton()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		player.m_HoldsCharacterList.Add(502, parser.CreatePlayerCharacter(502, 1));
		player.m_HoldsCharacterList.Add(503, parser.CreatePlayerCharacter(503, 1));
		LobbyScene.BuildDialogAndGuide();
		GameObject menu = new GameObject("Menu");
		GameObject characterButton = LobbyScene.Child(menu, "Button_Character");
		MenuTutorialManager tutorial = LobbyScene.BuildMenuTutorial(characterButton);

		DailyGift gift = LobbyScene.BuildDailyGift(1);
		RunSeconds(0.5f);
		Assert.True(tutorial.IsPlayMenuTutorial);
		Assert.False(PlayerPrefs.HasKey("IsMenuTuto"));

		gift.Close();
		RunSeconds(0.5f);
		Assert.False(PlayerPrefs.HasKey("IsMenuTuto"));

		UI_UnlockAct unlock = LobbyScene.BuildUnlockAct();
		RunSeconds(0.5f);
		Assert.False(PlayerPrefs.HasKey("IsMenuTuto"));
		unlock.gameObject.SetActive(false);
		Engine.Frame();
		Assert.True(PlayerPrefs.HasKey("IsMenuTuto"));

		// The first step: a second's pause, the shadow, then the character button lifted above it.
		RunSeconds(2.1f);
		Assert.True(tutorial.m_Shadow.activeSelf);
		Assert.Same(tutorial.new_Parent, characterButton.transform.parent);
		Assert.Equal(28, characterButton.layer);

		LobbyHost.Click(characterButton);
		Engine.Frame();
		Assert.Same(menu.transform, characterButton.transform.parent);
		Assert.False(tutorial.m_Shadow.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSkillStepLiftsTheSkillButtonUntilItIsTappedThenPutsItBackAndGoesOn()
	{
		PlayerPrefs.SetString("IsMenuTuto", "true");
		LobbyScene.BuildDialogAndGuide();
		GameObject menu = new GameObject("Menu");
		GameObject skillButton = LobbyScene.Child(menu, "Button_Skill");
		MenuTutorialManager tutorial = LobbyScene.BuildMenuTutorial(null);
		tutorial.mt_MENU_05_SKILL.m_Dialog_Arr = new[] { new NPCDialogControl { m_strText = "Skills!", m_bAutoDialog = true, m_fTextUpdateTime = 0.5f } };
		tutorial.mt_MENU_05_SKILL.Skill_Btn = skillButton;
		tutorial.mt_MENU_05_SKILL.InitSequence(tutorial);

		tutorial.NextSequence();
		RunSeconds(1.1f);
		Assert.True(tutorial.m_Shadow.activeSelf);
		Assert.Equal("Skills!", MonoSingleton<NPCDialog>.instance.m_BalloonLabel.text);
		RunSeconds(0.5f + 1f + 0.1f);
		Assert.False(MonoSingleton<NPCDialog>.instance.m_DialogPivot.activeSelf);
		Assert.Same(tutorial.new_Parent, skillButton.transform.parent);
		Assert.True(MonoSingleton<UserInputGuide>.instance.m_TouchGuide.activeSelf);

		// Other taps do not count; only the lifted button does.
		LobbyHost.Click(menu);
		RunSeconds(1f);
		Assert.Same(tutorial.new_Parent, skillButton.transform.parent);

		LobbyHost.Click(skillButton);
		Engine.Frame();
		Assert.Same(menu.transform, skillButton.transform.parent);
		Assert.Equal(0, skillButton.layer);
		Assert.False(MonoSingleton<UserInputGuide>.instance.m_TouchGuide.activeSelf);
		// The last step: the sub shadow goes too.
		RunSeconds(0.6f);
		Assert.False(tutorial.m_Shadow_sub.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMenuTutorialTakesANewPlayerThroughItsStepsInTheLobbyOnTheTapsItAsksFor()
	{
		// A new player: the leader alone bought, the tutorial's two characters held, gold for both.
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501);
		foreach (uint id in new uint[] { 502, 503 }) player.m_HoldsCharacterList.Add(id, Singleton<DDGameDataParser>.instance.CreatePlayerCharacter(id, 1));
		player.m_PlayerInfo.coin = 1000;
		using (Program.Start(LobbyScene.Name))
		{
			RunSeconds(2f);
			LobbyHost.Click(GameObject.Find("DailyGift/Stamp/Accept"));
			LobbyHost.Click(GameObject.Find("DailyGift/Popup/Sprite_Accept"));
			MenuTutorialManager tutorial = MonoSingleton<MenuTutorialManager>.instance;
			GameObject box = Object.FindObjectOfType<MessageBoxController>().m_MessageBoxPopup;
			System.Collections.Generic.List<string> tapped = new System.Collections.Generic.List<string>();
			// The player taps each line the NPC says, OKs each purchase and taps each button the tutorial lifts.
			for (int i = 0; i < 100 && !tapped.Contains("Button_Start"); i++)
			{
				RunSeconds(0.5f);
				if (MonoSingleton<NPCDialog>.instance.m_DialogPivot.activeSelf) { Input.MouseDown.Add(0); Engine.Frame(); Input.MouseDown.Clear(); }
				else if (box.activeSelf) LobbyHost.Click(box.transform.Find("OK"));
				else if (tutorial.new_Parent.childCount > 0)
				{
					GameObject lifted = tutorial.new_Parent.GetChild(0).gameObject;
					tapped.Add(lifted.name);
					UICamera.lastHit = new RaycastHit { collider = lifted.GetComponent<Collider>() };
					LobbyHost.Click(lifted);
					if (lifted.name != "Button_Info") continue;
					// The skill step's tap shows the character panel on the leader, its picker on his two learned steps (level 10).
					UI_CharacterInfo info = MonoSingleton<UI_CharacterInfo>.instance;
					Assert.True(info.gameObject.activeSelf);
					Assert.Equal("Crusader", info.m_NameLabel.text);
					Assert.Equal(Enumerable.Range(0, 12).Select(i => i >= 2), info.GetComponent<UI_SelectClassSkill>().m_LockList.Select(l => l.activeSelf));
				}
			}
			Assert.Equal(new[] { "Button_Character", "Button_BuyGold", "Button_BuyGold", "Button_Join", "Slot1", "Button_Join", "Slot2",
				"Button_Info", "Button_Stage", "Button_Play", "Button_Start" }, tapped);
			Assert.Equal(new uint[] { 501, 503, 502 }, player.m_charSlotNumber.Take(3));
			Assert.Equal(1000 - 2 * 123, player.m_PlayerInfo.coin);
			Assert.Empty(Engine.Errors);
		}
	}
}
