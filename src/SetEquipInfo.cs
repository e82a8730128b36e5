/*
 * Data holders filled from the reference database: set-equipment rows with their set skill, and
 * weapon-specific skill rows looked up by character and weapon.
 */
using UnityEngine;

public class SetEquipInfo
{
    public int		setID;
    public int		skillID;
    public int		abilityGrade;
	public string	name;
	
	public string headName;
	public string bodyName;
	public string weaponName;
	
	public string headIcon;
	public string bodyIcon;
	public string weaponIcon;
	
	public string skillToolTip;
	public int skillStat;
	public string skillIcon;

    /// <summary>
    /// Set to 3 for every set when loaded.
    /// </summary>
    public int maxSetEquip;
}

public class SpecifyWeaponSkillInfo
{
	public int id;
    public int skillID;
    public int minorSkillID;
	public int characterID;
	public int weaponID;
	
	public string tooltip;
	public string skillName;
	public string skillIconName;
	public string skillTooltip;
	
	public string characterName;
	public string characterIcon;
	public string weaponName;
	public string weaponIconName;
}
