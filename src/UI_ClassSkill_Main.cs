// The game's own UI_ClassSkill_Main (missing from the first commit), written from its callers: the
// class-skill window beside the equip screen. It shows the shown character's class skills in step
// order, each one locked until the character's class-skill step reaches it; the equip screen hides
// it while the inventory is open.
using UnityEngine;

public class UI_ClassSkill_Main : MonoSingleton<UI_ClassSkill_Main>
{
	public UISprite[] m_SkillIconList = new UISprite[12];
	public GameObject[] m_LockList = new GameObject[12];

	public void UpdateSkillWindow(DDPlayerCharacter character)
	{
		for( int i = 0; i < m_SkillIconList.Length; i++ )
		{
			DDAbility skill = character.m_ClassSkillList[i];
			m_SkillIconList[i].spriteName = skill != null ? skill.m_AbilityInfo.iconSpriteName : string.Empty;

			// Steps are 1-based: step 3 unlocks the first three skills.
			m_LockList[i].SetActive(character.m_iClassSkillStep < i + 1);
		}
	}
}
