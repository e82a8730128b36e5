/*
 * Fills an item icon either from loot data through UpdateIcon with a Button_Item_Info, or from a
 * piece of equipment through UpdateEquip with an IEquip. Both paths draw enchant level, icon,
 * stars, grade frame, class badge and name. Whether the GameObject carries a BoxCollider, checked
 * once in Awake, changes how an empty slot is shown and whether a change of equipment plays an
 * animation. m_TargetEquip remembers the last equipment shown so UpdateEquip can tell a new item
 * from a redraw, and UpdateIcon and ClearIcon reset it to null. A click opens the inventory screen
 * sorted by m_EquipSort.
 */
using UnityEngine;

public class Button_ItemIcon : MonoBehaviour
{
    public UISprite[] m_StarSprList;

    public UILabel m_NameLabel;
    public UISprite m_IconSpr;
    public UILabel m_EnchantLabel;

    public IEquip m_TargetEquip;
    public UISprite m_GradeFrameSpr;
    public UILabel m_StackLabel;

    /// <summary>
    /// True when a BoxCollider is present at Awake; adding or removing one later does not change
    /// it.
    /// </summary>
    bool m_bColliderUse = false;

    public EQUIPSORT_ m_EquipSort;
    public UISprite m_ClassSprite;

    public Button_Item_Info m_ItemInfo;
    
    void Awake()
    {
        if (GetComponent< BoxCollider >() != null)
        {
            m_bColliderUse = true;
        }
    }

    // for invenmain loot icon
    public void UpdateIcon( Button_Item_Info info )
    {
        m_ItemInfo = info;
        // Clearing the remembered equipment means the next UpdateEquip call with any item counts
        // as a change and plays the animation on collider icons.
        m_TargetEquip = null;
        gameObject.SetActive( true );

        if (m_EnchantLabel != null)
        {
            // Level 0 hides the label; otherwise max level shows "Max", level 1 shows nothing and,
            // for example, level 3 shows "+2".
            if (info.level == 0)
            {
                m_EnchantLabel.enabled = false;
            }
            else
            {
                m_EnchantLabel.enabled = true;
                int itemMaxLevel = Singleton<DDGameDataParser>.instance.GetItemMaxLevel( info.grade );
                if (info.level == itemMaxLevel)
                {
                    m_EnchantLabel.text = "Max";
                }
                else
                {
                    m_EnchantLabel.text = (info.level == 1) ? string.Empty : GString.Append("+{0}", info.level - 1);
                }
            }
        }

		m_IconSpr.spriteName = info.iconPath;

		for( int i = 0; i < m_StarSprList.Length; ++i )
		{
			m_StarSprList[ i ].gameObject.SetActive( info.grade > i );
		}

        // Grade 0 hides the frame; grades above 6 keep the Normal border set as the default.
        if (info.grade == 0)
        {
            m_GradeFrameSpr.gameObject.SetActive(false);
        }
        else
        {
            m_GradeFrameSpr.gameObject.SetActive(true);

            string frameN = "Itemicon_Border_Normal";
            switch (info.grade)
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

            m_GradeFrameSpr.spriteName = frameN;
        }

        if (m_ClassSprite != null)
        {
            // CLASS_MAX_ hides the badge; any other class outside the five cases shows it with an
            // empty sprite name.
            if (info.equipClass == DDCHARACTERCLASS_.CLASS_MAX_)
            {
                m_ClassSprite.gameObject.SetActive(false);
            }
            else
            {
				m_ClassSprite.gameObject.SetActive( true );

				string classFrameN = string.Empty;
				switch( info.equipClass )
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
            }
        }

        if (m_NameLabel != null) {
            // A stack of 0 or 1 shows just the name; a stack of 5 puts "5 " before the name.
            if (info.stack == 0 || info.stack == 1)
                m_NameLabel.text = info.itemName;
            else
                m_NameLabel.text = GString.Append("{0} {1}", info.stack, info.itemName);
        }
    }

	/// <summary>
	/// Keeps the GameObject active but hides every visual part, leaving an empty slot that still
	/// receives clicks through its collider.
	/// </summary>
	void ClearIcon()
	{
        gameObject.SetActive( true );
        m_TargetEquip = null;

        for (int i = 0; i < m_StarSprList.Length; ++i)
        {
            m_StarSprList[i].gameObject.SetActive(false);
        }

        m_IconSpr.gameObject.SetActive(false);

        if (m_EnchantLabel != null)
        {
            m_EnchantLabel.enabled = false;
        }

        if( m_NameLabel != null )
            m_NameLabel.text = string.Empty;

        m_GradeFrameSpr.gameObject.SetActive(false);

        if (m_ClassSprite != null)
        {
            m_ClassSprite.gameObject.SetActive(false);
        }
	}

	// for invenmain enchant icon
    public void UpdateEquip( IEquip equip )
    {
        // A null equip hides the whole icon when there is no collider, but keeps a collider icon
        // visible as an empty slot.
        if ( equip == null )
        {
			if( m_bColliderUse == false )
			{
            	gameObject.SetActive( false );
			}
			else
			{
				ClearIcon();
			}

            return;
        }

		if( m_bColliderUse )
		{
			// collider use = compose icon
			// piroduce compose icon animation
			if( equip != m_TargetEquip )
			{
				animation.Play( "ItemIcon_EquipItem" );
			}
		}

        // Equipment icons never show a stack count.
        if (m_StackLabel != null)
        {
            m_StackLabel.gameObject.SetActive(false);
        }
        m_TargetEquip = equip;
		gameObject.SetActive( true );

        if (m_EnchantLabel != null)
        {
            if (equip.m_iLevel == 0)
            {
                m_EnchantLabel.enabled = false;
            }
            else
            {
                m_EnchantLabel.enabled = true;
                int itemMaxLevel = Singleton<DDGameDataParser>.instance.GetItemMaxLevel( equip.m_EquipInfo.grade );
                if (equip.m_iLevel == itemMaxLevel)
                {
                    m_EnchantLabel.text = "Max";
                }
                else
                {
                    m_EnchantLabel.text = (equip.m_iLevel == 1) ? string.Empty : GString.Append("+{0}", equip.m_iLevel - 1);
                }
            }
        }

		m_IconSpr.gameObject.SetActive( true );
        m_IconSpr.spriteName = equip.m_EquipInfo.iconName;

        if (m_NameLabel != null)
        {
            m_NameLabel.text = equip.m_EquipInfo.name;
        }

        for (int i = 0; i < m_StarSprList.Length; ++i)
        {
            m_StarSprList[i].gameObject.SetActive(equip.m_EquipInfo.grade > i);
        }

        // Unlike UpdateIcon, the frame is shown for every grade, with the Normal border for grades
        // outside 1 to 6.
        string frameN = "Itemicon_Border_Normal";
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

        m_GradeFrameSpr.gameObject.SetActive(true);
        m_GradeFrameSpr.spriteName = frameN;

        // The badge is always activated here, even for classes outside the five cases, which get
        // an empty sprite name.
        if (m_ClassSprite != null)
        {
			m_ClassSprite.gameObject.SetActive( true );

			string classFrameN = string.Empty;
			switch( equip.m_EquipInfo.equipClass )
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
        }
    }

    /// <summary>
    /// Opens the inventory through UI_CharacterEquip first, then applies this icon's sort to
    /// UI_Inventory_Main.
    /// </summary>
    public void OnClick()
    {
        MonoSingleton< UI_CharacterEquip >.instance.OpenInventoryMain();
        MonoSingleton< UI_Inventory_Main >.instance.SortEquipClick( m_EquipSort );
    }
}
