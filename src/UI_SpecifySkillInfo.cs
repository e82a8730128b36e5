/*
 * Shows a popup with a weapon skill's name, icon and tooltip for a character, and reveals m_PowSpr
 * only when the skill's ID differs from the character's weaponSkillNumber. UpdateSpecifySkillInfo
 * also activates the popup; Close hides it.
 */
using UnityEngine;

public class UI_SpecifySkillInfo : MonoSingleton<UI_SpecifySkillInfo>
{
    public UILabel m_SkillNameLabel;
    public UILabel m_RageCostLabel;
    public UILabel m_SkillTooltipLabel;
    public UISprite m_SKillIconSprite;

    public GameObject m_PowSpr;

    public void UpdateSpecifySkillInfo(Ability_WeaponSkill ability, DDPlayerCharacter character)
    {
        gameObject.SetActive(true);

        bool SameSkill = character.m_CharacterInfo.weaponSkillNumber == ability.m_AbilityInfo.id;
        m_PowSpr.gameObject.SetActive(!SameSkill);
        m_SkillNameLabel.text = ability.m_AbilityInfo.charName;
        m_SKillIconSprite.spriteName = ability.m_AbilityInfo.iconSpriteName;
        m_SkillTooltipLabel.text = ability.m_AbilityInfo.toolTip;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
