/*
 * Keeps the three main-menu character slots. It parents each chosen character under its slot pivot
 * and records the character's ID in DDPlayer's slot-number array. SetCharacter is the entry point:
 * it plays the change effect and sound, hides the previous occupant under the DDPlayer transform,
 * then places and animates the new one. Update plays a random flourish after ten seconds without a
 * click and snaps characters back to Idle1 on a click. It does this only while no gacha or
 * blacksmith camera, fade or stage-scroll UI is active.
 */
using UnityEngine;
using System.Collections;

public class CharacterRoot : MonoSingleton<CharacterRoot>
{
    /// <summary>
    /// Slot index matches the index into m_MainMenuCharacterPivotList and
    /// DDPlayer.m_charSlotNumber; a null entry is an empty slot.
    /// </summary>
    [HideInInspector]
    public DDPlayerCharacter[] m_CharacterList = new DDPlayerCharacter[3];

    public Transform[] m_MainMenuCharacterPivotList;
    public Transform m_MainMenuPetPivot;
    public AudioClip m_CharChangeSnd;


    public string m_strCharChangeEffName = "Ef_CharacterChangeSmoke";
    DDEffectCaller m_CharacterChangeEffCaller = new DDEffectCaller();

    protected override void Awake()
    {
        // Keeps this root, and every character parented under its pivots, alive across scene
        // loads.
        DontDestroyOnLoad(this);

        m_CharacterChangeEffCaller.InitEffectCaller(m_strCharChangeEffName, EFFECTCALLTYPE_.ATTACH_);
        // Registers this root with DDPlayer as soon as it wakes.
        MonoSingleton<DDPlayer>.instance.SetCharacterRoot();


    }

    public DDPlayerCharacter m_WoodMan;



    public void OnCharacterChange(Transform effPivot)
    {
        m_CharacterChangeEffCaller.Play(effPivot);
        if (m_CharChangeSnd != null)
            SoundListener.Play2D(m_CharChangeSnd);
    }

    public void Act_SpawnCharacterEff(int iSlotNumber)
    {
        m_CharacterChangeEffCaller.Play(m_MainMenuCharacterPivotList[iSlotNumber]);
    }

    public void SetCharacter(int iNumber, DDPlayerCharacter player)
    {
        // Assigning the character a slot already holds, including null to an empty slot, returns
        // here, so no smoke, sound or animation replays.
        if (m_CharacterList[iNumber] != player)
            OnCharacterChange(m_MainMenuCharacterPivotList[iNumber]);
        else // 변경이 필요없음
            return;

        // 기존 캐릭터 숨기기
        if (m_CharacterList[iNumber] != null)
        {
            // The outgoing character is moved back under DDPlayer before it is hidden, so it no
            // longer sits under the menu pivot.
            m_CharacterList[iNumber].transform.parent = MonoSingleton<DDPlayer>.instance.transform;
            m_CharacterList[iNumber].gameObject.SetActive(false);
        }

        m_CharacterList[iNumber] = player;

        if (player == null)
        {
            // An emptied slot is recorded as ID 0 in DDPlayer.
            MonoSingleton<DDPlayer>.instance.m_charSlotNumber[iNumber] = 0;
            return;
        }

        MonoSingleton<DDPlayer>.instance.m_charSlotNumber[iNumber] = player.m_iCharID;

        // The character is zeroed onto its slot pivot, so the pivot's transform alone decides
        // where it stands.
        player.transform.parent = m_MainMenuCharacterPivotList[iNumber];
        player.transform.localPosition = Vector3.zero;
        player.transform.localRotation = Quaternion.identity;
        player.gameObject.SetActive(true);

        bool bIdleMotion = true;
        string anim_name = string.Empty;
        // The integer Random.Range excludes 12, so each special motion has a 1 in 12 chance and 9
        // draws in 12 go straight to Idle1.
        switch (Random.Range(0, 12))
        {
            case 0: anim_name = "com_proud"; break;
            case 1: anim_name = "com_greatsuccess"; break;
            case 2: anim_name = "com_capturesuccess"; break;
            default:
                bIdleMotion = false;
                player.animation.CrossFade("Idle1", 0.2f);
                break;
        }

        if(bIdleMotion == true)
        {
            player.animation.Play(anim_name);
            // The special motion plays once, and this coroutine crossfades to Idle1 after exactly
            // the clip's length.
            StartCoroutine(DelayIdleAnimation(player, player.animation[anim_name].length));
        }

        player.UpdateStats_OnlyCharacter();
    }

    IEnumerator DelayIdleAnimation(DDPlayerCharacter player, float fDelay)
    {
        yield return new WaitForSeconds(fDelay);
        player.animation.CrossFade("Idle1", 0.2f);
    }	

    float m_fIdleMotionTime = 0.0f;
    void Update()
    {
        // Every guard must pass; if Gacha, BlackSmith or FadeShadow has not been created yet, the
        // whole update is skipped, including the idle timer.
        if (MonoSingleton<Acting_Gacha>.isCreated == false)
            return;
        if (MonoSingleton<Acting_Gacha>.instance.m_ActCameraList[0].enabled == true)
            return;
        if (MonoSingleton<Acting_BlackSmith>.isCreated == false)
            return;
        if (MonoSingleton<Acting_BlackSmith>.instance.m_ActCameraList[0].enabled == true)
            return;
        if (MonoSingleton<FadeShadow>.isCreated == false)
            return;
        if (MonoSingleton<FadeShadow>.instance.isActive == true)
            return;
        if (MonoSingleton<UI_ScrollStage>.isCreated == true &&
            MonoSingleton<UI_ScrollStage>.instance.gameObject.activeSelf == true)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // A click restarts the idle timer, so the random motion fires only after more than ten
            // seconds with no click.
            m_fIdleMotionTime = 0.0f;

            for(int i=0; i< m_CharacterList.Length; ++i)
            {
                if (m_CharacterList[i] == null)
                    continue;
                if (m_CharacterList[i].animation.IsPlaying("Idle1") == false)
                {
                    m_CharacterList[i].animation.CrossFade("Idle1", 0.2f);
                }
            }
        }

        m_fIdleMotionTime += Time.deltaTime;
        if(m_fIdleMotionTime > 10.0f)
        {
            m_fIdleMotionTime = 0;
            _PlayAnotherMotion();
        }
    }

    void _PlayAnotherMotion()
    {
        System.Collections.Generic.List<DDPlayerCharacter> list = new System.Collections.Generic.List<DDPlayerCharacter>();
        for (int i = 0; i < m_CharacterList.Length; ++i)
        {
            if (m_CharacterList[i] != null)
                list.Add(m_CharacterList[i]);
        }

        if (list.Count == 0)
            return;

        // Only filled slots are candidates, and the integer range picks one of them uniformly.
        int idx = Random.Range(0, list.Count);

        // One draw in four plays com_proud, the rest com_boring; the queued crossfade returns the
        // character to Idle1 when the clip ends.
        string anim_name = Random.Range(0, 4) == 0 ? "com_proud" : "com_boring";
        list[idx].animation.Play(anim_name);
        list[idx].animation.CrossFadeQueued("Idle1", 0.2f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Releases the change-smoke effect loaded in Awake.
        if (m_CharacterChangeEffCaller != null)
        {
            m_CharacterChangeEffCaller.UnloadEffect();
        }
    }
}
