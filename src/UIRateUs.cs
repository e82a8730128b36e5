// The game's own UIRateUs (missing from the first commit), written from its callers: the "rate
// the game" popup. The stage map checks it after each cleared stage; it comes up every
// m_iShowClearCount clears until the player has gone to rate the game.
using UnityEngine;

public class UIRateUs : MonoSingleton<UIRateUs>
{
	public GameObject m_Popup;
	public int m_iShowClearCount = 5;
	public string m_strRateURL = "market://details?id=com.example.game";

	public void CheckShowRateUI()
	{
		if( PlayerPrefs.GetInt("RateUsDone", 0) == 1 )
			return;

		int iClearCount = PlayerPrefs.GetInt("RateUsClearCount", 0) + 1;
		if( iClearCount >= m_iShowClearCount )
		{
			iClearCount = 0;
			m_Popup.SetActive(true);
		}
		PlayerPrefs.SetInt("RateUsClearCount", iClearCount);
	}

	public void ClickRate()
	{
		PlayerPrefs.SetInt("RateUsDone", 1);
		m_Popup.SetActive(false);
		Application.OpenURL(m_strRateURL);
	}

	public void ClickLater()
	{
		m_Popup.SetActive(false);
	}
}
