/*
 * Plays a pet level-up presentation between two screen fades. StartPetUpgradeAct keeps the pet
 * info and finish callback in static fields and fades out; only then is the prefab spawned, its
 * labels and three pet models filled in, and the screen faded back in. A coroutine waits for the
 * longest clip in m_Clip_Arr plus half a second, fades out again, destroys the object and fades in
 * while calling the stored callback. The state is static, so one act runs at a time, and a second
 * start before the end replaces the callback.
 */
using UnityEngine;
using System.Collections;

public class Acting_PetUpgrade : MonoBehaviour
{
    /// <summary>
    /// At least three pivots are needed, because _StartUI parents one pet copy to each of the first
    /// three.
    /// </summary>
    public Transform[]  m_PetPivot;
    public UILabel      m_PetNameLabel;
    public UILabel      m_PetLevelLabel;
    public UISprite     m_PetIconSpr;

    static DDPetInfo            st_PetInfo;
    static EventDelegate.Callback   st_CallBack;

    public AnimationClip[]  m_Clip_Arr;

    static Acting_PetUpgrade    st_Instance = null;

    public static void StartPetUpgradeAct(DDPetInfo info, EventDelegate.Callback callBack)
    {
        st_CallBack = callBack;
        st_PetInfo = info;

        MonoSingleton<FadeShadow>.instance.FadeOut(_FadeOut, 0.5f);
    }

    static void _FadeOut()
    {
        // Spawned only after the fade-out finishes, so the new screen appears behind a fully dark
        // overlay.
        GameObject instObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Acting_PetUpgrade"), new Vector3(0, 100.0f, 0), Quaternion.identity);
        st_Instance = instObj.GetComponent<Acting_PetUpgrade>();

        st_Instance._StartUI(st_PetInfo);

        MonoSingleton<FadeShadow>.instance.FadeIn(_Start, 0.5f);
    }

    static void _Start()
    {
    }

    void _StartUI(DDPetInfo info)
    {
        m_PetLevelLabel.text = GString.Append("Lv.{0}!", info.level);

        m_PetNameLabel.text = info.name;
        m_PetIconSpr.spriteName = info.iconSpriteName;

        DDPet[] petList = new DDPet[3] { 
            Singleton<DDGameDataParser>.instance.CreatePet(info.globalID),
            Singleton<DDGameDataParser>.instance.CreatePet(info.globalID),
            Singleton<DDGameDataParser>.instance.CreatePet(info.globalID)
        };

        for (int i = 0; i < petList.Length; i++)
        {
            petList[i].transform.parent = m_PetPivot[i];
            petList[i].transform.localPosition = Vector3.zero;
            // Turns each pet 180 degrees about Y relative to its pivot.
            petList[i].transform.localRotation = Quaternion.Euler(0, 180.0f, 0);

            petList[i].m_Body.animation.Play("Idle");
        }

        MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.ENCHANT_);

        StartCoroutine(_WaitAnimation());
    }


    IEnumerator _WaitAnimation()
    {
        float fMaxAnimationLength = 0.0f;

        for (int i = 0; i < m_Clip_Arr.Length; ++i)
        {
            float fLength = m_Clip_Arr[i].length;
            if (fLength > fMaxAnimationLength)
            {
                fMaxAnimationLength = fLength;
            }
        }

        // Example: clips of 1.2 and 2.0 seconds give a 2.5 second wait, and an empty array gives
        // 0.5.
        yield return new WaitForSeconds(fMaxAnimationLength+0.5f);

        _StartFadeOut();
    }

    void _StartFadeOut()
    {
        MonoSingleton<FadeShadow>.instance.FadeOut(_EndAct, 0.5f);
    }

    void _EndAct()
    {
        // Destroy takes effect at the end of the frame, so the fade-in and the BGM change below
        // still run.
        Destroy(gameObject);
        MonoSingleton<FadeShadow>.instance.FadeIn(st_CallBack, 0.5f);

        MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.CLEAR_);
    }
}
