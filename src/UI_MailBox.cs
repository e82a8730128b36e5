// The game's own UI_MailBox (missing from the first commit), written from its callers: the mail
// box. A row (Button_Mail) opens its mail here: the mail popup shows the row's item name and
// resource icon and keeps the mail's index until it is closed.
using UnityEngine;

public class UI_MailBox : MonoSingleton<UI_MailBox>
{
	public GameObject m_MailPopup;
	public UILabel m_ItemNameLabel;
	public UISprite m_ItemIconSpr;

	public int m_iOpenMailIndex = -1;

	public void OpenMail(int iMailIndex, string strItemName, UISprite refIcon)
	{
		m_iOpenMailIndex = iMailIndex;

		m_ItemNameLabel.text = strItemName;
		m_ItemIconSpr.atlas = refIcon.atlas;
		m_ItemIconSpr.spriteName = refIcon.spriteName;

		m_MailPopup.SetActive(true);
	}

	public void CloseMail()
	{
		m_iOpenMailIndex = -1;
		m_MailPopup.SetActive(false);
	}
}
