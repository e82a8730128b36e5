/*
 * Draws one equipment button and turns clicks on it into opening the item info window or picking
 * enchant or compose material. UpdateButton stores the equipment and an INVENEQUIPICONSTATE mode,
 * then sets stars, level text, overlays, collider and frames from them. OnClick reads that stored
 * mode to decide what to do, and it redraws the button in the paired mode only when UI_Enchant or
 * UI_Compose accepts the item. The stored mode is therefore the only selection state the button
 * keeps.
 */
using UnityEngine;

public class Button_InventoryEquip : Actor
{
    public UISprite[] m_StarSprList;
    public UISprite m_EquipIconSpr;
    public UILabel m_EnchantLabel;
    public UISprite m_ClassSprite;
    public UILabel m_EquipLabel;
    public UISprite m_GradeFrameSpr;
    IEquip m_Equip;
    public UISprite m_NewSprite;

    /// <summary>
    /// Set on every UpdateButton call; OnClick branches on it, so it has to match what the overlays
    /// show.
    /// </summary>
    INVENEQUIPICONSTATE m_ButtonMode;

    public UILabel m_EnchantIconSpr;
    public UISprite m_LockSpr;
    public UISprite m_SelectedSpr;

    public UnityEngine.Collider m_ButtonCollider;

    /// <summary>
    /// Must run before OnClick, which uses m_Equip and m_ButtonMode without null checks.
    /// </summary>
    public void UpdateButton( IEquip equip, INVENEQUIPICONSTATE mode )
    {
        m_NewSprite.gameObject.SetActive( equip.m_bNewItem );
        m_ButtonMode = mode;

        m_Equip = equip;
        // Star i is lit when grade exceeds i, so grade 3 with five star sprites lights stars 0 to
        // 2.
        for( int i = 0; i < m_StarSprList.Length; ++i )
        {
            m_StarSprList[ i ].gameObject.SetActive( equip.m_EquipInfo.grade > i );
        }

        m_EquipIconSpr.spriteName = equip.m_EquipInfo.iconName;

        int itemMaxLevel = Singleton<DDGameDataParser>.instance.GetItemMaxLevel( equip.m_EquipInfo.grade );
        // Max level shows "Max", level 1 shows nothing, and any other level shows one less than
        // the level, so level 4 reads "+3".
        if (equip.m_iLevel == itemMaxLevel) {
			m_EnchantLabel.text = "Max";
		} else {
            m_EnchantLabel.text = (equip.m_iLevel == 1) ? string.Empty : GString.Append("+{0}", equip.m_iLevel - 1);
		}

        // Each listed mode sets all three overlays and the collider; a mode value not listed here
        // leaves them as the previous call set them.
        switch( m_ButtonMode )
        {
            case INVENEQUIPICONSTATE.Normal_:
            case INVENEQUIPICONSTATE.Normal_Enchant_:
            case INVENEQUIPICONSTATE.Normal_Compose_:
                m_EnchantIconSpr.gameObject.SetActive( false );
                m_LockSpr.gameObject.SetActive( false );
                m_SelectedSpr.gameObject.SetActive( false );
                m_ButtonCollider.enabled = true;
                break;

            case INVENEQUIPICONSTATE.Selected_Enchant_:
            case INVENEQUIPICONSTATE.Selected_Compose_:
                m_EnchantIconSpr.gameObject.SetActive( false );
                m_LockSpr.gameObject.SetActive( false );
                m_SelectedSpr.gameObject.SetActive( true );
                m_ButtonCollider.enabled = true;
                break;

            case INVENEQUIPICONSTATE.Lock_:
                m_EnchantIconSpr.gameObject.SetActive( false );
                m_LockSpr.gameObject.SetActive( true );
                m_SelectedSpr.gameObject.SetActive( false );
                m_ButtonCollider.enabled = false;
                break;

            case INVENEQUIPICONSTATE.Target_:
                m_EnchantIconSpr.gameObject.SetActive( true );
                m_LockSpr.gameObject.SetActive( false );
                m_SelectedSpr.gameObject.SetActive( false );
                m_ButtonCollider.enabled = false;
                break;
        }

        // This runs after the switch so it overrides the collider the switch enabled: mounted
        // equipment cannot be clicked while enchant or compose material is being picked.
        if( m_ButtonMode == INVENEQUIPICONSTATE.Normal_Enchant_ || m_ButtonMode == INVENEQUIPICONSTATE.Normal_Compose_ )
        {
            if( equip.mountCharacter != null )
            {
                m_ButtonCollider.enabled = false;
            }
        }

        m_EquipLabel.gameObject.SetActive( equip.mountCharacter != null );

        string frameN = string.Empty;
        // Grades outside 1 to 6 leave the frame sprite name empty.
        switch (equip.m_EquipInfo.grade)
        {
            case 1:
                frameN = "Itemicon_Border_Normal";
                break;
            case 2:
                frameN = "Itemicon_Border_Rare";
                break;
            case 3:
                frameN = "Itemicon_Border_SuperRare";
                break;
            case 4:
                frameN = "Itemicon_Border_Unique";
                break;
            case 5:
                frameN = "Itemicon_Border_SuperUnique";
                break;
            case 6:
                frameN = "Itemicon_Border_UltraUnique";
                break;
        }

        string classFrameN = string.Empty;
        // Classes other than these five leave the class sprite name empty.
        switch (equip.m_EquipInfo.equipClass)
        {
            case DDCHARACTERCLASS_.FIGHTER_:
                    classFrameN = "UI_Icon_Iteminfo_Knight";
                    break;
            case DDCHARACTERCLASS_.ELF_:
                    classFrameN = "UI_Icon_Iteminfo_Archer";
                    break;
            case DDCHARACTERCLASS_.DWARF_:
                    classFrameN = "UI_Icon_Iteminfo_Dwarf";
                    break;
            case DDCHARACTERCLASS_.MAGE_:
                    classFrameN = "UI_Icon_Iteminfo_Magician";
                    break;
            case DDCHARACTERCLASS_.THIEF_:
                    classFrameN = "UI_Icon_Iteminfo_Thief";
                    break;
        }

        m_ClassSprite.spriteName = classFrameN;
        m_GradeFrameSpr.spriteName = frameN;
    }

    void OnClick()
    {
        // Selection toggles between the Normal_ and Selected_ modes of the same screen; Lock_ and
        // Target_ have their collider disabled and do nothing here.
        switch (m_ButtonMode)
        {
            case INVENEQUIPICONSTATE.Normal_:
                CallUI();
                break;

            case INVENEQUIPICONSTATE.Normal_Enchant_:
                // The button switches to Selected_Enchant_ only when UI_Enchant accepts the
                // material; a refused add leaves it unchanged.
                if ( MonoSingleton< UI_Enchant >.instance.AddMaterial( m_Equip ) )
                {
                    UpdateButton( m_Equip, INVENEQUIPICONSTATE.Selected_Enchant_ );
                }
                break;

            case INVENEQUIPICONSTATE.Selected_Enchant_:
                // The result of removal is not checked, so the button always returns to
                // Normal_Enchant_.
                MonoSingleton< UI_Enchant >.instance.RemoveMaterial( m_Equip );
                UpdateButton( m_Equip, INVENEQUIPICONSTATE.Normal_Enchant_ );
                break;

            case INVENEQUIPICONSTATE.Normal_Compose_:
                if ( MonoSingleton< UI_Compose >.instance.AddComposeUI( m_Equip ) )
                {
                    UpdateButton( m_Equip, INVENEQUIPICONSTATE.Selected_Compose_ );
                }
                break;

            case INVENEQUIPICONSTATE.Selected_Compose_:
                MonoSingleton< UI_Compose >.instance.RemoveComposeUI( m_Equip );
                UpdateButton( m_Equip, INVENEQUIPICONSTATE.Normal_Compose_ );
                break;

            case INVENEQUIPICONSTATE.Lock_:
            case INVENEQUIPICONSTATE.Target_:
                break;
        }
    }

    private void CallUI()
    {
        // Clearing the new flag and redrawing with the same mode hides the new badge before the
        // info window opens.
        if (m_Equip.m_bNewItem)
        {
            m_Equip.m_bNewItem = false;
            UpdateButton( m_Equip, m_ButtonMode );
        }

        // The window is activated before UpdateEquipInfo fills it with this equipment.
        MonoSingleton< UI_Inventory_Main >.instance.m_ItemInfoWindow.gameObject.SetActive( true );
        MonoSingleton< UI_Inventory_Main >.instance.m_ItemInfoWindow.UpdateEquipInfo( m_Equip, false );
    }
}
