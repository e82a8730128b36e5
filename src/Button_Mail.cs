/*
 * Mail row; a click opens mail number m_iMailIndex in the mailbox, passing the row's item name
 * text and resource icon.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Button_Mail : Actor {

	public UILabel m_SendNameLabel;
	public UILabel m_ItemNameLabel;
	public UILabel m_TimeLabel;

	public UISprite m_ItemSprite;

	public Button_ItemIcon m_ItemIcon;
	public UISprite m_ResourceIcon;

	private int m_iMailIndex;

	public void ClickButton() {
		MonoSingleton<UI_MailBox>.instance.OpenMail(m_iMailIndex, m_ItemNameLabel.text, m_ResourceIcon);
	}
}
