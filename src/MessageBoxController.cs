// The game's own MessageBoxController (missing from the first commit), written from its callers:
// the lobby's shared popups. MessageBox asks a question and runs the callback only on OK; AlertPop
// tells something and runs its callback when closed; ShowFriendInfo shows a ranked player; the
// cash shop lives on the same object (m_CashShopUI). The general box is the child
// "Camera2D/Panel_Messagebox/Popup_GeneralMessagebox" (UI_GameResult borrows its "Sprite").
using System.Collections;
using UnityEngine;

public class MessageBoxController : MonoSingleton<MessageBoxController>
{
	public UI_CashShop m_CashShopUI;

	#region General message box
	public GameObject m_MessageBoxPopup;
	public UILabel m_TitleLabel;
	public UILabel m_MessageLabel;
	public UILabel m_DescLabel;
	public UILabel m_ConfirmLabel;
	public UISprite m_IconSprite;
	public GameObject m_CancelButton;

	public string m_strDefaultTitle = "提示";
	public string m_strDefaultConfirm = "确定";

	public AudioClip m_AlertSnd;

	EventDelegate.Callback m_OKCallBack;
	bool m_bOpen;
	#endregion

	#region Friend info
	public GameObject m_FriendInfoPopup;
	public UILabel m_FriendNameLabel;
	public UILabel m_FriendIDLabel;
	public UISprite m_FriendCharacterSpr;
	#endregion

	/// <summary>
	/// Asks with OK and Cancel (iButtonType 0) or with OK alone (any other); callBack runs only on
	/// OK. A null icon hides the box's picture.
	/// </summary>
	public void MessageBox(EventDelegate.Callback callBack, string strText, int iButtonType, UISprite refIcon)
	{
		_Open(callBack, m_strDefaultTitle, strText, string.Empty, m_strDefaultConfirm, iButtonType == 0, refIcon);
	}

	/// <summary>
	/// The purchase confirm: the confirm button reads strConfirmText and the box shows strDescText
	/// under the question.
	/// </summary>
	public void MessageBox(MESSAGE_KIND kind, EventDelegate.Callback callBack, string strText, int iButtonType, UISprite refIcon, string strConfirmText, string strDescText)
	{
		_Open(callBack, m_strDefaultTitle, strText, strDescText, strConfirmText, iButtonType == 0, refIcon);
	}

	/// <summary>
	/// Tells with one OK button; callBack runs when it is closed. With fDelay above 0 the box comes
	/// up that many seconds later; bPlaySound plays the alert sound when it comes up.
	/// </summary>
	public void AlertPop(string strText, UISprite refIcon, string strTitle = null, EventDelegate.Callback callBack = null, float fDelay = 0f, bool bPlaySound = true)
	{
		if( fDelay > 0f )
		{
			StartCoroutine(_DelayAlertPop(strText, refIcon, strTitle, callBack, fDelay, bPlaySound));
			return;
		}

		_Open(callBack, strTitle ?? m_strDefaultTitle, strText, string.Empty, m_strDefaultConfirm, false, refIcon);

		if( bPlaySound )
			SoundListener.Play2D(m_AlertSnd);
	}

	IEnumerator _DelayAlertPop(string strText, UISprite refIcon, string strTitle, EventDelegate.Callback callBack, float fDelay, bool bPlaySound)
	{
		yield return new WaitForSeconds(fDelay);

		AlertPop(strText, refIcon, strTitle, callBack, 0f, bPlaySound);
	}

	void _Open(EventDelegate.Callback callBack, string strTitle, string strText, string strDescText, string strConfirmText, bool bCancel, UISprite refIcon)
	{
		m_OKCallBack = callBack;
		m_bOpen = true;

		m_TitleLabel.text = strTitle;
		m_MessageLabel.text = strText;
		m_DescLabel.text = strDescText;
		m_ConfirmLabel.text = strConfirmText;
		m_CancelButton.SetActive(bCancel);

		// The box shows the caller's picture by copying its atlas and sprite name.
		m_IconSprite.gameObject.SetActive(refIcon != null);
		if( refIcon != null && refIcon != m_IconSprite )
		{
			m_IconSprite.atlas = refIcon.atlas;
			m_IconSprite.spriteName = refIcon.spriteName;
		}

		m_MessageBoxPopup.SetActive(true);
	}

	/// <summary>
	/// The box is closed before the callback runs, so the callback may open another one.
	/// </summary>
	public void ClickOK()
	{
		if( !m_bOpen )
			return;

		EventDelegate.Callback callBack = m_OKCallBack;
		_Close();

		if( callBack != null )
			callBack();
	}

	public void ClickCancel()
	{
		_Close();
	}

	void _Close()
	{
		m_OKCallBack = null;
		m_bOpen = false;
		m_MessageBoxPopup.SetActive(false);
	}

	public void ShowFriendInfo(string strFriendID, uint iChrID, string strPlayerName)
	{
		m_FriendNameLabel.text = strPlayerName;
		m_FriendIDLabel.text = strFriendID;

		DDPlayerCharacter character = MonoSingleton<DDPlayer>.instance.GetCharacterAll(iChrID);
		m_FriendCharacterSpr.spriteName = character != null ? character.m_CharacterInfo.iconPath : string.Empty;

		m_FriendInfoPopup.SetActive(true);
	}

	public void CloseFriendInfo()
	{
		m_FriendInfoPopup.SetActive(false);
	}
}
