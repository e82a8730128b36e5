/*
 * Drives the unique-skill gauge for the controlled character. ChangeSkillGage hides the gauge with
 * an animation if it is showing and switches m_TargetPlayer. When that character has a weapon
 * skill with a nonzero skill type, it sets the icon and shows the gauge again. UpdateGage turns
 * skillGage over maxSkillGage into the fill amount and plays add, full and used animations as the
 * fill crosses thresholds. When the gauge is full it swaps to the optional UserIcon and SkIcon
 * views. On stages 1 and 2 it triples the rate and may start the skill tutorial through
 * UIResumeGame_Skill, which pauses the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;

public class UI_SkillGage : MonoSingleton<UI_SkillGage>
{
    public UISprite m_UniqueSkillIcon;
    public UISprite m_SkillShadowIcon;
    public UISprite m_Gage;
    public UISprite UserIcon;
    public GameObject skillButton;
    public UISprite SkIcon;

    /// <summary>
    /// Assigned only inside _ChangeSkillGage; UpdateGage returns early until it has been set.
    /// </summary>
    DDPlayerCharacter m_TargetPlayer;
        
    /// <summary>
    /// True while the gauge is hidden. It starts true so the first change shows the gauge without
    /// playing a hide animation first.
    /// </summary>
    bool              m_bHide = true;

    /// <summary>
    /// Partly transparent white, used for the shadow icon while a TutorialManager exists.
    /// </summary>
    Color m_TutorialActiveColor = new Color(1.0f, 1.0f, 1.0f, 0.6f);

    void Start()
    {
        // UserIcon and SkIcon are optional. Both start hidden, and UpdateGage shows them only when
        // the gauge is full.
        if (UserIcon != null)
        {
            UserIcon.gameObject.SetActive(false);
        }
        if (SkIcon != null)
        {
            SkIcon.gameObject.SetActive(false);
        }

        ChangeSkillGage(DDPartySystem.system.activeCharacter);
    }
    
    public void ChangeSkillGage(DDPlayerCharacter player)
    {
        // StartCoroutine needs an active object, so a change requested while inactive is dropped
        // and m_TargetPlayer keeps its old value.
        if (!gameObject.activeSelf)
            return;

        StartCoroutine(_ChangeSkillGage(player));
    }

    IEnumerator _ChangeSkillGage(DDPlayerCharacter player)
    {
        if (!m_bHide)
        {
            animation.Play("HideSkillGage");
            yield return new WaitForSeconds(animation["HideSkillGage"].length);
            m_bHide = true;
        }

        m_TargetPlayer = player;
        // The running icon clip is stopped before the early exits below. The target is switched
        // even when those exits leave the gauge hidden.
        m_UniqueSkillIcon.animation.Stop();

        if (null == m_TargetPlayer.m_SpecifyWeaponSkill)
            yield break;
            
        if (m_TargetPlayer.m_SpecifyWeaponSkill.m_AbilityInfo.skillTypeID == 0)
            yield break;

        yield return new WaitForSeconds(0.2f);

        if (UserIcon != null)
        {
            // The chained assignment gives UserIcon and the main icon the same sprite.
            UserIcon.spriteName = m_UniqueSkillIcon.spriteName = m_TargetPlayer.m_SpecifyWeaponSkill.m_AbilityInfo.iconSpriteName;
        }
        else
        {
            m_UniqueSkillIcon.spriteName = m_TargetPlayer.m_SpecifyWeaponSkill.m_AbilityInfo.iconSpriteName;
        }

        UpdateGage();
        animation.Play("ShowSkillGage");

        m_bHide = false;

        // If the gauge is already full, the shadow overlay is cleared and ShowSkillOn is called
        // right away, without waiting for the next UpdateGage.
        if (m_TargetPlayer.skillGage == m_TargetPlayer.maxSkillGage)
        {
            m_SkillShadowIcon.color = Color.clear;
            MonoSingleton<DDGameManager>.instance.ShowSkillOn();
        }
        else if (MonoSingleton<TutorialManager>.isCreated)
             m_SkillShadowIcon.color = m_TutorialActiveColor;
        else
            m_SkillShadowIcon.color = Color.white;
    }
		
	public void UpdateGage()
    {
        if (!gameObject.activeSelf || null == m_TargetPlayer)
            return;

        if (null == m_TargetPlayer.m_SpecifyWeaponSkill)
            return;

        if (m_TargetPlayer.m_SpecifyWeaponSkill.m_AbilityInfo.skillTypeID == 0)
            return;


        // The float cast makes the division fractional. For example, 30 of 100 gives 0.3, and on
        // stages 1 and 2 this is tripled to 0.9.
        float fGageRate = (float)m_TargetPlayer.skillGage;
        fGageRate /= m_TargetPlayer.maxSkillGage;

        //튜토리얼 게이지 3배 증폭
        if (MonoSingleton<DDGame>.instance.m_iStageID == 1 || MonoSingleton<DDGame>.instance.m_iStageID == 2)
            fGageRate *= 3.0f;


        // A drop plays nothing. A rise that stays below full plays AddSkillGage, and a rise to
        // full is handled by the filledUp branch below.
        if (fGageRate < m_Gage.fillAmount)
        {
            // Do Nothing
        }
        else if (fGageRate > m_Gage.fillAmount && fGageRate < 1.0f)
        {
            animation.Play("AddSkillGage");
        }

        bool filledUp = false;

        // Both flags compare against the fill left by the previous call, before it is overwritten
        // below. Each one fires only on the call that crosses: filledUp when rising to full from
        // below, skillUsed when going from full straight to exactly 0.
        if (m_Gage.fillAmount < 1.0f && fGageRate >= 1.0f)
        {
            filledUp = true;
        }

        bool skillUsed = false;
        if (m_Gage.fillAmount >= 1.0f && fGageRate == 0.0f)
        {
            skillUsed = true;
        }

        if (UserIcon != null)
        {
            // When full, UserIcon replaces the gauge and the main icon. Outside tutorials this
            // also calls UIResumeGame_Skill, which acts only when the stage and saved progress
            // match.
            if (fGageRate >= 1.0f)
            {
                UserIcon.gameObject.SetActive(true);
                m_Gage.gameObject.SetActive(false);
                m_UniqueSkillIcon.gameObject.SetActive(false);

                if (!MonoSingleton<TutorialManager>.isCreated)
                    UIResumeGame_Skill();
            }
            else
            {
                UserIcon.gameObject.SetActive(false);
                m_Gage.gameObject.SetActive(true);
                m_UniqueSkillIcon.gameObject.SetActive(true);
            }
        }

        if (SkIcon != null)
        {
            if (fGageRate >= 1.0f)
            {
                SkIcon.gameObject.SetActive(true);
            }
            else
            {
                SkIcon.gameObject.SetActive(false);
            }
        }

        if (MonoSingleton<DDGame>.instance.m_iStageID == 1 || MonoSingleton<DDGame>.instance.m_iStageID == 2)
        {
            m_Gage.fillAmount = fGageRate;
        }
        else
        {
            m_Gage.fillAmount = fGageRate;
        }

        // Only one effect is applied per call, in this priority: skill used, newly filled, already
        // full, then the shadow colour for a partly filled gauge.
        if (skillUsed)
        {
            m_UniqueSkillIcon.animation.Stop();
            m_UniqueSkillIcon.animation.Play("Icon_SkillUse");
        }
        else if (filledUp)
        {
            m_UniqueSkillIcon.animation.Stop();
            m_UniqueSkillIcon.animation.Play("Icon_SkillOn");
            MonoSingleton<DDGameManager>.instance.ShowSkillOn();
        }
        else if (m_TargetPlayer.skillGage == m_TargetPlayer.maxSkillGage)
        {
            m_SkillShadowIcon.color = Color.clear;
        }
        else if (MonoSingleton<TutorialManager>.isCreated)
            m_SkillShadowIcon.color = m_TutorialActiveColor;
        else
            m_SkillShadowIcon.color = Color.white;
    }

    /// <summary>
    /// Starts the skill tutorial story for stage 1 or stage 2. Each stage has its own task id, and
    /// the story runs only while the saved step under "NewTaskStep_" plus that id is still -1, the
    /// default when no value is stored.
    /// </summary>
    public void UIResumeGame_Skill()
    {
        //새기능 튜토리얼 1- 스토리
        int nid = (int)NEW_TASK.USER_SKILL_USE_;
        int iNewTaskProgress = PlayerPrefs.GetInt("NewTaskStep_" + nid, -1);
        if (iNewTaskProgress == -1 && MonoSingleton<DDGame>.instance.m_iStageID == 1)
        {
            // PushArg queues arguments on MainUIState and CallFunc then runs the named function,
            // so the order of the pushes is part of each call. This first call closes the new-task
            // effect for this task.
            UI.ResourceManager.MainUIState.PushArg(nid);
            UI.ResourceManager.MainUIState.PushArg(-1);
            UI.ResourceManager.MainUIState.PushArg(false);
            UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);


            GameObject pButton = MonoSingleton<NewDDGameManager>.instance.NewTaskUI_SkillButton;
            UI.ResourceManager.MainUIState.PushArg(nid);
            UI.ResourceManager.MainUIState.PushArg(0);
            UI.ResourceManager.MainUIState.PushArg((object)pButton, pButton.name);
            UI.ResourceManager.MainUIState.PushArg(string.Empty);

            // Maps UserIcon from the MainMenu_2D camera's screen space into the UI camera's world
            // space, with z zeroed, so the story can point at the icon from the UI layer.
            UICamera uicamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            Camera componentsInChildren = uicamera.camera as Camera;
            UICamera uicamera_2D = UICamera.FindCameraForLayer(LayerMask.NameToLayer("MainMenu_2D"));
            Camera componentsInChildren_2D = uicamera_2D.camera as Camera;
            Vector3 vScreen = componentsInChildren_2D.WorldToScreenPoint(UserIcon.gameObject.transform.position);
            vScreen.z = 0.0f;
            Vector3 vWorld = componentsInChildren.ScreenToWorldPoint(vScreen);
            UI.ResourceManager.MainUIState.PushArg(vWorld.x);
            UI.ResourceManager.MainUIState.PushArg(vWorld.y);
            UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));

            UI.ResourceManager.MainUIState.CallFunc("NewTask_SetNewTaskStory1_1_UserSkill", 0);

            //튜토리얼 게임 정지
            TimeController.GetController().isStop = true;
        }

        // The same sequence is repeated for the stage 2 task, with its own saved step and story
        // function.
        nid = (int)NEW_TASK.P_USER_SKILL_USE_;
        iNewTaskProgress = PlayerPrefs.GetInt("NewTaskStep_" + nid, -1);
        if (iNewTaskProgress == -1 && MonoSingleton<DDGame>.instance.m_iStageID == 2)
        {
            UI.ResourceManager.MainUIState.PushArg(nid);
            UI.ResourceManager.MainUIState.PushArg(-1);
            UI.ResourceManager.MainUIState.PushArg(false);
            UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);


            GameObject pButton = MonoSingleton<NewDDGameManager>.instance.NewTaskUI_SkillButton;
            UI.ResourceManager.MainUIState.PushArg(nid);
            UI.ResourceManager.MainUIState.PushArg(0);
            UI.ResourceManager.MainUIState.PushArg((object)pButton, pButton.name);
            UI.ResourceManager.MainUIState.PushArg(string.Empty);

            UICamera uicamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            Camera componentsInChildren = uicamera.camera as Camera;
            UICamera uicamera_2D = UICamera.FindCameraForLayer(LayerMask.NameToLayer("MainMenu_2D"));
            Camera componentsInChildren_2D = uicamera_2D.camera as Camera;
            Vector3 vScreen = componentsInChildren_2D.WorldToScreenPoint(UserIcon.gameObject.transform.position);
            vScreen.z = 0.0f;
            Vector3 vWorld = componentsInChildren.ScreenToWorldPoint(vScreen);
            UI.ResourceManager.MainUIState.PushArg(vWorld.x);
            UI.ResourceManager.MainUIState.PushArg(vWorld.y);
            UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));

            UI.ResourceManager.MainUIState.CallFunc("NewTask_SetNewTaskStory2_1_UserSkill", 0);

            //튜토리얼 게임 정지
            TimeController.GetController().isStop = true;
        }
    }

}
