/*
 * Exercises the lobby's gear handling on src's screens: MainMenu_EquipManager cycling a knight
 * through preset sets, the item panel mounting, unmounting and deleting pieces through the message
 * box, and UI_Inventory_Main sorting, filtering and buying slots. Each test builds the party, the
 * inventory and the screens through LobbyHost and LobbyScene and runs one engine frame before
 * acting. It then drives taps or calls and checks the character's stats, the inventory singletons
 * and the labels and icons the screens show.
 */
using System.Linq;
using EquipEnum;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipping and unequipping the lobby characters' gear, and sorting the inventory, through
/// src's own MainMenu_EquipManager and UI_Inventory_Main (with its pooled icons) on the engine
/// loop.
/// </summary>
public class LobbyInventoryTests : EngineTest
{
	public LobbyInventoryTests()
	{
		// Singletons are disposed before each test so DDPlayer, DDInventory and the screens start
		// empty.
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		// The hero screen lets its focus camera go as it closes, before the engine clears the scene.
		if (MonoSingleton<UI_CharacterEquip>.isCreated) MonoSingleton<UI_CharacterEquip>.instance.gameObject.SetActive(false);
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>
	/// Sprite names of the pooled icons in the order the grid holds them, so sorts compare as plain
	/// string arrays.
	/// </summary>
	static string[] IconNames(UI_Inventory_Main inven)
	{
		return LobbyHost.InventoryIcons(inven).Select(i => i.m_EquipIconSpr.spriteName).ToArray();
	}

	[Fact]
	public void TheLobbyKnightPutsOnAGearSetAndTakesItOffAgainOnTheNextPress()
	{
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		LobbyScene.BuildCharacterRoot();
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		// Templates for the set; the mounted pieces are copies of them, as the NotSame check below
		// shows.
		IEquip sword = parser.CreateEquipment(35131, 1, 0, 0, -1);
		IEquip helm = parser.CreateEquipment(35121, 1, 0, 0, -1);

		MainMenu_EquipManager manager = new GameObject("EquipManager").AddComponent<MainMenu_EquipManager>();
		manager.m_KnightSetList = new[] { new EquipSet { m_Weapon = sword.gameObject, m_Head = helm.gameObject } };
		Engine.Frame();
		// Stats without gear, the baseline both presses are compared against.
		int iAttack = knight.GetFinalStat(DDSTAT_.MeleeAttack);
		int iHp = knight.GetFinalStat(DDSTAT_.Hp);

		manager.ChangePartsKnight();
		Assert.Equal("Crusader Sword", knight.m_EquipSystem.m_Weapon.m_EquipInfo.name);
		Assert.Equal("Crusader Helm", knight.m_EquipSystem.m_Head.m_EquipInfo.name);
		Assert.Same(knight, knight.m_EquipSystem.m_Weapon.mountCharacter);
		Assert.NotSame(sword, knight.m_EquipSystem.m_Weapon);
		Assert.True(knight.GetFinalStat(DDSTAT_.MeleeAttack) > iAttack);
		Assert.True(knight.GetFinalStat(DDSTAT_.Hp) > iHp);

		// One set in the list: the next press goes back to no gear.
		manager.ChangePartsKnight();
		Engine.Frame();
		Assert.Null(knight.m_EquipSystem.m_Weapon);
		Assert.Null(knight.m_EquipSystem.m_Head);
		Assert.Equal(iAttack, knight.GetFinalStat(DDSTAT_.MeleeAttack));
		Assert.Equal(iHp, knight.GetFinalStat(DDSTAT_.Hp));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>The item panel as its prefab holds it, opened on a piece.</summary>
	static UI_Inventory_ItemInfo OpenItemInfo(IEquip item)
	{
		// Each call builds a fresh panel, so a test that opens two pieces gets two panels.
		UI_Inventory_ItemInfo info = LobbyScene.BuildItemInfo(new GameObject("Inventory"));
		info.UpdateEquipInfo(item, false);
		return info;
	}

	[Fact]
	public void TheItemPanelPutsThePieceOnTheShownCharacterAndTakesItOffAgainButNotAnotherClasssPiece()
	{
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		// Keys 1 and 2 are the inventory keys; the helm can go on the knight while the hood is a
		// Thief's piece.
		IEquip helm = LobbyHost.AddToInventory(35121, 1, 1);
		IEquip hood = LobbyHost.AddToInventory(35211, 1, 2);
		UI_CharacterEquip screen = LobbyScene.BuildCharacterEquip();
		Engine.Frame();
		int iHp = knight.GetFinalStat(DDSTAT_.Hp);

		UI_Inventory_ItemInfo info = OpenItemInfo(helm);
		LobbyHost.Click(info.m_MountSprite);
		Assert.Same(knight, helm.mountCharacter);
		Assert.Same(helm, knight.m_EquipSystem.m_Head);
		// The helm adds 200 Hp, which the hero screen also shows as +200 and the first grid icon
		// marks as equipped.
		Assert.Equal(iHp + 200, knight.GetFinalStat(DDSTAT_.Hp));
		Assert.Equal("Icon_Helm05", screen.m_HeadEquipIcon.m_IconSpr.spriteName);
		Assert.Equal("+200", screen.m_AddHpLabel.text);
		Assert.True(LobbyHost.InventoryIcons(inven)[0].m_EquipLabel.gameObject.activeSelf);

		// The panel stays open and now offers to take the piece off.
		Assert.False(info.m_MountSprite.gameObject.activeSelf);
		LobbyHost.Click(info.m_UnmountSprite);
		Assert.Null(helm.mountCharacter);
		Assert.Null(knight.m_EquipSystem.m_Head);
		Assert.Equal(iHp, knight.GetFinalStat(DDSTAT_.Hp));
		Assert.False(screen.m_HeadEquipIcon.gameObject.activeSelf);
		Assert.True(info.m_MountSprite.gameObject.activeSelf);

		// The Thief's hood shows mounting disabled: a tap where its mount button would be does nothing.
		info.UpdateEquipInfo(hood, false);
		Assert.True(info.m_MountDisableSprite.gameObject.activeSelf);
		// Both the hidden mount sprite and the disabled one are tapped, and neither mounts the
		// hood.
		LobbyHost.Click(info.m_MountSprite);
		LobbyHost.Click(info.m_MountDisableSprite);
		Assert.Null(hood.mountCharacter);
		Assert.Null(knight.m_EquipSystem.m_Head);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeletingAPieceAsksFirstAndKeepsTheLastWeaponOfItsClass()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		IEquip sword = LobbyHost.AddToInventory(30101, 1, 1);
		IEquip crusaderSword = LobbyHost.AddToInventory(35131, 1, 2);
		LobbyHost.MakeParty(501);
		LobbyScene.BuildCharacterEquip();
		Engine.Frame();

		UI_Inventory_ItemInfo info = OpenItemInfo(sword);
		// Release asks first; Cancel leaves both pieces.
		info.Release();
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Contains("Training Sword", box.m_MessageLabel.text);
		box.ClickCancel();
		Assert.Equal(2, MonoSingleton<DDInventory>.instance.itemCount);

		info.Release();
		box.ClickOK();
		// After OK only the Crusader Sword remains, key 1 is gone, the panel closes and the count
		// label reads 1.
		Assert.Equal(new[] { crusaderSword }, MonoSingleton<DDInventory>.instance.inven.ToArray());
		Assert.False(MonoSingleton<DDInventory>.instance.indexInven.ContainsKey(1));
		Assert.False(info.gameObject.activeSelf);
		Assert.Equal("1", inven.m_InvenCountLabel.text);

		// The knight's last weapon stays.
		info = OpenItemInfo(crusaderSword);
		info.Release();
		// The Crusader Sword is the knight's only weapon left, so OK deletes nothing and the panel
		// stays open.
		box.ClickOK();
		Assert.Equal(1, MonoSingleton<DDInventory>.instance.itemCount);
		Assert.True(info.gameObject.activeSelf);
	}

	[Fact]
	public void SortingByGradePutsTheBestFirstAndTheSameSortAgainReversesIt()
	{
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		LobbyHost.AddToInventory(30101, 1, 1);	// grade 1 weapon
		LobbyHost.AddToInventory(35121, 1, 2);	// grade 5 head
		LobbyHost.AddToInventory(35311, 1, 3);	// grade 4 head
		Engine.Frame();

		// The first grade sort puts the best first: grade 5 helm, grade 4 cap, grade 1 sword.
		inven.SortGrade();
		Assert.Equal(new[] { "Icon_Helm05", "Icon_Cap04", "Icon_Sword01" }, IconNames(inven));
		Assert.Equal("3", inven.m_InvenCountLabel.text);
		Assert.Equal("/30", inven.m_MaxInvenLabel.text);
		Assert.True(inven.m_SortSelectedSprList[(int)EQUIPSORT_.Grade].gameObject.activeSelf);

		// The same sort again flips the order.
		inven.SortGrade();
		Assert.Equal(new[] { "Icon_Sword01", "Icon_Cap04", "Icon_Helm05" }, IconNames(inven));

		// Another sort starts ascending again: by part, heads before weapons.
		inven.SortPart();
		Assert.Equal(new[] { "Icon_Helm05", "Icon_Cap04", "Icon_Sword01" }, IconNames(inven));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ANewItemLeadsEverySortAndOpeningItClearsItsNewMarkAndShowsItsPanel()
	{
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		LobbyHost.AddToInventory(35121, 1, 1);
		// Only the grade 1 sword is marked new, yet it leads the grade sort ahead of the grade 5
		// helm.
		LobbyHost.AddToInventory(30101, 1, 2, true);
		LobbyHost.MakeParty(501);
		LobbyScene.BuildCharacterEquip();
		Engine.Frame();

		inven.SortGrade();
		Button_InventoryEquip first = LobbyHost.InventoryIcons(inven)[0];
		Assert.Equal("Icon_Sword01", first.m_EquipIconSpr.spriteName);
		Assert.True(first.m_NewSprite.gameObject.activeSelf);

		// Tapping clears the new mark and opens the item panel on the sword with its mount button
		// showing.
		LobbyHost.Click(first);
		Assert.False(first.m_NewSprite.gameObject.activeSelf);
		Assert.True(inven.m_ItemInfoWindow.gameObject.activeSelf);
		Assert.Equal("Training Sword", inven.m_ItemInfoWindow.m_NameLabel.text);
		Assert.True(inven.m_ItemInfoWindow.m_MountSprite.gameObject.activeSelf);
		// Once the mark is cleared, the part sort puts the helm first again.
		inven.SortPart();
		Assert.Equal("Icon_Helm05", IconNames(inven)[0]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BuyingAnInventorySlotAsksFirstThenTakesItsPriceInGemsAndAddsTheSlot()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.cash = 200;
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		Engine.Frame();

		// The first request only opens the confirmation; capacity stays at 30.
		inven.AddInventorySlot();
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal(30, MonoSingleton<DDInventory>.instance.capacity);

		box.ClickOK();
		Assert.Equal(31, MonoSingleton<DDInventory>.instance.capacity);
		Assert.Equal("/31", inven.m_MaxInvenLabel.text);
		// 200 less the slot's price leaves 77, so the 31st slot cost 123 gems.
		Assert.Equal(77L, player.m_PlayerInfo.cash);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void APartSortShowsOnlyThatPart()
	{
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		LobbyHost.AddToInventory(30101, 1, 1);
		LobbyHost.AddToInventory(35121, 1, 2);
		LobbyHost.AddToInventory(32001, 1, 3);
		Engine.Frame();

		// Each part filter hides the other parts' pieces; SortDefault brings all three back.
		inven.SortHead_Acending();
		Assert.Equal(new[] { "Icon_Helm05" }, IconNames(inven));
		inven.SortWeapon_Acending();
		Assert.Equal(new[] { "Icon_Sword01" }, IconNames(inven));
		inven.SortDefault();
		Assert.Equal(3, IconNames(inven).Length);
	}
}
