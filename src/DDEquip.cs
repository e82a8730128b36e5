using UnityEngine;

// The game's own DDEquip (missing from the first commit), written from its callers: a piece of
// equipment on its prefab. DDGameDataParser fills its item data, level and exp from the database;
// Mount puts it in its part's slot of a character's DDCharEquipSystem (taking off what was there),
// adds its ability to the character and rebuilds the character's stats, and UnMount undoes that.
public class DDEquip : MonoBehaviour, IEquip
{
	[field: SerializeField] public DDEquipInfo m_EquipInfo { get; set; } = new DDEquipInfo(true);
	[field: SerializeField] public int m_iLevel { get; set; } = 1;
	[field: SerializeField] public int m_iExp { get; set; }
	// Exp at which the next level and the current one start.
	[field: SerializeField] public int m_iReqExp { get; set; }
	[field: SerializeField] public int m_iLastReqExp { get; set; }
	// Price of one enchant material for this piece, paid in m_UpgradeCurrency.
	[field: SerializeField] public int m_iUseCoin { get; set; }
	[field: SerializeField] public CurrencyType m_UpgradeCurrency { get; set; } = CurrencyType.Gold;
	[field: SerializeField] public bool m_bNewItem { get; set; }
	[field: SerializeField] public DDAbility m_Ability { get; set; }
	public SetEquipInfo m_SetEquipInfo { get; set; }

	public DDPlayerCharacter mountCharacter { get; private set; }

	public bool isMaxLevel
	{
		get { return m_iLevel >= Singleton<DDGameDataParser>.instance.GetItemMaxLevel(m_EquipInfo.grade); }
	}

	public void Mount(DDPlayerCharacter character)
	{
		if (mountCharacter != null)
		{
			UnMount();
		}

		character.m_EquipSystem.SetEquip(this, character);
		mountCharacter = character;

		transform.parent = character.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		if (m_Ability != null)
		{
			m_Ability.m_Player = character;
			character.SetSkill(m_Ability);
		}

		character.m_EquipSystem.UpdateSetAbility();
		character.UpdateStats_OnlyCharacter();
	}

	/// <summary>
	/// Does nothing on a piece that nobody wears.
	/// </summary>
	public void UnMount()
	{
		if (mountCharacter == null)
		{
			return;
		}

		DDPlayerCharacter character = mountCharacter;
		mountCharacter = null;

		character.m_EquipSystem.RemoveEquip(this);
		transform.parent = null;

		if (m_Ability != null)
		{
			character.RemoveSkill(m_Ability);
		}

		character.m_EquipSystem.UpdateSetAbility();
		character.UpdateStats_OnlyCharacter();
	}

	/// <summary>
	/// Common pieces fit every class; the others only their own.
	/// </summary>
	public bool CheckClass(DDPlayerCharacter character)
	{
		return m_EquipInfo.equipClass == DDCHARACTERCLASS_.COMMON_ || m_EquipInfo.equipClass == character.m_Class;
	}

	/// <summary>
	/// Progress within the current level, 0 to 1, and 1 at max level: thresholds 100 and 300 with
	/// 150 exp give 0.25.
	/// </summary>
	public float GetExpValue()
	{
		if (isMaxLevel)
		{
			return 1f;
		}

		float fExp = m_iExp - m_iLastReqExp;
		float fReqExp = m_iReqExp - m_iLastReqExp;

		if (fReqExp <= 0.01f)
		{
			fReqExp = m_iReqExp;
		}

		return fExp / fReqExp;
	}

	public int GetMaxSetEquipCount()
	{
		return m_SetEquipInfo == null ? 0 : m_SetEquipInfo.maxSetEquip;
	}

	/// <summary>
	/// Pieces of this piece's set that its wearer has on, this one included; 0 when unworn or not
	/// in a set.
	/// </summary>
	public int GetCharacter_Mount_SetEquipCount()
	{
		if (mountCharacter == null || m_SetEquipInfo == null)
		{
			return 0;
		}

		return mountCharacter.m_EquipSystem.GetSetEquipCount(m_EquipInfo.setID);
	}
}
