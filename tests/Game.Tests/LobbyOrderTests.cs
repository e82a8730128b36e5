using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the lobby's buttons grant: a crystal pack paid through billing and a character bought at
/// its cash price, get-all on the quest screen, and a set's bonus once its pieces are mounted (the hero
/// screen's set panel held hidden), through
/// src's own screens on the engine loop, with a harmless mistake changing nothing.
/// </summary>
public class LobbyOrderTests : EngineTest
{
	public LobbyOrderTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		if (MonoSingleton<UI_CharacterEquip>.isCreated) MonoSingleton<UI_CharacterEquip>.instance.gameObject.SetActive(false);
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	static UIButton_CharFunc Shown(UI_CharacterSelect list, string strName)
	{
		UIButton_CharacterSelect entry = list.m_ButtonPivot.GetComponentsInChildren<UIButton_CharacterSelect>().Single(e => e.m_NameLabel.text == strName);
		return entry.m_ButtonList.Single(b => b.gameObject.activeSelf);
	}

	[Fact]
	public void APaidCrystalPackFillsThePurseThatBuysACharacterAtItsCashPrice()
	{
		using (Program.Start())
		{
			DDPlayer player = MonoSingleton<DDPlayer>.instance;
			player.LoadBuyCharacterInfo();
			LobbyHost.MakeParty(501);
			DDPlayerCharacter smith = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter(504, 1);
			player.m_HoldsCharacterList.Add(504, smith);
			player.m_PlayerInfo.level = 5;
			MessageBoxController box = LobbyScene.BuildMessageBox();
			UI_CashShop shop = box.m_CashShopUI;
			Button_LobbyShop row = shop.m_ButtonList[0];
			UI_CharacterSelect list = LobbyScene.BuildCharacterSelect();
			Engine.Frame();
			int iOrders = Billing.Orders.Length;

			// The Smith is still locked at level 5, so it is offered at its cash price: 123 crystals, and the purse is empty.
			Assert.Equal("Button_BuyCash", Shown(list, "Smith").name);
			LobbyHost.Click(Shown(list, "Smith"));
			Assert.False(box.m_MessageBoxPopup.activeSelf);
			Assert.False(smith.isPurchased);

			// A pack of 130 crystals for 6 RMB is ordered; it gives nothing until billing reports it paid.
			shop.UpdateCrystalItem();
			LobbyHost.Click(row);
			Assert.Equal(iOrders + 1, Billing.Orders.Length);
			Assert.Equal(0L, player.m_PlayerInfo.cash);
			Assert.True(Billing.Pay("2001"));
			Assert.Equal(130L, player.m_PlayerInfo.cash);
			Assert.True(UI.ResourceManager.MainUIState.LuaDoString("assert(Player.diamond == 0)"));

			LobbyHost.Click(Shown(list, "Smith"));
			Assert.Contains("123", box.m_MessageLabel.text);
			box.ClickOK();
			Assert.True(smith.isPurchased);
			Assert.Equal(7L, player.m_PlayerInfo.cash);
			Assert.Equal("Button_Join", Shown(list, "Smith").name);
			Assert.Equal(iOrders + 1, Billing.Orders.Length);
			Assert.Empty(Engine.Errors);
		}
	}

	static void SetQuest(uint id, bool bCleared, bool bReward)
	{
		MonoSingleton<DDPlayer>.instance.DD_Quest_Data[id] = new DDPlayer.DD_QUEST_INFO { IsCleared = bCleared, Type = UI_Quest.QuestTap.Event, IsReward = bReward };
	}

	static string[] Titles(UI_Quest quest)
	{
		return quest.m_GridPivot.GetComponentsInChildren<Button_Quest>().Select(b => b.Title.text).ToArray();
	}

	[Fact]
	public void GetAllClaimsEachReadyQuestAsItsRowWouldAndThenReloadsTheList()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 100;
		SetQuest(1, false, false);
		SetQuest(2, false, false);
		SetQuest(3, true, false);
		SetQuest(4, false, false);
		player.EventQuestList.AddRange(new uint[] { 1, 2, 4 });
		player.ClearQuestList.Add(3);
		UI_Quest quest = LobbyScene.BuildQuest();
		GameObject getAll = quest.transform.Find("Button_GetAll").gameObject;
		quest.Close();
		quest.OpenQuest();
		Engine.Frame();

		// Nothing is ready: get-all claims nothing.
		LobbyHost.Click(getAll);
		Assert.Equal(100L, player.m_PlayerInfo.coin);
		Assert.Equal(new[] { "First steps", "Coin collector", "Ogre hunter", "Regular" }, Titles(quest));

		// "First steps" (500 gold) and "Ogre hunter" (1000 gold) are ready.
		SetQuest(1, false, true);
		SetQuest(4, false, true);
		quest.UpdateQuestList();
		LobbyHost.Click(getAll);
		Assert.Equal(1600L, player.m_PlayerInfo.coin);
		Assert.True(player.DD_Quest_Data[1].IsCleared && player.DD_Quest_Data[4].IsCleared);
		Assert.False(player.DD_Quest_Data[2].IsCleared);
		Assert.Equal(new[] { "Coin collector", "Regular", "First steps", "Ogre hunter" }, Titles(quest));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSetsBonusComesWithItsThirdPieceMountedFromTheItemPanel()
	{
		MonoSingleton<DDInventory>.instance.LoadSetItemInfo();
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		UI_Inventory_Main inven = LobbyHost.MakeInventoryMain(30);
		LobbyHost.AddToInventory(35111, 1, 1);
		LobbyHost.AddToInventory(35121, 1, 2);
		LobbyHost.AddToInventory(35131, 1, 3);
		LobbyScene.BuildCharacterEquip();
		GameObject mount = inven.m_ItemInfoWindow.m_MountSprite.gameObject;
		Engine.Frame();
		inven.SortDefault();

		// Each piece's icon opens the item panel, whose mount button puts it on.
		foreach (string strIcon in new[] { "Icon_Armor05", "Icon_Helm05", "Icon_Sword05" })
		{
			Assert.Null(knight.m_EquipSystem.m_SetAbility);
			LobbyHost.Click(LobbyHost.InventoryIcons(inven).Single(icon => icon.m_EquipIconSpr.spriteName == strIcon));
			LobbyHost.Click(mount);
		}
		Assert.Equal(40001, knight.m_EquipSystem.m_SetAbility.m_AbilityInfo.id);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHeroScreenOpensOnTheLeaderWithTheSetPanelHidden()
	{
		MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501, 502, 503);
		using (Program.Start(LobbyScene.Name))
		{
			Engine.Frame();
			LobbyHost.Click(GameObject.Find("Menu/Button_Equip"));
			UI_CharacterEquip screen = MonoSingleton<UI_CharacterEquip>.instance;
			Assert.Equal("Crusader", screen.m_NameLabel.text);
			Assert.False(screen.m_SetItemPivot.activeSelf);
			Assert.Empty(Engine.Errors);
		}
	}
}
