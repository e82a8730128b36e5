/*
 * Shows the price and currency icon of one gacha entry, picked by m_iGachaNumber from UI_Gacha's
 * gachapaydata. On click it asks DDPlayer to verify payment, handing it a callback that starts
 * that gacha.
 */
using UnityEngine;

public class Button_Gacha : MonoBehaviour {
	
	public int m_iGachaNumber = 0;
	public UILabel m_PayLabel;
	public UISprite m_PaymentIconSpr;
	
	// Use this for initialization
	void Start () {
		int numberOfPay = (int)MonoSingleton<UI_Gacha>.instance.gachapaydata[m_iGachaNumber].pay;
		CurrencyType payment = (CurrencyType)MonoSingleton<UI_Gacha>.instance.gachapaydata[m_iGachaNumber].payment;
		
		m_PaymentIconSpr.spriteName = Singleton<DDGameDataParser>.instance.GetCurrencyIconName( payment );
		
		m_PayLabel.text = numberOfPay.ToString();
	}
	
	void OnClick()
	{
		GachaPayData gachapaydata = MonoSingleton<UI_Gacha>.instance.gachapaydata[m_iGachaNumber];
		UISprite currencyIcon = m_PaymentIconSpr;
		// Currency and price come from the same entry that Start displayed, and the delegate given
		// to VerifyPurchase is what calls StartGacha with this index.
		MonoSingleton<DDPlayer>.instance.VerifyPurchase( (uint)gachapaydata.payment, delegate
         {
             MonoSingleton<UI_Gacha>.instance.StartGacha( m_iGachaNumber );
         }, "\u88c5\u5907", (int)gachapaydata.pay, currencyIcon, true, "gacha", "$PC_DISABLE", true );
	}
}
