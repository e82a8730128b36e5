/*
 * Record row with labels and icons for one player's score and character. It opens that player's
 * info on request and can switch to a not-played display.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Button_BMRecord : Actor {
	public bool m_bUseQuotes = false;	
	public UILabel m_NameLabel;
	public UISprite m_GradeSprite;
	public UILabel m_RankLabel;

	public UILabel m_ScoreLabel;

	public GameObject m_InfoPivot;
	public GameObject m_NotPlayedPivot;

	public UISprite m_CharacterIconSpr;
	public UILabel m_CharacterLevelLabel;
	public UISprite m_CharacterClassIconSpr;

	private string m_strFriendID;
	private uint m_iChrID;
	private string m_strPlayerName;
	
	public UISprite m_PlayerSprite;
	
	/// <summary>
	/// Maps the five classes to item-info icon sprites; any other value returns an empty name.
	/// </summary>
	public static string GetClassIconName(DDCHARACTERCLASS_ pcClass) {
		string sprName = string.Empty;
		switch(pcClass) {
		case DDCHARACTERCLASS_.FIGHTER_: sprName = "UI_Icon_Iteminfo_Knight"; break;
		case DDCHARACTERCLASS_.ELF_: sprName = "UI_Icon_Iteminfo_Archer"; break;
		case DDCHARACTERCLASS_.DWARF_: sprName = "UI_Icon_Iteminfo_Dwarf"; break;
		case DDCHARACTERCLASS_.MAGE_: sprName = "UI_Icon_Iteminfo_Magician"; break;
		case DDCHARACTERCLASS_.THIEF_: sprName = "UI_Icon_Iteminfo_Thief"; break;
		}
		return sprName;
	}
	
	/// <summary>
	/// The 11–13 check (value mod 100) runs before the last-digit switch. Every branch builds the
	/// same text around the number, so 12, 22 and 5 are all framed the same way.
	/// </summary>
	public static string ToOrdinal(int iNumber) {
		
		switch(iNumber % 100) {
		case 11:
		case 12:
		case 13:
			return ("第" + iNumber.ToString() + "名");
		}
		
		switch(iNumber % 10) {
		case 1: return ("第" + iNumber.ToString() + "名");
		case 2: return ("第" + iNumber.ToString() + "名");
		case 3: return ("第" + iNumber.ToString() + "名");
		default: return ("第" + iNumber.ToString() + "名");
		}
	}

	/// <summary>
	/// Opens the friend info box with the stored friend ID, character ID and player name.
	/// </summary>
	public void ShowUserInfo() {
		MonoSingleton<MessageBoxController>.instance.ShowFriendInfo(m_strFriendID, m_iChrID, m_strPlayerName);
	}
	
	/// <summary>
	/// Either pivot may be unassigned; the Unity null checks skip a missing one.
	/// </summary>
	public void UpdateEmptyButton() {
		if(m_InfoPivot) {
			m_InfoPivot.gameObject.SetActive(false);
		}
		if(m_NotPlayedPivot) {
			m_NotPlayedPivot.SetActive(true);
		}
	}
}
