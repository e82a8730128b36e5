using UnityEngine;
using Xunit;

/// <summary>
/// The lobby shop, through src's own UI_CashShop (held by the message box) with the goods the
/// scene gives it, its Button_LobbyShop rows and the purchase confirm, by taps in the Lobby scene.
/// (Its crystal pack, paid through billing, is LobbyOrderTests'.)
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

	[Fact]
	public void TheGoldAndTicketTabsSellTheirGoodsForWhatThePlayerHas()
	{
		Scenes.Register();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501, 502, 503);
		player.m_PlayerInfo.cash = 30;
		player.m_PlayerInfo.coin = 200;
		player.m_PlayerInfo.playToken = 2;
		using (Program.Start(LobbyScene.Name))
		{
			Engine.Frame();
			MessageBoxController box = MonoSingleton<MessageBoxController>.instance;
			GameObject ok = box.m_MessageBoxPopup.transform.Find("OK").gameObject;
			Transform shop = box.transform.Find("CashShop");
			Button_LobbyShop row = shop.Find("Row0").GetComponent<Button_LobbyShop>();
			// Too little of a currency opens the shop on its tab, as DDPlayer and the result screen do.
			box.m_CashShopUI.UpdateTicketItem();
			Assert.Equal("Battery x5", row.m_ItemNameLabel.text);
			Assert.False(shop.Find("Row1").gameObject.activeSelf);

			// 500 gold for the batteries: too little, so nothing is asked or bought.
			LobbyHost.Click(row);
			Assert.False(box.m_MessageBoxPopup.activeSelf);
			Assert.Equal(2, (int)player.m_PlayerInfo.playToken);

			LobbyHost.Click(shop.Find("Tab_Gold"));
			Assert.Equal("Gold x1000", row.m_ItemNameLabel.text);
			Assert.Equal("UI_Icon_Crystal", row.m_PayTypeSpr.spriteName);
			LobbyHost.Click(row);
			LobbyHost.Click(ok);
			Assert.Equal(20L, player.m_PlayerInfo.cash);
			Assert.Equal(1200L, player.m_PlayerInfo.coin);

			LobbyHost.Click(shop.Find("Tab_Ticket"));
			LobbyHost.Click(row);
			LobbyHost.Click(ok);
			Assert.Equal(700L, player.m_PlayerInfo.coin);
			Assert.Equal(7, (int)player.m_PlayerInfo.playToken);

			Assert.Empty(Engine.Errors);
		}
	}
}
