using UnityEngine;

// The game's own DDCharEquipSystem (missing from the first commit), written from its callers: a
// character's worn equipment, one slot per part. It adds the pieces' stats to the character's
// stats, keeps the set bonus ability while a whole set is worn, holds the weapon skill the gear
// gives (m_SpecifyWeaponAbility), and gives a character without a weapon its default one for a run.
[System.Serializable]
public class DDCharEquipSystem
{
	DDPlayerCharacter m_Owner;

	public IEquip m_Head;
	public IEquip m_Body;
	public IEquip m_Face;
	public DDWeapon m_Weapon;

	// The worn body piece, which the equip preview hides while it shows a head piece.
	public Transform m_BodyObject;

	public DDAbility m_SetAbility;
	public DDAbility m_SpecifyWeaponAbility;

	int m_iActiveSetID = 0;
	IEquip m_DefaultWeapon;

	public void Init(DDPlayerCharacter owner)
	{
		m_Owner = owner;
	}

	IEquip _GetEquip(DDEQUIPPART_ part)
	{
		switch (part)
		{
			case DDEQUIPPART_.HEAD_:
				return m_Head;
			case DDEQUIPPART_.BODY_:
				return m_Body;
			case DDEQUIPPART_.FACE_:
				return m_Face;
			case DDEQUIPPART_.WEAPON_:
				return m_Weapon;
		}
		return null;
	}

	/// <summary>
	/// Puts a piece in its part's slot; the piece already there is taken off first.
	/// </summary>
	public void SetEquip(IEquip equip, DDPlayerCharacter owner)
	{
		m_Owner = owner;

		IEquip old = _GetEquip(equip.m_EquipInfo.part);
		if (old != null && old != equip)
		{
			old.UnMount();
		}

		switch (equip.m_EquipInfo.part)
		{
			case DDEQUIPPART_.HEAD_:
				m_Head = equip;
				break;
			case DDEQUIPPART_.BODY_:
				m_Body = equip;
				m_BodyObject = equip.transform;
				break;
			case DDEQUIPPART_.FACE_:
				m_Face = equip;
				break;
			case DDEQUIPPART_.WEAPON_:
				m_Weapon = equip as DDWeapon;
				break;
		}
	}

	public void RemoveEquip(IEquip equip)
	{
		if (m_Head == equip)
		{
			m_Head = null;
		}
		if (m_Body == equip)
		{
			m_Body = null;
			m_BodyObject = null;
		}
		if (m_Face == equip)
		{
			m_Face = null;
		}
		if (m_Weapon == equip)
		{
			m_Weapon = null;
		}
	}

	/// <summary>
	/// Adds the Hp, MeleeAttack and SkillAttack of every worn piece to the character's stats
	/// (DDEQUIPSTAT_ and DDSTAT_ share those three numbers), and the buffs of the pieces' abilities.
	/// The character rebuilds its stats and buffs from scratch first, so nothing counts twice.
	/// </summary>
	public void AddStat()
	{
		IEquip[] worn = new IEquip[] { m_Head, m_Body, m_Face, m_Weapon };
		for (int i = 0; i < worn.Length; i++)
		{
			if (worn[i] == null)
			{
				continue;
			}

			for (int iStat = 0; iStat < (int)DDEQUIPSTAT_.STATS_MAX_; iStat++)
			{
				m_Owner.m_CharacterInfo.stats.AddStat((DDSTAT_)iStat, worn[i].m_EquipInfo.stats.GetStat((DDEQUIPSTAT_)iStat));
			}

			if (worn[i].m_Ability != null)
			{
				worn[i].m_Ability.ApplyAbilityStat();
			}
		}
	}

	public int GetSetEquipCount(int iSetID)
	{
		if (iSetID == 0)
		{
			return 0;
		}

		int iCount = 0;
		IEquip[] worn = new IEquip[] { m_Head, m_Body, m_Face, m_Weapon };
		for (int i = 0; i < worn.Length; i++)
		{
			if (worn[i] != null && worn[i].m_EquipInfo.setID == iSetID)
			{
				iCount++;
			}
		}
		return iCount;
	}

	/// <summary>
	/// Gives the character its set's skill while all the set's pieces are worn, and takes it away
	/// when one comes off.
	/// </summary>
	public void UpdateSetAbility()
	{
		SetEquipInfo activeSet = null;
		IEquip[] worn = new IEquip[] { m_Head, m_Body, m_Face, m_Weapon };
		for (int i = 0; i < worn.Length; i++)
		{
			if (worn[i] == null || worn[i].m_SetEquipInfo == null)
			{
				continue;
			}

			if (GetSetEquipCount(worn[i].m_SetEquipInfo.setID) >= worn[i].m_SetEquipInfo.maxSetEquip)
			{
				activeSet = worn[i].m_SetEquipInfo;
				break;
			}
		}

		int iSetID = activeSet == null ? 0 : activeSet.setID;
		if (iSetID == m_iActiveSetID)
		{
			return;
		}

		if (m_SetAbility != null)
		{
			m_Owner.RemoveSkill(m_SetAbility);
			Object.Destroy(m_SetAbility.gameObject);
			m_SetAbility = null;
		}

		m_iActiveSetID = iSetID;

		if (activeSet != null)
		{
			m_SetAbility = Singleton<DDGameDataParser>.instance.CreateAbility(activeSet.skillID, activeSet.abilityGrade);
			m_SetAbility.transform.parent = m_Owner.transform;
			m_SetAbility.m_Player = m_Owner;
			m_Owner.SetSkill(m_SetAbility);
		}
	}

	/// <summary>
	/// A character going into a run without a weapon wears its class's default weapon (the
	/// character's weaponNumber) until DestroyDefaultWeapon.
	/// </summary>
	public void CreateDefaultWeapon()
	{
		if (m_Weapon != null)
		{
			return;
		}

		m_DefaultWeapon = Singleton<DDGameDataParser>.instance.CreateEquipment(m_Owner.m_CharacterInfo.weaponNumber, 1, 0, 0, -1);
		m_DefaultWeapon.Mount(m_Owner);
	}

	public void DestroyDefaultWeapon()
	{
		if (m_DefaultWeapon == null)
		{
			return;
		}

		m_DefaultWeapon.UnMount();
		Object.Destroy(m_DefaultWeapon.gameObject);
		m_DefaultWeapon = null;
	}
}
