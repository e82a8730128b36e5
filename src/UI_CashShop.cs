// The game's own UI_CashShop (missing from the first commit), written from its callers: the shop
// that the message box holds (MessageBoxController.m_CashShopUI). It opens on a tab (gold, crystal
// or ticket), fills its Button_LobbyShop rows with that tab's items, and buys an item: one paid in
// cash goes to the billing channel (IAPManager.ToPay) and adds chargeCnt of the tab's currency once
// the channel reports it paid, any other is paid from the player's resources after the confirm box
// and adds chargeCnt of the tab's currency.
using UnityEngine;

public class UI_CashShop : MonoSingleton<UI_CashShop>
{
	public enum ShopType
	{
		Gold,
		Crystal,
		Ticket,
	}

	public ShopType m_ShopType = ShopType.Gold;

	// The goods of each tab, as the shop prefab holds them.
	public LobbyShopButtonInfo[] m_GoldItemList = new LobbyShopButtonInfo[0];
	public LobbyShopButtonInfo[] m_CrystalItemList = new LobbyShopButtonInfo[0];
	public LobbyShopButtonInfo[] m_TicketItemList = new LobbyShopButtonInfo[0];

	public Button_LobbyShop[] m_ButtonList = new Button_LobbyShop[0];

	public void UpdateGoldItem()
	{
		UpdateShop(ShopType.Gold);
	}

	public void UpdateCrystalItem()
	{
		UpdateShop(ShopType.Crystal);
	}

	public void UpdateTicketItem()
	{
		UpdateShop(ShopType.Ticket);
	}

	/// <summary>
	/// Opens the shop on a tab; rows past the tab's item count are hidden.
	/// </summary>
	public void UpdateShop(ShopType type)
	{
		gameObject.SetActive(true);

		m_ShopType = type;

		LobbyShopButtonInfo[] itemList = _GetItemList(type);
		for( int i = 0; i < m_ButtonList.Length; i++ )
		{
			bool bShow = i < itemList.Length;
			m_ButtonList[i].gameObject.SetActive(bShow);
			if( bShow )
				m_ButtonList[i].UpdateButton(itemList[i]);
		}
	}

	public void BuyItem(string purchaseCode, LobbyShopButtonInfo info)
	{
		CurrencyType payment = (CurrencyType)(int)info.paymentID;

		if( payment == CurrencyType.Cash )
		{
			IAPManager.GetInstance().ToPay(purchaseCode, ((float)info.price).ToString(), "RMB", info.itemName, ((int)info.chargeCnt).ToString(), info.bonusDesc, string.Empty);
			return;
		}

		// A player who cannot pay gets no confirm box and nothing is bought.
		MonoSingleton<DDPlayer>.instance.VerifyPurchase((uint)payment, delegate { _GiveItem(info); }, info.itemName, info.price, null);
	}

	/// <summary>
	/// The billing channel's answer to a paid order (IAPManager.Ourpalm_PaymentSuccess): the item
	/// whose purchase code it names adds its chargeCnt of its tab's currency.
	/// </summary>
	public void PaymentSuccess(string purchaseCode)
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		for( ShopType type = ShopType.Gold; type <= ShopType.Ticket; type++ )
		{
			foreach( LobbyShopButtonInfo info in _GetItemList(type) )
			{
				if( info.purchaseCode != purchaseCode )
					continue;
				CurrencyType goods = _GetGoodsCurrency(type);
				player.UpdateResources(goods, player.GetCurrencyValue(goods) + info.chargeCnt);
				return;
			}
		}
	}

	void _GiveItem(LobbyShopButtonInfo info)
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		CurrencyType goods = _GetGoodsCurrency(m_ShopType);

		player.SubtractResources((CurrencyType)(int)info.paymentID, (int)(float)info.price);
		player.UpdateResources(goods, player.GetCurrencyValue(goods) + info.chargeCnt);
	}

	LobbyShopButtonInfo[] _GetItemList(ShopType type)
	{
		switch( type )
		{
			case ShopType.Crystal:	return m_CrystalItemList;
			case ShopType.Ticket:	return m_TicketItemList;
		}
		return m_GoldItemList;
	}

	static CurrencyType _GetGoodsCurrency(ShopType type)
	{
		switch( type )
		{
			case ShopType.Crystal:	return CurrencyType.Gems;
			case ShopType.Ticket:	return CurrencyType.Energy;
		}
		return CurrencyType.Gold;
	}
}
