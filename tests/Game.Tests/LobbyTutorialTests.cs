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
}
