using UnityEngine;
using Xunit;

/// <summary>
/// The lobby shop, through src's own UI_CashShop (held by the message box), its Button_LobbyShop
/// rows and the purchase confirm, on the engine loop. Billing answers unpaid, so only the
/// in-game currencies are bought here.
/// </summary>
public class LobbyShopTests : EngineTest
{
	public LobbyShopTests()
	{
		Singleton.DisposeAllSingletonObject();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	static LobbyShopButtonInfo Item(string strName, CurrencyType payment, float fPrice, int iCount)
	{
		return new LobbyShopButtonInfo { itemName = strName, bonusDesc = "", paymentID = (int)payment, price = fPrice, iconName = "Icon_" + strName, chargeCnt = iCount, purchaseCode = "code_" + strName };
	}

	UI_CashShop MakeShop(MessageBoxController box)
	{
		UI_CashShop shop = box.m_CashShopUI;
		shop.m_GoldItemList = new[] { Item("SackOfGold", CurrencyType.Gems, 10, 1000), Item("ChestOfGold", CurrencyType.Gems, 50, 6000) };
		shop.m_TicketItemList = new[] { Item("Battery", CurrencyType.Gems, 5, 5) };
		return shop;
	}

	[Fact]
	public void BuyingGoldWithCrystalsAsksFirstThenPaysAndAddsTheGold()
	{
		Singleton<GameDB>.instance.ForceAwake();
		MessageBoxController box = LobbyScene.BuildMessageBox();
		UI_CashShop shop = MakeShop(box);
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.cash = 30;
		player.m_PlayerInfo.coin = 200;
		Engine.Frame();

		// Not enough gold for a purchase opens the shop on its gold tab.
		box.m_CashShopUI.UpdateGoldItem();
		Assert.True(shop.gameObject.activeSelf);
		Assert.Equal("SackOfGold", shop.m_ButtonList[0].m_ItemNameLabel.text);
		Assert.Equal("10", shop.m_ButtonList[0].m_PriceLabel.text);
		Assert.Equal("UI_Icon_Crystal", shop.m_ButtonList[0].m_PayTypeSpr.spriteName);

		shop.m_ButtonList[0].BuyItem();
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal(30L, player.m_PlayerInfo.cash);
		box.ClickOK();
		Assert.Equal(20L, player.m_PlayerInfo.cash);
		Assert.Equal(1200L, player.m_PlayerInfo.coin);

		// 50 crystals for the chest: not enough, so nothing is asked or bought.
		shop.m_ButtonList[1].BuyItem();
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal(1200L, player.m_PlayerInfo.coin);
	}

	[Fact]
	public void EachTabShowsItsOwnItemsHidesTheSpareRowsAndGivesItsOwnCurrency()
	{
		Singleton<GameDB>.instance.ForceAwake();
		MessageBoxController box = LobbyScene.BuildMessageBox();
		UI_CashShop shop = MakeShop(box);
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.cash = 30;
		player.m_PlayerInfo.playToken = 2;
		Engine.Frame();

		shop.UpdateTicketItem();
		Assert.Equal("Battery", shop.m_ButtonList[0].m_ItemNameLabel.text);
		Assert.False(shop.m_ButtonList[1].gameObject.activeSelf);

		shop.m_ButtonList[0].BuyItem();
		box.ClickOK();
		Assert.Equal(7, (int)player.m_PlayerInfo.playToken);
		Assert.Equal(25L, player.m_PlayerInfo.cash);

		shop.UpdateCrystalItem();
		Assert.False(shop.m_ButtonList[0].gameObject.activeSelf);
	}
}
