/*
 * Two Unity UI components run an equipment inventory screen. UI_Inventory_Main rebuilds a grid of
 * pooled item buttons from the inventory singleton, and UI_Inventory_ItemInfo shows one piece's
 * details and its mount, unmount, enchant, compose and delete actions. Each grid refresh clears
 * the old buttons, filters and sorts the items, then spawns one button per piece, either front to
 * back or reversed. The sort method, sort class, order flag, mode and target persist between
 * refreshes, so a ModeRetain_ call reuses the last mode and target. Item-panel actions call the
 * inventory, character-equip, enchant and compose singletons, then refresh the grid and every
 * active item panel so both show the change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Inventory_ItemInfo : MonoBehaviour
{
    public UILabel m_NameLabel;

    public UISprite[] m_StarGradeSprList;

    public UILabel m_LevelLabel;

    public UILabel m_ClassLabel;

    public UILabel m_HpLabel;

    public UILabel m_AttLabel;

    public UILabel m_SkillAttackLabel;

    public UILabel m_AbilityLabel;

    public UISprite m_AbilityIconSpr;

    public UILabel m_SetCountLabel;

    public UILabel m_SetAbilityLabel;

    public UISprite m_SetAbilityIconSpr;

    public UISprite m_MountSprite;

    public UISprite m_UnmountSprite;

    public UISprite m_EnchantSprite;

    public UISprite m_ComposeSprite;

    public UISprite m_DeleteSprite;

    public UISprite m_EquipIconSpr;

    public UISprite m_EquipIconFrameSpr;

    public UISprite m_MountDisableSprite;

    public UISprite m_ComposeDisableSprite;

    public UISprite m_EnchantDisableSprite;

    public UISprite m_DeleteDisableSprite;

    public UISprite m_ClassSprite;

    private IEquip m_Item;

    public GameObject m_SetToolTipPivot;

    public UILabel m_SetNameLabel;

    public UISprite m_HeadIconSpr;

    public UILabel m_HeadNameLabel;

    public UISprite m_BodyIconSpr;

    public UILabel m_BodyNameLabel;

    public UISprite m_WeaponIconSpr;

    public UILabel m_WeaponNameLabel;

    /// <summary>
    /// Set-bonus widgets get full white when the whole set is worn and the 0.7 grey tint below
    /// otherwise.
    /// </summary>
    private readonly Color m_ActiveColor = new Color(1f, 1f, 1f, 1f);

    private readonly Color m_DisableColor = new Color(0.7f, 0.7f, 0.7f, 1f);

    /// <summary>
    /// Redraws from the stored item with bUp true, which keeps the delete button hidden on a panel
    /// refreshed after a mount or unmount.
    /// </summary>
    public void ReUpdate()
    {
        this.UpdateEquipInfo(this.m_Item, true);
    }

    /// <summary>
    /// Fills every widget from item and stores it for ReUpdate and the action buttons. bUp false
    /// shows the delete button and true hides it. The mount buttons read UI_CharacterEquip's target
    /// character, so that singleton must exist before this runs.
    /// </summary>
    public void UpdateEquipInfo(IEquip item, bool bUp)
    {
        this.m_Item = item;
        this.m_NameLabel.text = item.m_EquipInfo.name;
        // A star shows when its index is below the grade: grade 3 with six sprites lights stars 0
        // to 2 and hides 3 to 5.
        for (int i = 0; i < this.m_StarGradeSprList.Length; i++)
        {
            this.m_StarGradeSprList[i].gameObject.SetActive(item.m_EquipInfo.grade > i);
        }
        int itemMaxLevel = Singleton<DDGameDataParser>.instance.GetItemMaxLevel(item.m_EquipInfo.grade);
        // Max is checked first, so an item whose grade caps at level 1 reads Max rather than
        // blank. Otherwise level 1 shows nothing and higher levels show the levels above 1: level
        // 4 reads +3.
        if (item.m_iLevel == itemMaxLevel)
        {
            this.m_LevelLabel.text = "Max";
        }
        else if (item.m_iLevel == 1)
        {
            this.m_LevelLabel.text = string.Empty;
        }
        else
        {
            this.m_LevelLabel.text = GString.Append("+{0}", item.m_iLevel - 1);
        }
        // Any class without a case, such as CLASS_MAX_, falls through to the ??? label.
        switch (item.m_EquipInfo.equipClass)
        {
            case DDCHARACTERCLASS_.FIGHTER_:
                this.m_ClassLabel.text = "骑士";
                break;
            case DDCHARACTERCLASS_.ELF_:
                this.m_ClassLabel.text = "精灵";
                break;
            case DDCHARACTERCLASS_.MAGE_:
                this.m_ClassLabel.text = "法师";
                break;
            case DDCHARACTERCLASS_.DWARF_:
                this.m_ClassLabel.text = "矮人";
                break;
            case DDCHARACTERCLASS_.THIEF_:
                this.m_ClassLabel.text = "盗贼";
                break;
            case DDCHARACTERCLASS_.COMMON_:
                this.m_ClassLabel.text = "平民";
                break;
            default:
                this.m_ClassLabel.text = "???";
                break;
        }
        // Each stat label puts + before the stat value from the item's data, so a zero stat reads
        // +0.
        this.m_HpLabel.text = GString.Append("+{0}", item.m_EquipInfo.stats.GetStat(DDEQUIPSTAT_.Hp));
        this.m_AttLabel.text = GString.Append("+{0}", item.m_EquipInfo.stats.GetStat(DDEQUIPSTAT_.MeleeAttack));
        this.m_SkillAttackLabel.text = GString.Append("+{0}", item.m_EquipInfo.stats.GetStat(DDEQUIPSTAT_.SkillAttack));
        // With no ability, both the label and its icon are hidden. Otherwise the tool tip text is
        // used as a format string and filled with the stat value.
        if (item.m_Ability != null)
        {
            this.m_AbilityLabel.gameObject.SetActive(true);
            this.m_AbilityIconSpr.gameObject.SetActive(true);
            this.m_AbilityLabel.text = GString.Append(item.m_Ability.m_AbilityInfo.toolTip, item.m_Ability.m_AbilityInfo.statValue);
            this.m_AbilityIconSpr.spriteName = item.m_Ability.m_AbilityInfo.iconSpriteName;
        }
        else
        {
            this.m_AbilityLabel.gameObject.SetActive(false);
            this.m_AbilityIconSpr.gameObject.SetActive(false);
        }
        if (item.m_SetEquipInfo != null)
        {
            this.m_SetAbilityIconSpr.spriteName = item.m_SetEquipInfo.skillIcon;
            this.m_SetAbilityLabel.text = GString.Append(item.m_SetEquipInfo.skillToolTip, item.m_SetEquipInfo.skillStat);
            // Compares the pieces of this set worn by the character against the set size. At 3/3
            // the count, text and icon are lit, and at 2/3 they are dimmed. A set size of zero
            // stays dimmed even at 0/0.
            int maxSetEquipCount = item.GetMaxSetEquipCount();
            int character_Mount_SetEquipCount = item.GetCharacter_Mount_SetEquipCount();
            this.m_SetCountLabel.text = GString.Append("({0}/{1})", character_Mount_SetEquipCount, maxSetEquipCount);
            bool flag = maxSetEquipCount != 0 && maxSetEquipCount == character_Mount_SetEquipCount;
            if (flag)
            {
                this.m_SetCountLabel.color = this.m_ActiveColor;
                this.m_SetAbilityLabel.color = this.m_ActiveColor;
                this.m_SetAbilityIconSpr.color = this.m_ActiveColor;
            }
            else
            {
                this.m_SetCountLabel.color = this.m_DisableColor;
                this.m_SetAbilityLabel.color = this.m_DisableColor;
                this.m_SetAbilityIconSpr.color = this.m_DisableColor;
            }
            this.m_SetAbilityLabel.gameObject.SetActive(true);
            this.m_SetAbilityIconSpr.gameObject.SetActive(true);
            this.m_SetCountLabel.gameObject.SetActive(true);
        }
        else
        {
            this.m_SetAbilityLabel.gameObject.SetActive(false);
            this.m_SetAbilityIconSpr.gameObject.SetActive(false);
            this.m_SetCountLabel.gameObject.SetActive(false);
        }
        // Exactly one of the three mount widgets shows: unmount when the piece is worn, mount when
        // its class suits the equip screen's target character, and the disabled mount sprite
        // otherwise.
        if (item.mountCharacter)
        {
            this.m_MountSprite.gameObject.SetActive(false);
            this.m_UnmountSprite.gameObject.SetActive(true);
            this.m_MountDisableSprite.gameObject.SetActive(false);
        }
        else if (item.CheckClass(MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter))
        {
            this.m_MountSprite.gameObject.SetActive(true);
            this.m_UnmountSprite.gameObject.SetActive(false);
            this.m_MountDisableSprite.gameObject.SetActive(false);
        }
        else
        {
            this.m_MountSprite.gameObject.SetActive(false);
            this.m_UnmountSprite.gameObject.SetActive(false);
            this.m_MountDisableSprite.gameObject.SetActive(true);
        }
        this.m_EquipIconSpr.spriteName = item.m_EquipInfo.iconName;
        string spriteName = string.Empty;
        // Grades 1 to 6 each pick a border, and any other grade leaves the frame's sprite name
        // empty.
        switch (item.m_EquipInfo.grade)
        {
            case 1:
                spriteName = "Itemicon_Border_Normal";
                break;
            case 2:
                spriteName = "Itemicon_Border_Rare";
                break;
            case 3:
                spriteName = "Itemicon_Border_SuperRare";
                break;
            case 4:
                spriteName = "Itemicon_Border_Unique";
                break;
            case 5:
                spriteName = "Itemicon_Border_SuperUnique";
                break;
            case 6:
                spriteName = "Itemicon_Border_UltraUnique";
                break;
        }
        this.m_EquipIconFrameSpr.spriteName = spriteName;
        // Enchanting is offered only while the piece is below its grade's max level.
        if (item.m_iLevel == Singleton<DDGameDataParser>.instance.GetItemMaxLevel(item.m_EquipInfo.grade))
        {
            this.m_EnchantSprite.gameObject.SetActive(false);
            this.m_EnchantDisableSprite.gameObject.SetActive(true);
        }
        else
        {
            this.m_EnchantSprite.gameObject.SetActive(true);
            this.m_EnchantDisableSprite.gameObject.SetActive(false);
        }
        // Composing needs all three conditions: the piece is at max level, it is not worn, and its
        // grade differs from IEquip.st_iMaxGrade.
        if (item.m_iLevel == Singleton<DDGameDataParser>.instance.GetItemMaxLevel(item.m_EquipInfo.grade) && !item.mountCharacter && IEquip.st_iMaxGrade != item.m_EquipInfo.grade)
        {
            this.m_ComposeSprite.gameObject.SetActive(true);
            this.m_ComposeDisableSprite.gameObject.SetActive(false);
        }
        else
        {
            this.m_ComposeSprite.gameObject.SetActive(false);
            this.m_ComposeDisableSprite.gameObject.SetActive(true);
        }
        if (!bUp)
        {
            this.m_DeleteSprite.gameObject.SetActive(true);
            this.m_DeleteDisableSprite.gameObject.SetActive(false);
        }
        else
        {
            this.m_DeleteSprite.gameObject.SetActive(false);
        }
        // The class sprite is null-checked, so a panel without one skips this step. When it is
        // set, CLASS_MAX_ hides it, and COMMON_, which has no case, gets an empty sprite name.
        if (this.m_ClassSprite != null)
        {
            if (item.m_EquipInfo.equipClass == DDCHARACTERCLASS_.CLASS_MAX_)
            {
                this.m_ClassSprite.gameObject.SetActive(false);
            }
            else
            {
                this.m_ClassSprite.gameObject.SetActive(true);
                string spriteName2 = string.Empty;
                switch (item.m_EquipInfo.equipClass)
                {
                    case DDCHARACTERCLASS_.FIGHTER_:
                        spriteName2 = "UI_Icon_Iteminfo_Knight";
                        break;
                    case DDCHARACTERCLASS_.DWARF_:
                        spriteName2 = "UI_Icon_Iteminfo_Dwarf";
                        break;
                    case DDCHARACTERCLASS_.MAGE_:
                        spriteName2 = "UI_Icon_Iteminfo_Magician";
                        break;
                    case DDCHARACTERCLASS_.THIEF_:
                        spriteName2 = "UI_Icon_Iteminfo_Thief";
                        break;
                    case DDCHARACTERCLASS_.ELF_:
                        spriteName2 = "UI_Icon_Iteminfo_Archer";
                        break;
                }
                this.m_ClassSprite.spriteName = spriteName2;
            }
        }
    }

    /// <summary>
    /// Only deactivates the panel. m_Item stays set, and OnDisable then hides the set tool tip.
    /// </summary>
    public void CloseUI()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the piece on the character open in the equip screen.
    /// </summary>
    public void Mount()
    {
        this.m_Item.Mount(MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter);
        this._EndMount();
    }

    /// <summary>
    /// Takes the stored piece off, then runs the same refresh chain a mount uses.
    /// </summary>
    public void Unmount()
    {
        this.m_Item.UnMount();
        this._EndUnmount();
    }

    /// <summary>
    /// The enchant screen is activated before it is filled with the piece, and only then does this
    /// panel close.
    /// </summary>
    public void Enchant()
    {
        MonoSingleton<UI_Enchant>.instance.gameObject.SetActive(true);
        MonoSingleton<UI_Enchant>.instance.UpdateEnchantUI(this.m_Item);
        this.CloseUI();
    }

    /// <summary>
    /// The compose screen is opened and given the piece in the same order as enchanting, then this
    /// panel closes.
    /// </summary>
    public void Compose()
    {
        MonoSingleton<UI_Compose>.instance.gameObject.SetActive(true);
        MonoSingleton<UI_Compose>.instance.EnableComposeUI(this.m_Item);
        this.CloseUI();
    }

    /// <summary>
    /// Deletion waits for the message box, whose prompt names the piece. _ProcessRelease runs only
    /// when the box calls back.
    /// </summary>
    public void Release()
    {
        MonoSingleton<MessageBoxController>.instance.MessageBox(new EventDelegate.Callback(this._ProcessRelease), GString.Append("Are you sure you want to delete the '{0}'?", this.m_Item.m_EquipInfo.name), 0, null);
    }

    /// <summary>
    /// A weapon that is the last of its class and part is kept.
    /// </summary>
    private void _ProcessRelease()
    {
        // If the inventory refuses the delete, nothing else happens and the panel stays open.
        if (!MonoSingleton<DDInventory>.instance.CheckCanDeleteItem(this.m_Item))
        {
            return;
        }
        this._BeginRelease();
    }

    private void _BeginRelease()
    {
        // The delete is keyed by the equip data's index rather than by the object.
        MonoSingleton<DDInventory>.instance.DeleteEquip(this.m_Item.m_EquipInfo.index);
        this._EndRelease();
    }

    private void _EndRelease()
    {
        this.CloseUI();
        // The grid refreshes only when the inventory singleton already exists and is active, so a
        // delete made from another screen neither creates nor redraws it. The refresh switches the
        // grid back to Normal_ mode with class separation on.
        if (MonoSingleton<UI_Inventory_Main>.isCreated && MonoSingleton<UI_Inventory_Main>.instance.gameObject.activeSelf)
        {
            MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, true);
        }
    }

    /// <summary>
    /// Plays the equip sound, refreshes the character list, rebuilds the grid in Normal_ mode, and
    /// last redraws every active item panel.
    /// </summary>
    private void _EndMount()
    {
        MonoSingleton<UI_CharacterEquip>.instance.PlayEquipSnd();
        MonoSingleton<UI_CharacterEquip>.instance.UpdateCharacterList();
        MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, true);
        this._ReUpdateAllInfoWindow();
    }

    /// <summary>
    /// Redraws every open item panel, so one left open after a mount shows the piece as it is now.
    /// </summary>
    private void _ReUpdateAllInfoWindow()
    {
        // FindObjectsOfType returns only active objects by default, so closed panels keep their
        // old content until they are filled again. This panel is included, so its mount and
        // unmount buttons swap.
        foreach (UI_Inventory_ItemInfo info in FindObjectsOfType<UI_Inventory_ItemInfo>())
        {
            info.ReUpdate();
        }
    }

    /// <summary>
    /// Runs the same chain in the same order as _EndMount, so the character list and grid already
    /// show the piece removed when the panels redraw.
    /// </summary>
    private void _EndUnmount()
    {
        MonoSingleton<UI_CharacterEquip>.instance.PlayEquipSnd();
        MonoSingleton<UI_CharacterEquip>.instance.UpdateCharacterList();
        MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, true);
        this._ReUpdateAllInfoWindow();
    }

    public void HideSetToolTip()
    {
        this.m_SetToolTipPivot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closing the panel by any path also hides the set tool tip, so it is not left showing when
    /// the panel next opens.
    /// </summary>
    private void OnDisable()
    {
        this.HideSetToolTip();
    }
}

/// <summary>
/// A singleton that owns the grid. The sort, class, order, mode and target fields below carry over
/// from one UpdateInventory call to the next.
/// </summary>
public class UI_Inventory_Main : MonoSingleton<UI_Inventory_Main>
{
    public UILabel m_InvenCountLabel;
    
    public UILabel m_MaxInvenLabel;
    
    public UIGrid m_IconCreatePivot;
    
    public UIScrollBar m_Scrollbar;
    
    public UIScrollView m_ScrollView;
    
    /// <summary>
    /// Fetched by name in Awake. _AddEquipIcon spawns from it, so Awake must run before the first
    /// refresh.
    /// </summary>
    private IObjectPool m_EquipIconObjectPool;
    
    /// <summary>
    /// Holds the buttons spawned by the last refresh. Clear calls OnDeactive on each one before
    /// emptying the list.
    /// </summary>
    private List<Button_InventoryEquip> m_EquipIconList = new List<Button_InventoryEquip>();
    
    private EQUIPSORT_ m_EquipSortMethod;
    
    /// <summary>
    /// Read by the class filter and the comparer. ChangeEquipSort treats any value other than
    /// COMMON_ as a chosen class.
    /// </summary>
    private DDCHARACTERCLASS_ m_SortClass = DDCHARACTERCLASS_.COMMON_;
    
    /// <summary>
    /// Decides each button's state. Only UpdateInventory writes it, and never with ModeRetain_.
    /// </summary>
    private INVENTORYMODE_ m_Mode;
    
    public IEquip updateInvenTarget;
    
    private IEquip m_UpdateInvenTarget;
    
    /// <summary>
    /// Holds the pieces kept after filtering, in sorted order. Every refresh rebuilds it.
    /// </summary>
    private List<IEquip> m_EquipInvenSortList = new List<IEquip>();
    
    private bool m_bFirstInvenOpen;
    
    public UISprite[] m_SortButtonSprList;
    
    public UISprite[] m_SortSelectedSprList;
    
    /// <summary>
    /// True draws the sorted list front to back and false draws it reversed.
    /// </summary>
    private bool m_AcendingOrder = true;

    /// <summary>
    /// The item panel a tapped piece opens in.
    /// </summary>
    public UI_Inventory_ItemInfo m_ItemInfoWindow;

    // A slot costs the fixed 123 the first commit gives its other unpriced buys.
    private const int st_iSlotPrice = 123;

    protected override void Awake()
    {
        base.Awake();
        this.m_EquipIconObjectPool = ObjectSpawner.GetObjectPool("UIButton_InventoryEquip");
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Runs at the start of every refresh, so buttons never pile up across refreshes.
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < this.m_EquipIconList.Count; i++)
        {
            this.m_EquipIconList[i].OnDeactive();
        }
        this.m_EquipIconList.Clear();
        this.m_EquipInvenSortList.Clear();
    }

    /// <summary>
    /// Picking the same sort method as last time flips the order, and a new method resets it to
    /// ascending. A sortClass other than COMMON_ then forces ascending again. With bChangeAcending
    /// false the order is left untouched in every case. For example, calling SortGrade twice shows
    /// grade order first ascending, then reversed. The refresh keeps the current mode and target.
    /// </summary>
    public void ChangeEquipSort(EQUIPSORT_ equipSort, DDCHARACTERCLASS_ sortClass, bool bSeparateClassEquip = false, bool bChangeAcending = true)
    {
        bool flag = true;
        bool flag2 = false;
        if (sortClass != DDCHARACTERCLASS_.COMMON_)
        {
            flag2 = true;
        }
        this.m_SortClass = sortClass;
        if (this.m_EquipSortMethod == equipSort)
        {
            if (bChangeAcending)
            {
                this.m_AcendingOrder ^= flag;
            }
        }
        else
        {
            this.m_EquipSortMethod = equipSort;
            if (bChangeAcending)
            {
                this.m_AcendingOrder = true;
            }
        }
        if (flag2 && bChangeAcending)
        {
            this.m_AcendingOrder = true;
        }
        this.UpdateInventory(INVENTORYMODE_.ModeRetain_, this.m_UpdateInvenTarget, bSeparateClassEquip);
    }

    public EQUIPSORT_ sortMethod
    {
        get
        {
            return this.m_EquipSortMethod;
        }
    }

    /// <summary>
    /// Writes only the capacity label. UpdateInventory also rewrites that label from the
    /// inventory's capacity.
    /// </summary>
    public void UpdateCapacityLabel(int iCap)
    {
        this.m_MaxInvenLabel.text = GString.Append("/{0}", iCap);
    }

    /// <summary>
    /// In Enchant_ and Compose_ modes, target must be non-null: its class replaces the sort class
    /// and its part goes to the comparer. Those modes also force ascending order, which then
    /// persists. They substitute a sort method for this call only, while m_EquipSortMethod keeps
    /// the user's choice.
    /// </summary>
    public void UpdateInventory(INVENTORYMODE_ mode, IEquip target, bool bSeparateByClass = false)
    {
        this.Clear();
        this.m_MaxInvenLabel.text = GString.Append("/{0}", MonoSingleton<DDInventory>.instance.capacity);
        this.m_InvenCountLabel.text = MonoSingleton<DDInventory>.instance.itemCount.ToString();
        // ModeRetain_ keeps the last mode and target and ignores the target argument.
        if (mode != INVENTORYMODE_.ModeRetain_)
        {
            this.m_Mode = mode;
            this.m_UpdateInvenTarget = target;
        }
        EQUIPSORT_ equipSortMethod = this.m_EquipSortMethod;
        if (mode == INVENTORYMODE_.Enchant_)
        {
            this.m_AcendingOrder = true;
            equipSortMethod = EQUIPSORT_.Enchant;
            this.m_SortClass = target.m_EquipInfo.equipClass;
        }
        else if (mode == INVENTORYMODE_.Compose_)
        {
            this.m_AcendingOrder = true;
            equipSortMethod = EQUIPSORT_.Compose;
            this.m_SortClass = target.m_EquipInfo.equipClass;
        }
        List<IEquip> inven = MonoSingleton<DDInventory>.instance.inven;
        for (int i = 0; i < inven.Count; i++)
        {
            // Compose keeps only max-level pieces of the target's grade, including the target
            // itself when it qualifies.
            if (equipSortMethod == EQUIPSORT_.Compose)
            {
                if (target.m_EquipInfo.grade == inven[i].m_EquipInfo.grade && inven[i].isMaxLevel)
                {
                    this.m_EquipInvenSortList.Add(inven[i]);
                }
            }
            else
            {
                this.m_EquipInvenSortList.Add(inven[i]);
            }
        }
        // Removes every piece whose class differs from m_SortClass, and Default sorting skips this
        // step. The loop walks a copy of the whole inventory, so pieces the compose filter already
        // left out are simply not found.
        if (bSeparateByClass)
        {
            if (equipSortMethod != EQUIPSORT_.Default)
            {
                IEquip[] array = inven.ToArray();
                for (int j = 0; j < array.Length; j++)
                {
                    if (array[j].m_EquipInfo.equipClass != this.m_SortClass)
                    {
                        this.m_EquipInvenSortList.Remove(array[j]);
                    }
                }
            }
        }
        if (mode == INVENTORYMODE_.Compose_ || mode == INVENTORYMODE_.Enchant_)
        {
            // Outside Enchant_ and Compose_ modes, the comparer gets EQUIP_MAX_ as its part.
            this.m_EquipInvenSortList.Sort(new InventoryComparer(equipSortMethod, this.m_SortClass, target.m_EquipInfo.part));
        }
        else
        {
            this.m_EquipInvenSortList.Sort(new InventoryComparer(equipSortMethod, this.m_SortClass, DDEQUIPPART_.EQUIP_MAX_));
        }
        // Descending order reuses the same comparer result and walks the list backwards instead of
        // sorting again.
        if (this.m_AcendingOrder)
        {
            for (int k = 0; k < this.m_EquipInvenSortList.Count; k++)
            {
                this._AddEquipIcon(this.m_EquipInvenSortList[k], this.m_Mode, this.m_UpdateInvenTarget);
            }
        }
        else
        {
            for (int l = this.m_EquipInvenSortList.Count - 1; l >= 0; l--)
            {
                this._AddEquipIcon(this.m_EquipInvenSortList[l], this.m_Mode, this.m_UpdateInvenTarget);
            }
        }
        // Reposition lays out the new buttons. The sort buttons are redrawn last so they match
        // m_EquipSortMethod.
        this.m_IconCreatePivot.Reposition();
        this.ControlButtonSprite();
        if (!this.m_bFirstInvenOpen)
        {
            this.m_bFirstInvenOpen = true;
        }
    }

    /// <summary>
    /// The part filter reads m_EquipSortMethod. Under Head, Body or Weapon, pieces of other parts
    /// get no button, even though they stay in the sorted list.
    /// </summary>
    private void _AddEquipIcon(IEquip equip, INVENTORYMODE_ mode, IEquip target)
    {
        switch (this.m_EquipSortMethod)
        {
            case EQUIPSORT_.Head:
                if (equip.m_EquipInfo.part != DDEQUIPPART_.HEAD_)
                {
                    return;
                }
                break;
            case EQUIPSORT_.Body:
                if (equip.m_EquipInfo.part != DDEQUIPPART_.BODY_)
                {
                    return;
                }
                break;
            case EQUIPSORT_.Weapon:
                if (equip.m_EquipInfo.part != DDEQUIPPART_.WEAPON_)
                {
                    return;
                }
                break;
        }
        // Each button is spawned under the grid at the origin, and the grid's Reposition places it
        // later.
        Button_InventoryEquip button_InventoryEquip = this.m_EquipIconObjectPool.SpawnObject2D<Button_InventoryEquip>(this.m_IconCreatePivot.transform, Vector3.zero);
        this.m_EquipIconList.Add(button_InventoryEquip);
        switch (mode)
        {
            case INVENTORYMODE_.Normal_:
                button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Normal_);
                break;
            // The target shows as Target_, pieces already among the enchant screen's materials
            // show as Selected_Enchant_, and the rest show as Normal_Enchant_. Pieces are matched
            // by reference.
            case INVENTORYMODE_.Enchant_:
                if (equip == target)
                {
                    button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Target_);
                }
                else
                {
                    bool flag = false;
                    for (int i = 0; i < MonoSingleton<UI_Enchant>.instance.enchantMaterials.Count; i++)
                    {
                        if (MonoSingleton<UI_Enchant>.instance.enchantMaterials[i] == equip)
                        {
                            button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Selected_Enchant_);
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Normal_Enchant_);
                    }
                }
                break;
            // Pieces of another grade, or below max level, are locked. Of the rest, those already
            // in the compose list show as selected and the others as normal.
            case INVENTORYMODE_.Compose_:
                if (target.m_EquipInfo.grade != equip.m_EquipInfo.grade)
                {
                    button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Lock_);
                }
                else if (equip.m_iLevel != Singleton<DDGameDataParser>.instance.GetItemMaxLevel(equip.m_EquipInfo.grade))
                {
                    button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Lock_);
                }
                else
                {
                    bool flag2 = false;
                    for (int j = 0; j < MonoSingleton<UI_Compose>.instance.composeEquipList.Count; j++)
                    {
                        if (MonoSingleton<UI_Compose>.instance.composeEquipList[j] == equip)
                        {
                            button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Selected_Compose_);
                            flag2 = true;
                            break;
                        }
                    }
                    if (!flag2)
                    {
                        button_InventoryEquip.UpdateButton(equip, INVENEQUIPICONSTATE.Normal_Compose_);
                    }
                    break;
                }
                break;
        }
    }

    public void SortDefault()
    {
        this.ChangeEquipSort(EQUIPSORT_.Default, DDCHARACTERCLASS_.COMMON_, false, true);
        this.SortEffect();
    }

    /// <summary>
    /// The effect runs 0.01 s later through Invoke by name, so renaming _SortEffect would silently
    /// stop it.
    /// </summary>
    public void SortEffect()
    {
        base.Invoke("_SortEffect", 0.01f);
    }

    /// <summary>
    /// Turns drag-if-fits off while the scrollbar is set to -20 and the scroll view refreshes, then
    /// turns it back on.
    /// </summary>
    private void _SortEffect()
    {
        this.m_ScrollView.disableDragIfFits = false;
        this.m_Scrollbar.value = -20f;
        this.m_ScrollView.UpdateScrollbars(true);
        this.m_ScrollView.disableDragIfFits = true;
    }

    public void SortEmptyButton(EQUIPSORT_ sort)
    {
        // Passes the target character's class, but with bSeparateClassEquip false. The class
        // therefore reaches only the comparer and the ascending reset, not the filter.
        this.ChangeEquipSort(sort, MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter.m_CharacterInfo.charClass, false, true);
        this.SortEffect();
    }

    /// <summary>
    /// Sets the state directly rather than through ChangeEquipSort, so repeated clicks never
    /// reverse the order. It also clears the target and separates by the character's class.
    /// </summary>
    public void SortEquipClick(EQUIPSORT_ sort)
    {
        DDCHARACTERCLASS_ charClass = MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter.m_CharacterInfo.charClass;
        this.m_SortClass = charClass;
        this.m_EquipSortMethod = sort;
        this.m_AcendingOrder = true;
        this.m_UpdateInvenTarget = null;
        this.UpdateInventory(INVENTORYMODE_.ModeRetain_, null, true);
        this.SortEffect();
    }

    public void SortClass()
    {
        this.ChangeEquipSort(EQUIPSORT_.Class, DDCHARACTERCLASS_.COMMON_, false, true);
        this.SortEffect();
    }

    public void SortPart()
    {
        this.ChangeEquipSort(EQUIPSORT_.Part, DDCHARACTERCLASS_.COMMON_, false, true);
        this.SortEffect();
    }

    public void SortGrade()
    {
        this.ChangeEquipSort(EQUIPSORT_.Grade, DDCHARACTERCLASS_.COMMON_, false, true);
        this.SortEffect();
    }

    /// <summary>
    /// Passes the target character's class with separation on, so only that class's pieces of the
    /// matching part appear, and always in ascending order.
    /// </summary>
    public void SortHead()
    {
        this.ChangeEquipSort(EQUIPSORT_.Head, MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter.m_CharacterInfo.charClass, true, true);
        this.SortEffect();
    }

    /// <summary>
    /// The _Acending variants sort by part with no class filter. With the flag false the order
    /// stays as it was, and with true a repeated call reverses it.
    /// </summary>
    public void SortHead_Acending(bool bChangeAcendingFlag = true)
    {
        this.ChangeEquipSort(EQUIPSORT_.Head, DDCHARACTERCLASS_.COMMON_, false, bChangeAcendingFlag);
        this.SortEffect();
    }

    public void SortBody()
    {
        this.ChangeEquipSort(EQUIPSORT_.Body, MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter.m_CharacterInfo.charClass, true, true);
        this.SortEffect();
    }

    public void SortBody_Acending(bool bChangeAcendingFlag = true)
    {
        this.ChangeEquipSort(EQUIPSORT_.Body, DDCHARACTERCLASS_.COMMON_, false, bChangeAcendingFlag);
        this.SortEffect();
    }

    public void SortWeapon()
    {
        this.ChangeEquipSort(EQUIPSORT_.Weapon, MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter.m_CharacterInfo.charClass, true, true);
        this.SortEffect();
    }

    public void SortWeapon_Acending(bool bChangeAcendingFlag = true)
    {
        this.ChangeEquipSort(EQUIPSORT_.Weapon, DDCHARACTERCLASS_.COMMON_, false, bChangeAcendingFlag);
        this.SortEffect();
    }

    /// <summary>
    /// Resets all four sort buttons to unselected, then selects one. Sort values above 3 are
    /// shifted down by 3 to fit four sprites, so a value of 5 selects index 2. Both arrays must
    /// hold at least four sprites.
    /// </summary>
    public void ControlButtonSprite()
    {
        for (int i = 0; i < 4; i++)
        {
            this.m_SortButtonSprList[i].gameObject.SetActive(true);
            this.m_SortSelectedSprList[i].gameObject.SetActive(false);
        }
        int num = (int)this.m_EquipSortMethod;
        if (num > 3)
        {
            num -= 3;
        }
        this.m_SortSelectedSprList[num].gameObject.SetActive(true);
        this.m_SortButtonSprList[num].gameObject.SetActive(false);
    }

    /// <summary>
    /// The purchase check is given gems and the slot price. _BuyInvenSlot runs only when it calls
    /// back.
    /// </summary>
    public void AddInventorySlot()
    {
        MonoSingleton<DDPlayer>.instance.VerifyPurchase((uint)CurrencyType.Gems, new EventDelegate.Callback(this._BuyInvenSlot), "背包格子", st_iSlotPrice, null);//Inventory Slot
    }

    private void _BuyInvenSlot()
    {
        this._BuyProcess();
    }

    /// <summary>
    /// Gems are subtracted only after the check confirms. Capacity then rises by exactly one slot.
    /// </summary>
    private void _BuyProcess()
    {
        MonoSingleton<DDPlayer>.instance.SubtractResources(CurrencyType.Gems, st_iSlotPrice);
        this._EndBuyProcess();
    }

    private void _EndBuyProcess()
    {
        MonoSingleton<DDInventory>.instance.UpdateCapacity(MonoSingleton<DDInventory>.instance.capacity + 1);
    }
}
