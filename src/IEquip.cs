using UnityEngine;

/// <summary>
/// A piece of equipment (DDEquip and its kinds are MonoBehaviours). It carries its item data
/// (m_EquipInfo), level and exp, its ability and set, the character wearing it, and mounts on or
/// comes off a character. st_iMaxGrade is the highest grade (grades run 1 to 6).
/// </summary>
public interface IEquip
{
	const int st_iMaxGrade = 6;

	GameObject gameObject { get; }
	Transform transform { get; }

	DDEquipInfo m_EquipInfo { get; }
	int m_iLevel { get; }
	int m_iExp { get; }
	int m_iReqExp { get; }
	int m_iLastReqExp { get; }
	int m_iUseCoin { get; }
	CurrencyType m_UpgradeCurrency { get; }
	bool m_bNewItem { get; set; }
	DDAbility m_Ability { get; }
	SetEquipInfo m_SetEquipInfo { get; }

	DDPlayerCharacter mountCharacter { get; }
	bool isMaxLevel { get; }

	void Mount(DDPlayerCharacter character);
	void UnMount();
	bool CheckClass(DDPlayerCharacter character);
	float GetExpValue();
	int GetMaxSetEquipCount();
	int GetCharacter_Mount_SetEquipCount();
}
