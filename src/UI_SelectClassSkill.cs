// The game's own UI_SelectClassSkill (missing from the first commit), written from its callers:
// the character info window's class-skill picker. Class skills come in groups of four steps, one
// group per pick slot (slot i holds steps i*4+1 to i*4+4, as UI_CharacterEquip.UpdateClassSkill
// opens them); a learned skill (step up to the character's class-skill step) can be picked for its
// slot, which DDPlayerCharacter.ActiveClassSkill applies.
using UnityEngine;

public class UI_SelectClassSkill : MonoBehaviour
{
	public UISprite[] m_SkillIconList = new UISprite[12];
	public GameObject[] m_LockList = new GameObject[12];
	public GameObject[] m_SelectList = new GameObject[12];

	DDPlayerCharacter m_Character;

	public void UpdateSkillWindow(DDPlayerCharacter character)
	{
		m_Character = character;

		for( int i = 0; i < m_SkillIconList.Length; i++ )
		{
			int iStep = i + 1;
			DDAbility skill = character.m_ClassSkillList[i];

			m_SkillIconList[i].spriteName = skill != null ? skill.m_AbilityInfo.iconSpriteName : string.Empty;
			m_LockList[i].SetActive(iStep > character.m_iClassSkillStep);
			m_SelectList[i].SetActive(character.m_iActiveClassSkillNumber[i / 4] == iStep);
		}
	}

	/// <summary>
	/// Picks the skill of a step for its slot; picking the slot's current skill again clears the
	/// slot. A step not learned yet does nothing.
	/// </summary>
	public void SelectSkill(int iStep)
	{
		if( iStep < 1 || iStep > m_Character.m_iClassSkillStep )
			return;

		int iPickStep = (iStep - 1) / 4;
		m_Character.ActiveClassSkill(m_Character.m_iActiveClassSkillNumber[iPickStep] == iStep ? 0 : iStep, iPickStep);

		UpdateSkillWindow(m_Character);
	}
}
