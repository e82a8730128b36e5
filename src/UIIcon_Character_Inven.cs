/*
 * Shows one character in the equipment screen's character list with a badge based on DDPlayer's
 * character slots, and on click hands itself to UI_CharacterEquip.SelectCharacter.
 */
using UnityEngine;

public class UIIcon_Character_Inven : Actor
{
	public UISprite m_SlotEquipSpr;
	public UISprite m_LeaderSpr;
    public UISprite m_SelectSpr;
	
	public UISprite m_CharacterIconSpr;

    public DDPlayerCharacter m_Character;

    public UIButton m_IconButton;

    public void SetCharacter( DDPlayerCharacter character )
    {
        m_Character = character;
        m_CharacterIconSpr.spriteName = m_Character.m_CharacterInfo.iconPath;
        // The button's normal-state sprite is set to the same icon so it matches the character
        // rather than the prefab's sprite.
        m_IconButton.normalSprite = m_CharacterIconSpr.spriteName;

        // Slot 0 gets the leader badge, slots 1 and 2 get the slot badge, and any other character
        // gets neither; m_charSlotNumber needs at least three entries.
        if( MonoSingleton< DDPlayer >.instance.m_charSlotNumber[ 0 ] == m_Character.m_iCharID )
        {
            m_LeaderSpr.gameObject.SetActive( true );
            m_SlotEquipSpr.gameObject.SetActive( false );
        }
        else if( MonoSingleton< DDPlayer >.instance.m_charSlotNumber[ 1 ] == m_Character.m_iCharID ||
                 MonoSingleton< DDPlayer >.instance.m_charSlotNumber[ 2 ] == m_Character.m_iCharID )
        {
            m_LeaderSpr.gameObject.SetActive( false );
            m_SlotEquipSpr.gameObject.SetActive( true );
        }
        else
        {
            m_LeaderSpr.gameObject.SetActive( false );
            m_SlotEquipSpr.gameObject.SetActive( false );
        }
    }
	
	void OnClick()
	{
        MonoSingleton< UI_CharacterEquip >.instance.SelectCharacter( this );
	}
}
