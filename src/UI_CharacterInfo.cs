/*
 * Singleton detail panel for one character. UpdateInfo releases the focus camera from the previous
 * character. It then points Focus3DCamera at the new one with a fixed local pose, hands it to the
 * drag control, fills the grade, level, stats and skill widgets, and animates the experience
 * slider. When the panel is disabled, the camera is released and the character cleared.
 * ChangeLayer moves a character, its weapon and any sub weapon onto a named layer.
 */
using UnityEngine;

public class UI_CharacterInfo : MonoSingleton<UI_CharacterInfo>
{
    #region UI
    public UISprite m_SelectSkillSprite;
    public UISprite[] m_GradeStarSprList;

    public UILabel m_LevelLabel;
    public UILabel m_MaxLevelLabel;
    public UILabel m_AliasLabel;
    public UILabel m_NameLabel;

    public UILabel m_HpLabel;
    public UILabel m_AddHpLabel;
    public UILabel m_AttLabel;
    public UILabel m_AddAttLabel;
    public UILabel m_SkillAttLabel;
    public UILabel m_AddSkillAttLabel;
    public UILabel m_RecoveryLabel;
    public UILabel m_AddRecoveryLabel;

    public UISprite m_SkillSpr;
    public UISprite m_AbilitySpr;

    public UILabel m_SkillToolTip;
    public UILabel m_AbilityToolTip;

    public UISlider m_ExpSlider;
    #endregion

    /// <summary>
    /// Null means no character holds the focus camera, so _DisableCam does nothing.
    /// </summary>
    private DDPlayerCharacter m_Character = null;

    #region Focus Camera
    public Camera m_FocusCamera;
    public Lobby_DragCharacter m_DragCharacter;

    /// <summary>
    /// The camera pose is fixed relative to the focused character's transform.
    /// </summary>
    private Vector3 m_vFocusCamLocalPos = new Vector3(-0.5855476f, 0.7264016f, 3.643538f);
    private Quaternion m_qtFocusCamLocalRotate = Quaternion.Euler(new Vector3(17.59288f, 180f, 0f));
    #endregion

    public void OpenSelectSkill()
    {
        GetComponent<UI_SelectClassSkill>().UpdateSkillWindow(m_Character);
    }

    private void OnDisable()
    {
        // Runs before m_Character is cleared because _DisableCam needs the character to decide on
        // party membership.
        _DisableCam();

        m_Character = null;
    }

    #region Set Campaign Camera
    private void _DisableCam()
    {
        if (m_Character == null)
            return;

        bool IsInParty = false;

        for (int i = 0; i < MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count; i++)
        {
            if (MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i] == m_Character.m_iCharID)
            {
                IsInParty = true;
                break;
            }
        }

        // Tells the camera whether the released character belongs to the party.
        Focus3DCamera.instance.DisableCamera(IsInParty);
    }

    private void _SetUpFocusCam()
    {
        Focus3DCamera.instance.FocusTarget(m_Character.transform, m_vFocusCamLocalPos, m_qtFocusCamLocalRotate);
    }

    /// <summary>
    /// Sets the layer on every child transform, then on the weapon, and on the sub weapon when one
    /// exists.
    /// </summary>
    public static void ChangeLayer(DDPlayerCharacter target, string strLayerName)
    {
        int targetLayer = LayerMask.NameToLayer(strLayerName);

        Transform[] AllTransform = target.GetComponentsInChildren<Transform>();
        foreach (Transform tr in AllTransform)
        {
            tr.gameObject.layer = targetLayer;
        }

        target.m_EquipSystem.m_Weapon.gameObject.layer = targetLayer;

        if (target.m_EquipSystem.m_Weapon.m_subWeapon != null)
            target.m_EquipSystem.m_Weapon.m_subWeapon.layer = targetLayer;
    }
    #endregion

    public void UpdateInfo(DDPlayerCharacter target)
    {
        // Releases the camera from the previously shown character before switching to the new one.
        _DisableCam();

        m_Character = target;
        _SetUpFocusCam();

        m_DragCharacter.SetCharacter(target);

        for (int i = 0; i < m_GradeStarSprList.Length; i++)
        {
            m_GradeStarSprList[i].gameObject.SetActive(i < (int)m_Character.m_CharacterInfo.grade);
        }

        m_LevelLabel.text = m_Character.m_iLevel.ToString();

        m_MaxLevelLabel.text = GString.Append("/{0}", Singleton<DDGameDataParser>.instance.GetCharacterMaxLevel((int)m_Character.m_CharacterInfo.grade));

        m_AliasLabel.text = m_Character.m_CharacterInfo.alias;
        m_NameLabel.text = m_Character.m_CharacterInfo.name;

        m_HpLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Hp).ToString();
        int hpUpValue = m_Character.GetFinalStat(DDSTAT_.Hp) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Hp);
        m_AddHpLabel.text = hpUpValue == 0 ? string.Empty : GString.Append("+{0}", hpUpValue);

        m_AttLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.MeleeAttack).ToString();
        int attUpValue = m_Character.GetFinalStat(DDSTAT_.MeleeAttack) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.MeleeAttack);
        m_AddAttLabel.text = attUpValue == 0 ? string.Empty : GString.Append("+{0}", attUpValue);

        m_SkillAttLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.SkillAttack).ToString();
        int skillAttUpValue = m_Character.GetFinalStat(DDSTAT_.SkillAttack) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.SkillAttack);
        m_AddSkillAttLabel.text = skillAttUpValue == 0 ? string.Empty : GString.Append("+{0}", skillAttUpValue);

        m_RecoveryLabel.text = m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Recovery).ToString();
        int recoveryValue = m_Character.GetFinalStat(DDSTAT_.Recovery) - m_Character.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Recovery);
        m_AddRecoveryLabel.text = recoveryValue == 0 ? string.Empty : GString.Append("+{0}", recoveryValue);

        if (m_Character.m_Skill != null)
        {
            m_SkillSpr.gameObject.SetActive(true);
            m_SkillToolTip.gameObject.SetActive(true);

            m_SkillSpr.spriteName = m_Character.m_Skill.m_AbilityInfo.iconSpriteName;
            m_SkillToolTip.text = GString.Append(m_Character.m_Skill.m_AbilityInfo.toolTip, m_Character.m_Skill.m_AbilityInfo.statValue);
        }
        else
        {
            m_SkillToolTip.gameObject.SetActive(false);
            m_SkillSpr.gameObject.SetActive(false);
        }

        if (m_Character.m_SpecifyWeaponSkill != null)
        {
            m_AbilitySpr.gameObject.SetActive(true);

            m_AbilitySpr.spriteName = m_Character.m_SpecifyWeaponSkill.m_AbilityInfo.iconSpriteName;
            m_AbilityToolTip.text = GString.Append(m_Character.m_SpecifyWeaponSkill.m_AbilityInfo.toolTip, m_Character.m_SpecifyWeaponSkill.m_AbilityInfo.statValue);
            m_AbilityToolTip.gameObject.SetActive(true);
        }
        else if (m_Character.m_CharacterInfo.weaponSkillNumber != 0)
        {
            SQLiteQuery specifySkillInfo = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Skill_SkillList WHERE skill_id = {0}", m_Character.m_CharacterInfo.weaponSkillNumber));
            specifySkillInfo.Step();

            // Here both the sprite and the tooltip are turned back on, so a character shown after
            // one without a skill still displays them.
            m_AbilitySpr.gameObject.SetActive(true);
            m_AbilitySpr.spriteName = specifySkillInfo.GetString(specifySkillInfo.GetOrdinal("icon_sprite_name"));
            m_AbilityToolTip.text = specifySkillInfo.GetString(specifySkillInfo.GetOrdinal("tooltip"));
            m_AbilityToolTip.gameObject.SetActive(true);

            specifySkillInfo.Close();
        }
        else
        {
            m_AbilityToolTip.gameObject.SetActive(false);
            m_AbilitySpr.gameObject.SetActive(false);
        }

        float curExpPoint = m_Character.m_iExp;
        float maxExpPoint = m_Character.m_iRequireExp;
        float lastExpPoint = m_Character.m_iLastReqExp;

        // 현재레벨 경험치 - 전에레벨 경험치 = 증가량
        // 다음레벨 경험치 - 전에레벨 경험치 = 레벨업에 필요한 경험치

        curExpPoint -= lastExpPoint;
        // Progress is measured within the current level. For example, last 100, current 150 and
        // required 300 give 50 / 200 = 0.25.
        maxExpPoint -= lastExpPoint;
        float percentageValue = curExpPoint / maxExpPoint;
        // With no experience gained in the level, the fraction is forced to 0, which also covers
        // the case where the divisor is 0.
        if (curExpPoint == 0)
            percentageValue = 0.0f;
        m_ExpSlider.SmoothUp(percentageValue, 0.3f,0.5f,0f);   
    }
}
