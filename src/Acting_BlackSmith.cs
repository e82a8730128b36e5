/*
 * Plays a blacksmith cutscene for enchanting or combining an equipment item, with the outcome
 * already decided by the caller. StartActing records the result values, swaps to the acting
 * cameras, lays out one icon per material, moves the character onto a local pivot and fades in;
 * the fade's callback starts the Act coroutine. Act strikes the hammer once per material, reveals
 * the target item and its result, then shows the OK button. ClickEndActing leads to EndActing,
 * whose fade-out callback restores the cameras, calls the stored callback and puts the character
 * back as SetCharacter found it, so each run needs StartActing before the end path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Acting_BlackSmith : MonoSingleton<Acting_BlackSmith> 
{
    /// <summary>
    /// Supplied by StartActing and called without a null check once the closing fade finishes,
    /// after the cameras are restored but while the character is still on the pivot.
    /// </summary>
    EventDelegate.Callback m_CallBack;

    /// <summary>
    /// Scene cameras switched off for the cutscene and back on at the end; m_ActCameraList is
    /// toggled the opposite way.
    /// </summary>
    public Camera[] m_CameraList;
    public Camera[] m_ActCameraList;

    /// <summary>
    /// Material icons: index i shows material i and is also the index of the matching twinkle
    /// particle, so neither array may be shorter than the material list.
    /// </summary>
    public Button_ItemIcon[] m_EquipIconList;
    public Button_ItemIcon m_TargetEquipIcon;

    /// <summary>
    /// Strikes done so far; Act keeps looping until this reaches m_iMaterialCount.
    /// </summary>
    int m_iHammerCount;
    int m_iMaterialCount;

    IEquip m_TargetEquip;

    public ParticleSystem[] m_IconTwincleParticle;
    public ParticleSystem m_MoruHitParticle;

    public Collider m_Collider;

    public AudioClip m_CelebrationSnd;
    public AudioClip m_EnchantSnd;
    public AudioClip m_Enchant2Snd;

    bool m_bEnchant;

    /// <summary>
    /// Gained exp, plus the level and exp rate from before the gain, so the slider can animate from
    /// the old state to the new one.
    /// </summary>
    int m_iGetExp;
    int m_iTargetLastLevel;
    float m_fLastExpRate;

    public GameObject m_NPC;
    public GameObject m_NPCHammer;

    /// <summary>
    /// True only from the end of Act's first 0.5 s wait until ShowTargetIcon, the window in which
    /// InputSmashHammer reacts.
    /// </summary>
    bool m_bHammerOn;

    public UIButton m_OKButton;
    /// <summary>
    /// Set on the first OK press so repeated presses cannot start the closing fade twice.
    /// </summary>
    bool m_bOKPress;

    public UILabel m_EnchantResultLabel;
    public UILabel m_EnchantExpLabel;

    public UILabel m_EquipExpLabel;
    public UISlider m_ExpSlider;

    //For 페이스북 공유자료
    public UISprite FB_COMPOSE_SHARE;
    private string str_ShareReward = string.Empty;

    #region Character

    DDPlayerCharacter m_Character;

    /// <summary>
    /// Position, rotation, parent, active flag and layer are saved by SetCharacter and written back
    /// by UnSetCharacter.
    /// </summary>
    Vector3 m_vCharLocalPos;
    Quaternion m_qtCharLocalRotate;
    Transform m_CharacterParent;

    bool m_bCharacterActivated;

    int m_iCharacterLayer;

    public Transform m_CharacterPivot;

    #endregion

    #region CheckGradeEffect

    public string m_strCongEffName = "Ef_Congratu";
    private DDEffectCaller m_CongEffCaller = new DDEffectCaller();

    protected override void Awake()
    {
        base.Awake();

        // Prepares the congratulation effect by its name; ShowTargetIcon plays it at the target
        // icon.
        m_CongEffCaller.InitEffectCaller(m_strCongEffName, EFFECTCALLTYPE_.ROOT_);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_CongEffCaller != null)
        {
            m_CongEffCaller.UnloadEffect();
        }
    }
    #endregion   

    #region Method

    public void StartActing
    (
        IEquip equip, 
        Button_Item_Info[] Materials,
        bool bEnchant,
        EventDelegate.Callback endActingFunc, int iGetExp, int iLastLevel,
        float fLastExpRate
    )
    {       
        m_fLastExpRate = fLastExpRate;
        m_iTargetLastLevel = iLastLevel;
        m_iGetExp = iGetExp;
        m_bEnchant = bEnchant;

        m_CallBack = endActingFunc;

        m_TargetEquip = equip;

        for (int i = 0; i < m_CameraList.Length; i++)
        {
            m_CameraList[i].enabled = false;
        }

        for (int i = 0; i < m_ActCameraList.Length; i++ )
        {
            m_ActCameraList[i].enabled = true;
        }

        m_Collider.enabled = true;

        // Every icon is hidden and reset to the origin first, so icons beyond this run's material
        // count stay hidden even if an earlier run showed them.
        for (int i = 0; i < m_EquipIconList.Length; i++)
        {
            m_EquipIconList[i].gameObject.SetActive(false);
            m_EquipIconList[i].transform.localPosition = Vector3.zero;
            m_EquipIconList[i].transform.localRotation = Quaternion.identity;
        }

        for (int i = 0; i < Materials.Length; i++)
        {
            m_EquipIconList[i].UpdateIcon(Materials[i]);
        }

        // Must follow the assignment of m_TargetEquip, since SetCharacter may fall back to the
        // item's mounted character.
        SetCharacter();

        m_iHammerCount = 0;
        m_iMaterialCount = Materials.Length;
        m_NPC.animation.Play("Npc_Idle");
        m_NPCHammer.SetActive(false);

        #region fadeshadow CallBACK
        // The act itself starts only from this fade's callback, EndShadowTweenActStart.
        MonoSingleton<FadeShadow>.instance.FadeIn(EndShadowTweenActStart, 0.7f);
        #endregion

        MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.ENCHANT_);
    }

    public void EndShadowTweenActStart()
    {
        m_OKButton.gameObject.SetActive(false);
        StartCoroutine(Act());
    }

    #region Action
    IEnumerator Act()
    {
        //마테리얼 아이템 들어오는 것을 기다림.

        m_bHammerOn = false;

        // Gives the material icons time to arrive before the first strike.
        yield return new WaitForSeconds(0.5f);

        m_bHammerOn = true;


        // Each strike takes 16/30 s up to the impact plus 29/30 s after it, 1.5 s in all; with
        // three materials the OK button appears after 0.5 + 3 × 1.5 + 2 = 7 s. With no materials
        // the loop is skipped and ShowTargetIcon is never called.
        while (m_iHammerCount < m_iMaterialCount)
        {
            //해머 내려찍기
            SmashHammer();

            yield return new WaitForSeconds(16 / 30.0f);

            // The impact effects index by the count before it is incremented, so strike n hits
            // icon n and particle n.
            m_EquipIconList[m_iHammerCount].animation.Play("EquipIconSmash");
            m_IconTwincleParticle[m_iHammerCount].Play();

            m_MoruHitParticle.Play();

            // Integer Random.Range excludes the upper bound, so each of the two sounds has an even
            // chance.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                SoundListener.Play2D(m_EnchantSnd);
            }
            else
            {
                SoundListener.Play2D(m_Enchant2Snd);
            }
            m_iHammerCount++;
            // The target is revealed right after the last strike, which is still followed by the
            // 29/30 s wait.
            if (m_iHammerCount == m_iMaterialCount)
            {
                ShowTargetIcon();
            }

            yield return new WaitForSeconds(29 / 30.0f);
        }

        yield return new WaitForSeconds(2.0f);

        // The guard is cleared before the button is shown so the first press is accepted.
        m_bOKPress = false;
        m_OKButton.gameObject.SetActive(true);       
    }

    public void ClickEndActing()
    {
        if (m_bOKPress)
        {
            return;
        }

        m_bOKPress = true;
        m_OKButton.gameObject.SetActive(false);
        FB_COMPOSE_SHARE.gameObject.SetActive(false);
        EndActing();
    }

    public void Gacha_Share_FB()
    {
        Dictionary<string, string> Params = new Dictionary<string, string>();

        Params["description"] = str_ShareReward;
    }



    void ShowTargetIcon()
    {
        // Ends the window for player hammer input.
        m_bHammerOn = false;

        m_TargetEquipIcon.UpdateEquip(m_TargetEquip);
        m_TargetEquipIcon.animation.Play("BlackSmithTargetShow");

        m_NPC.animation.CrossFade("Npc_Idle", 1.0f);

        SoundListener.Play2D(m_CelebrationSnd);

        // Default character animation, kept on the combine path where no tier is rolled.
        string strCharacterAni = "com_greatsuccess";

        m_ExpSlider.gameObject.SetActive(m_bEnchant);
        m_EnchantExpLabel.gameObject.SetActive(m_bEnchant);

        if (m_bEnchant)
        {
            // Range(0, 3) yields 0, 1 or 2, so the three tiers are equally likely; the roll only
            // picks the animation and label text and does not touch the item.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    strCharacterAni = "com_success";
                    m_EnchantResultLabel.text = "成功!";
                    break;
                case 1:
                    strCharacterAni = "com_bigsuccess";
                    m_EnchantResultLabel.text = "巨大的成功!";
                    break;
                case 2:
                    strCharacterAni = "com_greatsuccess";
                    m_EnchantResultLabel.text = "伟大的成功!";
                    break;
            }

            m_EnchantExpLabel.text = "+" + m_iGetExp + " 点";

            // At the grade's maximum level the remaining-exp text is replaced; otherwise it shows
            // m_iReqExp minus m_iExp, for example 500 - 320 = 180.
            if (Singleton<DDGameDataParser>.instance.GetItemMaxLevel(m_TargetEquip.m_EquipInfo.grade) == m_TargetEquip.m_iLevel)
            {
                m_EquipExpLabel.text = "最大等级!";
            }
            else
            {
                m_EquipExpLabel.text = "还需要 " + (m_TargetEquip.m_iReqExp - m_TargetEquip.m_iExp) + " 点!";
            }
            int iLastLevel = m_iTargetLastLevel;
            int iCurLevel = m_TargetEquip.m_iLevel;

            float fLastExpRate = m_fLastExpRate;
            float fTargetExpRate = m_TargetEquip.GetExpValue();

            // The end value adds the number of levels gained to the new rate, so the slider can
            // pass through full bars: going from 0.4 at level 3 to 0.3 at level 5 it runs from 0.4
            // to 2.3, and the exp time becomes 0.5 × (1 + 2 × 0.5) = 1 s.
            m_ExpSlider.SmoothUp(fLastExpRate, fTargetExpRate + (iCurLevel - iLastLevel),
                /* Exp */    0.5f * (1 + ((iCurLevel - iLastLevel) * 0.5f)),
                /* Level */  0.5f 
                , 0.5f);
        }
        else
        {
            m_EnchantResultLabel.text = "合成!";
        }

        m_Character.animation.CrossFade(strCharacterAni, 0.2f);
        m_CongEffCaller.Play(m_TargetEquipIcon.transform.position);        
    }


    //해머 내려침
    void SmashHammer()
    {
        // Act waits 16/30 s after this before playing the impact, so the effects line up with the
        // hammer animation.
        m_NPCHammer.gameObject.SetActive(true);
        m_NPC.animation.CrossFade("Npc_Hammer", 0.2f);
    }

    //키 눌러 해머 내려침
    public void InputSmashHammer()
    {
        // Player taps only animate the NPC; they never advance m_iHammerCount.
        if (!m_bHammerOn)
        {
            return;
        }

        m_NPC.animation.CrossFade("Npc_InputHammerKey", 0.05f);
        // Queued so the NPC returns to idle after the tap animation finishes.
        m_NPC.animation.CrossFadeQueued("Npc_Idle", 0.5f);
    }

    /// <summary>
    /// Plays the same impact particle and random sound as an automatic strike, without changing any
    /// count.
    /// </summary>
    public void InputHammerEff()
    {
        m_MoruHitParticle.Play();
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            SoundListener.Play2D(m_EnchantSnd);
        }
        else
        {
            SoundListener.Play2D(m_Enchant2Snd);
        }
    }
    #endregion

    /// <summary>
    /// Only starts the fade-out and restores the previous music; cameras and character are restored
    /// in _EndShadowTweenActEnd.
    /// </summary>
    public void EndActing()
    {
        #region fadeshadow CallBACK
        MonoSingleton<FadeShadow>.instance.FadeOut(_EndShadowTweenActEnd, 0.7f);
        #endregion

        MonoSingleton<SoundListener>.instance.ReturnLastBGM();
    }

    private void _EndShadowTweenActEnd()
    {
        //원래 카메라
        for (int i = 0; i < m_CameraList.Length; i++)
        {
            m_CameraList[i].enabled = true;
        }

        for (int i = 0; i < m_ActCameraList.Length; i++)
        {
            m_ActCameraList[i].enabled = false;
        }

        m_Collider.enabled = false;

        // Called before UnSetCharacter, so the callback still sees the character on the blacksmith
        // pivot.
        m_CallBack();

        UnSetCharacter();

        m_TargetEquipIcon.gameObject.SetActive(false);
    }

    void SetCharacter()
    {
        // Prefers the character shown by the equipment UI when that singleton exists and has one,
        // otherwise the character the item is mounted on.
        if (MonoSingleton<UI_CharacterEquip>.isCreated)
        {
            m_Character = MonoSingleton<UI_CharacterEquip>.instance.m_TargetCharacter;

            if (m_Character == null)
            {
                m_Character = m_TargetEquip.mountCharacter;
            }
        }
        else
        {
            m_Character = m_TargetEquip.mountCharacter;
        }
        
        m_vCharLocalPos = m_Character.transform.localPosition;
        m_qtCharLocalRotate = m_Character.transform.localRotation;
        m_CharacterParent = m_Character.transform.parent;

        m_bCharacterActivated = m_Character.gameObject.activeSelf;

        m_iCharacterLayer = m_Character.gameObject.layer;

        // Reparented to the pivot and zeroed so it stands at the pivot wherever it came from, and
        // activated even if it was hidden.
        m_Character.transform.parent = m_CharacterPivot;
        m_Character.transform.localPosition = Vector3.zero;
        m_Character.transform.localRotation = Quaternion.identity;
        m_Character.gameObject.SetActive(true);
        MonoSingleton<Focus3DCamera>.instance.ChangeLayer_ExcludeWeapon(m_Character.transform, "BlackSmithCam");

        m_Character.animation.Play("Idle_Upgrade");
    }

    void UnSetCharacter()
    {
        m_Character.transform.parent = m_CharacterParent;
        m_Character.transform.localPosition = m_vCharLocalPos;
        m_Character.transform.localRotation = m_qtCharLocalRotate;
        m_Character.gameObject.SetActive(m_bCharacterActivated);

        // Restores the layer recorded before the cutscene.
        MonoSingleton<Focus3DCamera>.instance.ChangeLayer_ExcludeWeapon(m_Character.transform, m_iCharacterLayer);

        // Refreshes the equipment UI only when it exists and is active, and resets the character's
        // animation there.
        if (MonoSingleton<UI_CharacterEquip>.isCreated && MonoSingleton<UI_CharacterEquip>.instance.gameObject.activeSelf)
        {
            MonoSingleton<UI_CharacterEquip>.instance.UpdateCharacterInfo(m_Character);
            m_Character.animation.Play("Idle1");
        }
    }

    #endregion
}
