/*
 * Holds the player's equipment and two reference tables read from the game database.
 * LoadSetItemInfo and LoadSpecifyWeaponSkillInfo fill dictionaries once, and the Get methods look
 * them up, returning null on a miss. Owned pieces live both in an ordered list and in a dictionary
 * keyed by equip index. CreateEquipment and the delete methods keep the two in step, and
 * UpgradeEquip uses them to swap an upgraded piece into the old one's place. The object is kept
 * across scene loads.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DDInventory : MonoSingleton<DDInventory>
{
	/// <summary>
	/// Keyed by set_id; a repeated set_id in the table makes Dictionary.Add throw during loading.
	/// </summary>
	Dictionary< int, SetEquipInfo >			m_SetEquipInfo_Dic_SetKey = new Dictionary<int, SetEquipInfo>();

	Dictionary< string, SpecifyWeaponSkillInfo >			m_SpecifyWeaponSkill_Dic = new Dictionary<string, SpecifyWeaponSkillInfo>();
	/// <summary>
	/// Same entries as m_SpecifyWeaponSkill_Dic, keyed by weapon id alone, so a weapon id repeated
	/// across rows makes Add throw.
	/// </summary>
	Dictionary< int, SpecifyWeaponSkillInfo >			m_SpecifyWeaponSkill_WeaponID_Dic = new Dictionary<int, SpecifyWeaponSkillInfo>();

    ObscuredInt     m_iCapacity = 0;

	//---------------------------------------------------------------------------//

	// use equipment list.
	List<IEquip> m_EquipInvenList = new List<IEquip>();
	/// <summary>
	/// Maps equip index to the same objects the list holds; both must contain exactly the same
	/// pieces.
	/// </summary>
	Dictionary<int, IEquip > m_EquipIndex_Dic = new Dictionary<int, IEquip>() ;
	/// <summary>
	/// List position of the last piece removed by DeleteEquip_ForChange, read back by UpgradeEquip.
	/// </summary>
	int m_iDeletedEquipIndex = 0;

    public Button_Item_Info[] m_MaterialEquipList;

	[HideInInspector]
	public IEquip m_UpgradeEquip;

	protected override void Awake ()
	{
		base.Awake();
		DontDestroyOnLoad(this);
	}
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
	public void LoadSetItemInfo()
	{
		SQLiteQuery dbQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT * FROM Item_Equip_Set");
		
		while( dbQuery.Step() )
		{
			SetEquipInfo temp = new SetEquipInfo();
			temp.setID = dbQuery.GetInt32(dbQuery.GetOrdinal("set_id"));
            temp.skillID = dbQuery.GetInt32(dbQuery.GetOrdinal("skill_id"));
            temp.name = dbQuery.GetString(dbQuery.GetOrdinal("name"));
			temp.abilityGrade = dbQuery.GetInt32(dbQuery.GetOrdinal("ability_grade"));
			temp.headIcon = dbQuery.GetString(dbQuery.GetOrdinal("head_icon_name"));
			temp.headName = dbQuery.GetString(dbQuery.GetOrdinal("head_name"));
			
			temp.bodyIcon = dbQuery.GetString (dbQuery.GetOrdinal("body_icon_name"));
			temp.bodyName = dbQuery.GetString (dbQuery.GetOrdinal("body_name"));
			
			temp.weaponIcon = dbQuery.GetString (dbQuery.GetOrdinal("weapon_icon_name"));
			temp.weaponName = dbQuery.GetString (dbQuery.GetOrdinal("weapon_name"));

            this.m_SetEquipInfo_Dic_SetKey.Add(temp.setID, temp);

            // Set after Add, which still takes effect because the dictionary holds the same object
            // reference.
            temp.maxSetEquip = 3;
		}
		
		dbQuery.Close();
		
		// Second pass, after the set query is closed: each set's skill row is read by its own
		// query on skill_id.
		foreach( KeyValuePair<int, SetEquipInfo> kind in this.m_SetEquipInfo_Dic_SetKey )
		{
			SetEquipInfo temp = kind.Value;

			SQLiteQuery skillQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Skill_SkillList WHERE skill_id = {0}", temp.skillID));

			skillQuery.Step();
            // A missing or unreadable skill row is logged with its id and loading goes on; fields
            // not yet read keep their defaults.
            try
            {
                temp.skillToolTip = skillQuery.GetString(skillQuery.GetOrdinal("tooltip"));
                temp.skillStat = skillQuery.GetInt32(skillQuery.GetOrdinal("star1_stat"));
                temp.skillIcon = skillQuery.GetString(skillQuery.GetOrdinal("icon_sprite_name"));
            }
            catch( System.Exception )
            {
                CLogger.Speak( GString.Append("SetItemInfo: Missing Skill - Skill ID: {0}", temp.skillID));
            }
			skillQuery.Close();
		}
	}
	public SetEquipInfo GetSetEquipInfo_ToSetID(int iID)
	{
        // 0 is treated as no set and returns null without a lookup.
        if (iID == 0)
        {
            return null;
        }

		if (!this.m_SetEquipInfo_Dic_SetKey.ContainsKey(iID)) {
			return null;
		}
		
		return this.m_SetEquipInfo_Dic_SetKey[iID];
	}
	
	public void LoadSpecifyWeaponSkillInfo()
	{
		SQLiteQuery dbQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT * FROM Skill_SpecifyWeaponSkill");
		
		while( dbQuery.Step() )
		{
			SpecifyWeaponSkillInfo skillInfo = new SpecifyWeaponSkillInfo();
			skillInfo.id = dbQuery.GetInt32(dbQuery.GetOrdinal("weapon_skill_id"));
            skillInfo.skillID = dbQuery.GetInt32(dbQuery.GetOrdinal("skill_id"));
            skillInfo.minorSkillID = dbQuery.GetInt32(dbQuery.GetOrdinal("minor_skill_id"));
			skillInfo.characterID = dbQuery.GetInt32(dbQuery.GetOrdinal("character_id"));
		    skillInfo.weaponID = dbQuery.GetInt32(dbQuery.GetOrdinal("weapon_id"));
			
		    skillInfo.tooltip = dbQuery.GetString(dbQuery.GetOrdinal("get_weapon_tooltip"));
		    skillInfo.skillName = dbQuery.GetString(dbQuery.GetOrdinal("skill_name"));
		    skillInfo.skillIconName = dbQuery.GetString(dbQuery.GetOrdinal("skill_icon_name"));
		    skillInfo.skillTooltip = dbQuery.GetString(dbQuery.GetOrdinal("skill_tooltip"));
			
		    skillInfo.characterName = dbQuery.GetString(dbQuery.GetOrdinal("character_name"));
		    skillInfo.weaponName = dbQuery.GetString(dbQuery.GetOrdinal("weapon_name"));
		    skillInfo.weaponIconName = dbQuery.GetString(dbQuery.GetOrdinal("weapon_icon_name"));
		    skillInfo.characterIcon = dbQuery.GetString(dbQuery.GetOrdinal("character_icon_name"));
			
			// Composite key of character id and weapon id, built by the same call as in the
			// two-argument lookup below so the keys match.
			string key = GString.Append( "{0}_{1}", skillInfo.characterID, skillInfo.weaponID );
			this.m_SpecifyWeaponSkill_Dic.Add(key, skillInfo);
			this.m_SpecifyWeaponSkill_WeaponID_Dic.Add(skillInfo.weaponID, skillInfo);
		}
		
		dbQuery.Close();
	}
	
	public SpecifyWeaponSkillInfo GetSpecifyWeaponSkillInfo( int iWeaponID )
	{
		if (!this.m_SpecifyWeaponSkill_WeaponID_Dic.ContainsKey(iWeaponID))
		{
			return null;
		}
		
		return this.m_SpecifyWeaponSkill_WeaponID_Dic[iWeaponID];
	}
	public SpecifyWeaponSkillInfo GetSpecifyWeaponSkillInfo( int iCharacterID, int iWeaponID )
	{
		string key = GString.Append( "{0}_{1}", iCharacterID, iWeaponID );
		if (!this.m_SpecifyWeaponSkill_Dic.ContainsKey(key))
		{
			return null;
		}
		
		return this.m_SpecifyWeaponSkill_Dic[key];
	}
	

	public int itemCount
	{
		get
		{
			return this.m_EquipInvenList.Count;
		}
	}
    public int capacity
    {
        get
        {
            return this.m_iCapacity;
        }
    }

    /// <summary>
    /// Stores the new capacity and refreshes the inventory screen's label only if that screen
    /// exists and is active.
    /// </summary>
    public void UpdateCapacity( int iCapacity )
    {
        this.m_iCapacity = iCapacity;

        if( MonoSingleton<UI_Inventory_Main>.isCreated )
        {
            if( MonoSingleton<UI_Inventory_Main>.instance.gameObject.activeSelf )
            {
                MonoSingleton<UI_Inventory_Main>.instance.UpdateCapacityLabel( this.m_iCapacity );
            }
        }
    }
	
	public List< IEquip > inven{
		get{
			return this.m_EquipInvenList;
		}
	}
	
	public Dictionary<int, IEquip > indexInven{
		get{
			return this.m_EquipIndex_Dic;
		}
	}

    /// <summary>
    /// The index must be new, since a repeat makes the dictionary Add throw. The piece is parented
    /// under this object, so it is kept across scene loads along with the inventory.
    /// </summary>
    public IEquip CreateEquipment(int item_id, int level, int exp, int effect, int index)
    {
        IEquip Equip = null;
        Equip = Singleton<DDGameDataParser>.instance.CreateEquipment(item_id, level, exp, effect, index);
        this.m_EquipInvenList.Add(Equip);
        this.m_EquipIndex_Dic.Add(index, Equip);
        Equip.transform.parent = this.transform;
        return Equip;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown index. The piece is unmounted before it leaves
    /// both collections and is destroyed.
    /// </summary>
    public void DeleteEquip( int iIndex )
    {
        IEquip equip = this.m_EquipIndex_Dic[ iIndex ];
        equip.UnMount();
		this.m_EquipIndex_Dic.Remove( iIndex );
        this.m_EquipInvenList.Remove( equip );
        Destroy( (Component)equip );
    }
	/// <summary>
	/// Like DeleteEquip, but records the piece's list position first so UpgradeEquip can put the
	/// replacement there.
	/// </summary>
	private void DeleteEquip_ForChange( int iIndex )
	{
		IEquip equip = this.m_EquipIndex_Dic[ iIndex ];
        equip.UnMount();
		this.m_EquipIndex_Dic.Remove( iIndex );
		this.m_iDeletedEquipIndex = this.m_EquipInvenList.IndexOf( equip );
        this.m_EquipInvenList.Remove( equip );
        Destroy( (Component)equip );
	}
	
	/// <summary>
	/// An enchant's or a compose's result: the materials other than the target are deleted (their
	/// icons kept in m_MaterialEquipList for the forging scene), and the target becomes iItemID at
	/// iLevel and iExp under its own key, list place, effect and wearer; the new piece is
	/// m_UpgradeEquip.
	/// </summary>
	public void UpgradeEquip( IEquip target, List<IEquip> materials, int iItemID, int iLevel, int iExp )
	{
		this.m_MaterialEquipList = new Button_Item_Info[ materials.Count ];
		for( int i = 0; i < materials.Count; i++ )
		{
			IEquip material = materials[ i ];
			this.m_MaterialEquipList[ i ].grade = material.m_EquipInfo.grade;
			this.m_MaterialEquipList[ i ].level = material.m_iLevel;
			this.m_MaterialEquipList[ i ].iconPath = material.m_EquipInfo.iconName;
			this.m_MaterialEquipList[ i ].itemName = material.m_EquipInfo.name;
			this.m_MaterialEquipList[ i ].item_id = material.m_EquipInfo.id;
			this.m_MaterialEquipList[ i ].equipIndex = material.m_EquipInfo.index;
			this.m_MaterialEquipList[ i ].equipClass = material.m_EquipInfo.equipClass;
			// The target is only recorded here; it is replaced below rather than deleted.
			if( material != target )
				this.DeleteEquip( material.m_EquipInfo.index );
		}

		// Wearer, key and effect are read before the old piece is unmounted and destroyed.
		DDPlayerCharacter character = target.mountCharacter;
		int iIndex = target.m_EquipInfo.index;
		// 0 when the piece has no ability.
		int iEffectID = target.m_Ability == null ? 0 : target.m_Ability.m_AbilityInfo.id;
		// Removing the key first lets CreateEquipment reuse the same index without a duplicate-key
		// error.
		this.DeleteEquip_ForChange( iIndex );

		this.m_UpgradeEquip = this.CreateEquipment( iItemID, iLevel, iExp, iEffectID, iIndex );
		// CreateEquipment appends at the end, so the new piece is moved back to the old position.
		// Example: list [A, B, T, C] with materials B and T. B is deleted, giving [A, T, C], and
		// T's position 1 is recorded. The new piece N is appended and then moved, giving [A, N,
		// C].
		this.m_EquipInvenList.Remove( this.m_UpgradeEquip );
		this.m_EquipInvenList.Insert( this.m_iDeletedEquipIndex, this.m_UpgradeEquip );
		// Re-mounts only when the old piece was worn.
		if( character != null )
			this.m_UpgradeEquip.Mount( character );
	}

	public bool CheckCanDeleteItem( IEquip _Item )
	{
		// Non-weapon parts can always be deleted.
		if (!(_Item.m_EquipInfo.part == DDEQUIPPART_.WEAPON_))
		{
			return true;
		}
		bool result = false;
		int valueCount = 0;
		
		// Counts weapons of the same class in the inventory, the item itself included when it is
		// in the list. Two such weapons give 2 and allow deletion, while a lone one gives 1 and
		// blocks it.
		foreach( IEquip _Equip in this.m_EquipInvenList )
		{
			if( _Equip.m_EquipInfo.equipClass.Equals( _Item.m_EquipInfo.equipClass ) && _Equip.m_EquipInfo.part.Equals( _Item.m_EquipInfo.part ) )
			{
				valueCount++;
			}
		}
		if (valueCount > 1)
		{
			result = true;
		}
		
		return result;
	}
}
