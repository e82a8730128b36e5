using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Party or purchase button on the character screen, routed by m_Func.
/// </summary>
public class UIButton_CharFunc : MonoBehaviour, IBackgroundFocusListener {
	
	private DDPlayerCharacter m_TargetCharacter;
	
	public CHARSELECT_BUTTONSTATE_ m_Func;
	
	private ObscuredInt m_iPay;

	public DDPlayerCharacter targetCharacter {
		set { m_TargetCharacter = value; }
	}
	
	/// <summary>
	/// Price is held as an obscured int so it is harder to change in memory.
	/// </summary>
	public int buyPay {
		get { return m_iPay; }
		set { m_iPay = value; }
	}
	
	public void OnClick() {
		switch(m_Func) {
			case CHARSELECT_BUTTONSTATE_.BuyGold:
				BuyGold();
				break;
			case CHARSELECT_BUTTONSTATE_.BuyCash:
				BuyCash();
				break;
			case CHARSELECT_BUTTONSTATE_.JoinParty:
				JoinParty();
				break;
			case CHARSELECT_BUTTONSTATE_.LeaveParty:
				LeaveParty();
				break;
		}
	}
	
	private bool m_bLeader;
	
	/// <summary>
	/// Read only in OnEnable, so a change shows the next time the button is enabled.
	/// </summary>
	public bool leaderCharacter {
		set { m_bLeader = value; }
	}
	
	private UIButton m_Button;
	private UISprite m_Sprite;
	
	void Awake() {
		m_Button = GetComponent<UIButton>();
		m_Sprite = GetComponent<UISprite>();
	}
	
	/// <summary>
	/// The leader's button is disabled and grayed; the child label needs its color set separately
	/// from the sprite.
	/// </summary>
	void OnEnable() {
		if(m_bLeader == true) {
			m_Button.isEnabled = false;
			m_Sprite.color = m_Button.disabledColor;
			m_Sprite.GetComponentInChildren<UILabel>().color = m_Button.disabledColor;
		}
		else {
			m_Button.isEnabled = true;
			m_Sprite.color = m_Button.defaultColor;
			m_Sprite.GetComponentInChildren<UILabel>().color = m_Button.defaultColor;
		}
	}
	
	/// <summary>
	/// Asks to pay the gold price; OK pays it, makes the character the player's and refreshes the
	/// list (its button becomes Join). A player short of gold is asked nothing.
	/// </summary>
	public void BuyGold() {
		MonoSingleton<DDPlayer>.instance.VerifyPurchase((uint)CurrencyType.Gold, delegate {
			MonoSingleton<DDPlayer>.instance.SubtractResources(CurrencyType.Gold, m_iPay);
			m_TargetCharacter.Purchase();
			MonoSingleton<UI_CharacterSelect>.instance.UpdateInfo();
		}, m_TargetCharacter.m_CharacterInfo.name, m_iPay, null);
	}
	
	/// <summary>
	/// As BuyGold, with the cash price paid from the player's cash, the crystals (DDPlayer.cash)
	/// that real money buys in the cash shop.
	/// </summary>
	public void BuyCash() {
		MonoSingleton<DDPlayer>.instance.VerifyPurchase((uint)CurrencyType.Gems, delegate {
			MonoSingleton<DDPlayer>.instance.SubtractResources(CurrencyType.Gems, m_iPay);
			m_TargetCharacter.Purchase();
			MonoSingleton<UI_CharacterSelect>.instance.UpdateInfo();
		}, m_TargetCharacter.m_CharacterInfo.name, m_iPay, null);
	}
	
	/// <summary>
	/// Registers this button as the overlay listener, so a tap on the background calls
	/// ClickBackground.
	/// </summary>
	public void JoinParty() {
		MonoSingleton<Background_Focus>.instance.ShowBackground(this);
	}
	
	/// <summary>
	/// A tap on one of the party slot boxes the background opened puts the character in that
	/// slot; a tap on the background itself only closes it.
	/// </summary>
	public void ClickBackground() {
		int iSlot = System.Array.IndexOf(MonoSingleton<Background_Focus>.instance.m_SelectCharBoxCollider, UICamera.lastHit.collider);
		if(iSlot < 0)
			return;
		MonoSingleton<CharacterRoot>.instance.SetCharacter(iSlot, m_TargetCharacter);
		MonoSingleton<UI_CharacterSelect>.instance.UpdateInfo();
	}
	
	/// <summary>
	/// Empties the character's party slot and refreshes the list (its button becomes Join).
	/// </summary>
	public void LeaveParty() {
		MonoSingleton<CharacterRoot>.instance.SetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber.IndexOf(m_TargetCharacter.m_iCharID), null);
		MonoSingleton<UI_CharacterSelect>.instance.UpdateInfo();
	}
}
