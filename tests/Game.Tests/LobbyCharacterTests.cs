/*
 * Drives the lobby's character list on the engine loop: each entry shows exactly one action button
 * (leave, join, buy with gold or buy with cash), depending on whether the character is in the
 * party, bought, or locked by player level. Each test loads the purchase info, makes a party led
 * by character 501, and adds held characters before the list is built. A test then clicks an
 * entry's button and checks the changed entry, the player's slots and coins, and the character
 * stand. EntryOf finds an entry by its name label, and Shown returns the one button that is
 * active.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Choosing characters in the lobby's character list, through src's own UI_CharacterSelect, its
/// pooled UIButton_CharacterSelect entries and their action buttons (UIButton_CharFunc), with
/// the background focus they open, on the engine loop.
/// </summary>
public class LobbyCharacterTests : EngineTest
{
	public LobbyCharacterTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		// UICamera.lastHit is reached through the type, and a test sets it to a slot's collider,
		// so it is reset here to keep that hit from reaching later tests.
		UICamera.lastHit = default(RaycastHit);
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	static UIButton_CharacterSelect EntryOf(UI_CharacterSelect list, string strName)
	{
		// Single throws if no entry has that name, or if more than one does.
		return list.m_ButtonPivot.GetComponentsInChildren<UIButton_CharacterSelect>().Single(e => e.m_NameLabel.text == strName);
	}

	static string Shown(UIButton_CharacterSelect entry)
	{
		// Single fails unless exactly one action button is active, so every call also checks that
		// an entry offers only one action.
		return entry.m_ButtonList.Single(b => b.gameObject.activeSelf).name;
	}

	[Fact]
	public void TheCharacterListOffersEachCharacterTheOneActionItsStateAllowsAndJoinAsksForASlot()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.LoadBuyCharacterInfo();
		// Character 501 leads the party, and 502 to 504 are added to the held characters with 502
		// bought.
		DDPlayerCharacter[] party = LobbyHost.MakeParty(501);
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		DDPlayerCharacter rogue = parser.CreatePlayerCharacter(502, 1);
		rogue.Purchase();
		player.m_HoldsCharacterList.Add(502, rogue);
		player.m_HoldsCharacterList.Add(503, parser.CreatePlayerCharacter(503, 1));
		player.m_HoldsCharacterList.Add(504, parser.CreatePlayerCharacter(504, 1));
		// Player level 5 is below the Smith's unlock level of 10.
		player.m_PlayerInfo.level = 5;
		UI_CharacterSelect list = LobbyScene.BuildCharacterSelect();
		Engine.Frame();

		// Four entries: the party's knight and the three held characters.
		Assert.Equal(4, list.m_ButtonPivot.GetComponentsInChildren<UIButton_CharacterSelect>().Length);
		UIButton_CharacterSelect knight = EntryOf(list, "Crusader");
		Assert.Equal("Button_Leave", Shown(knight));
		Assert.True(knight.m_LeaderLabel.gameObject.activeSelf);
		// The leader cannot leave.
		Assert.False(knight.m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.LeaveParty].GetComponent<UIButton>().isEnabled);
		Assert.Equal("10", knight.m_LevelLabel.text);
		Assert.Equal("/45", knight.m_MaxLevelLabel.text);

		Assert.Equal("Button_Join", Shown(EntryOf(list, "Rogue")));
		UIButton_CharacterSelect hunter = EntryOf(list, "Hunter");
		Assert.Equal("Button_BuyGold", Shown(hunter));
		Assert.Equal("123", hunter.m_BuyGoldLabel.text);
		Assert.False(hunter.LockSprite.activeSelf);
		// The Smith opens at player level 10: below it, it can only be bought with cash.
		UIButton_CharacterSelect smith = EntryOf(list, "Smith");
		Assert.Equal("Button_BuyCash", Shown(smith));
		Assert.True(smith.LockSprite.activeSelf);
		Assert.Equal("A dwarf with a hammer.", smith.Description.text);

		// Join dims the lobby and opens the party slots; a tap on the dim goes back to the button.
		LobbyHost.Click(EntryOf(list, "Rogue").m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.JoinParty]);
		Background_Focus background = MonoSingleton<Background_Focus>.instance;
		Assert.True(background.gameObject.activeSelf);
		Assert.True(background.m_SelectCharBoxCollider[0].enabled);
		LobbyHost.Click(background);
		Assert.False(background.gameObject.activeSelf);
		Assert.False(background.m_SelectCharBoxCollider[0].enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BuyingACharacterForGoldAsksWithItsPriceThenPaysAndOffersJoin()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501);
		DDPlayerCharacter hunter = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter(503, 1);
		player.m_HoldsCharacterList.Add(503, hunter);
		player.m_PlayerInfo.coin = 500;
		MessageBoxController box = LobbyScene.BuildMessageBox();
		UI_CharacterSelect list = LobbyScene.BuildCharacterSelect();
		Engine.Frame();

		// Clicking only asks first: the character stays unbought until OK is pressed.
		LobbyHost.Click(EntryOf(list, "Hunter").m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.BuyGold]);
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Contains("123", box.m_MessageLabel.text);
		Assert.Contains("Hunter", box.m_MessageLabel.text);
		Assert.False(hunter.isPurchased);

		box.ClickOK();
		Assert.True(hunter.isPurchased);
		// 500 − 123 = 377 coins, and the entry now offers Join.
		Assert.Equal(377L, player.m_PlayerInfo.coin);
		Assert.Equal("Button_Join", Shown(EntryOf(list, "Hunter")));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void JoiningPutsTheCharacterOnTheTappedSlotAndLeavingTakesItOffAgain()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501);
		DDPlayerCharacter rogue = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter(502, 1);
		rogue.Purchase();
		player.m_HoldsCharacterList.Add(502, rogue);
		CharacterRoot stand = LobbyScene.BuildCharacterRoot();
		UI_CharacterSelect list = LobbyScene.BuildCharacterSelect();
		Engine.Frame();

		LobbyHost.Click(EntryOf(list, "Rogue").m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.JoinParty]);
		Background_Focus background = MonoSingleton<Background_Focus>.instance;
		// The tap lands on the third slot's box (the engine's last hit), which forwards it to the dim.
		UICamera.lastHit = new RaycastHit { collider = background.m_SelectCharBoxCollider[2] };
		LobbyHost.Click(background.m_SelectCharBoxCollider[2]);
		// Slot 2 now holds character 502, and the stand places the rogue on its third main-menu
		// pivot and shows it.
		Assert.Equal(502u, player.m_charSlotNumber[2]);
		Assert.Same(rogue, stand.m_CharacterList[2]);
		Assert.Same(stand.m_MainMenuCharacterPivotList[2], rogue.transform.parent);
		Assert.True(rogue.gameObject.activeSelf);
		Assert.False(background.gameObject.activeSelf);
		Assert.Equal("Button_Leave", Shown(EntryOf(list, "Rogue")));

		LobbyHost.Click(EntryOf(list, "Rogue").m_ButtonList[(int)CHARSELECT_BUTTONSTATE_.LeaveParty]);
		// Leaving sets slot 2 back to 0, empties the stand's entry and hides the character. The
		// leader in slot 0 stays.
		Assert.Equal(0u, player.m_charSlotNumber[2]);
		Assert.Null(stand.m_CharacterList[2]);
		Assert.False(rogue.gameObject.activeSelf);
		Assert.Equal("Button_Join", Shown(EntryOf(list, "Rogue")));
		Assert.Equal(501u, player.m_charSlotNumber[0]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReachingTheUnlockLevelTurnsTheCashOnlyCharacterIntoAGoldPurchase()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501);
		player.m_HoldsCharacterList.Add(504, Singleton<DDGameDataParser>.instance.CreatePlayerCharacter(504, 1));
		// Level 10 is exactly the unlock level, and it is enough to offer the gold price.
		player.m_PlayerInfo.level = 10;
		UI_CharacterSelect list = LobbyScene.BuildCharacterSelect();
		Engine.Frame();

		UIButton_CharacterSelect smith = EntryOf(list, "Smith");
		Assert.Equal("Button_BuyGold", Shown(smith));
		Assert.False(smith.LockSprite.activeSelf);
	}
}
