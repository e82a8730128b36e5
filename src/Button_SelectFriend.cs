/*
 * Friend selection row with name, level and class widgets. Its code maps a class to an icon sprite
 * and looks up a character's name by ID.
 */
using UnityEngine;


public class Button_SelectFriend : Actor {
	public UILabel m_NameLabel;
	public UISprite m_CharacterIconSpr;
	public UILabel m_CharacterLevelLabel;
	public UISprite m_CharacterClassIconSpr;
	public UILabel m_SelectLabel;
	
	public UIButton m_SelectButton;
	
	/// <summary>
	/// Same class-to-sprite table as Button_BMRecord.GetClassIconName; unmatched classes get an
	/// empty name.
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

	public UISprite m_SelectSprite;
	
	private bool m_bFriendSelect;
	
	private UI_SelectFriend m_SelectFriendUI;
	
	public GameObject m_SelectRectSprite;
	
	public void ClickSelectButton() {
	}
	
	/// <summary>
	/// ID 0 returns ??? without a query; any other ID reads the name column of the first
	/// Character_ChrList row whose item_id matches.
	/// </summary>
	private string GetCharacterName(uint iID) {
		if(iID == 0) {
			return "???";
		}
		
		SQLiteQuery iter = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference)
				.GetQuary(GString.Append("SELECT name FROM Character_ChrList WHERE item_id = {0}", iID));
		iter.Step();
		string iName = iter.GetString(0);
		iter.Close();
		return iName;
	}
	
	private bool m_bFriendUseable;
	
	private float m_fTime;
	
	void Update() {
	}
}
