/*
 * The struct carries one product's names, price, payment type and purchase code. The button copies
 * it into its labels and sprites, turns gray when the item is not for sale, and passes the stored
 * struct to the cash shop on purchase.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public struct LobbyShopButtonInfo {
	public string		rgItemName;
	public string		itemName;
	public string 		bonusDesc;
	public ObscuredInt	paymentID;
	public ObscuredFloat price;
	public string 		iconName;
	public ObscuredInt chargeCnt;
	public ObscuredString purchaseCode;
	public LobbyShopExpensionFunc expension;
	
	/// <summary>
	/// Looked up from the game data parser by paymentID on every read.
	/// </summary>
	public string payIconName {
		get { return Singleton<DDGameDataParser>.instance.GetCurrencyIconName(paymentID);	}
	}
}

public class Button_LobbyShop : Actor {
	public UISprite m_BackgroundSpr;
	public UIButton m_MainButton;
	public UILabel	m_ItemNameLabel;
	public UILabel	m_BonusLabel;
	public UILabel	m_PriceLabel;
	public UISprite	m_IconSprite;
	public UISprite	m_PayTypeSpr;
	public UISprite m_PriceBackgroundSpr;
	
	private LobbyShopButtonInfo m_ItemInfo;
	public int m_PaymentID;
	
	public bool m_bIsSell = true;
	
	public void UpdateButton(LobbyShopButtonInfo info) {
		// Kept so BuyItem can pass the same product to the cash shop.
		m_ItemInfo = info;
		
		m_ItemNameLabel.text = info.itemName;
		m_BonusLabel.text = info.bonusDesc;
		m_IconSprite.spriteName = info.iconName;
		m_PayTypeSpr.spriteName = info.payIconName;
		m_PaymentID = info.paymentID;

		// Payment type 1 prefixes RMB. The #,### format groups thousands and drops decimals, e.g.
		// 6480 prints as 6,480, and a price of 0 prints no digits.
		if(m_PaymentID == 1) {
			m_PriceLabel.text = string.Format("{0} {1:#,###}", "RMB", info.price);
		}
		else {
			m_PriceLabel.text = string.Format("{0:#,###}", info.price);
		}

		// Every color is set in both branches, so a reused button drops the look of its previous
		// product.
		if(m_bIsSell) {
			m_BackgroundSpr.color = Color.white;
			m_MainButton.defaultColor = Color.white;
			m_ItemNameLabel.color = Color.white;
			m_PriceLabel.color = Color.white;
			m_IconSprite.color = Color.white;
			m_PayTypeSpr.color = Color.white;
			m_PriceBackgroundSpr.color = Color.white;

			m_ItemNameLabel.applyGradient = true;
		}
		else {
			// Color.gray × 0.5 is (0.25, 0.25, 0.25, 0.5); alpha is set back to 1 so the gray
			// stays opaque.
			Color gray = Color.gray * 0.5f;
			gray.a = 1.0f;			
			m_BackgroundSpr.color = gray;
			m_MainButton.defaultColor = gray;
			m_ItemNameLabel.applyGradient = false;
			m_ItemNameLabel.color = Color.grey;
			m_IconSprite.color = gray;
			m_PayTypeSpr.color = gray;
			m_PriceBackgroundSpr.color = gray;
			m_PriceLabel.color = Color.white;
			// When the item is not for sale, the price text is replaced by a fixed label.
			m_PriceLabel.text = "购买";
		}
	}
	
	public void BuyItem() {
		MonoSingleton<UI_CashShop>.instance.BuyItem(m_ItemInfo.purchaseCode, m_ItemInfo);
	}
}
