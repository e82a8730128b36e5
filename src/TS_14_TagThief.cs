/*
 * Tutorial step for the first character swap. After three seconds it freezes time, shows the party
 * UI, the tag UI and the shadow, and plays the dialog lines. It then turns off game input and
 * down-drag swapping, plays the drag and hand hint animations with SkIcon shown, and sets
 * m_bTagEnable until DDPartySystem reports a character change. After that it restores input,
 * dragging and time, checks the change flag again, advances the sequence and records two
 * statistics events.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_14_TagThief : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {

        yield return new WaitForSeconds(3.0f);
        // controlTimeScale is cleared before timeScale is forced to 0 and set again only after
        // timeScale is back at 1; keep the two pairs matched.
        TimeController.GetController().controlTimeScale = false;
        Time.timeScale = 0.0f;
        MonoSingleton<TutorialManager>.instance.m_PartyUI.gameObject.SetActive(true);
        MonoSingleton<TutorialManager>.instance.m_TagUI.gameObject.SetActive(true);
        MonoSingleton<NPCDialog>.instance.m_TalkSprite.spriteName = "banshen3";
        MonoSingleton<TutorialManager>.instance.ShadowOn();
        for(int i=0; i<dialog_Arr.Length; ++i)
        {
            MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText,dialog_Arr[i].m_iFontSize);
            MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

            if(dialog_Arr[i].m_bAutoDialog)
            {
                float fAutoDialogTime = 0.0f;
                // Counted in unscaled time because timeScale is now 0, and a scaled wait would
                // never finish.
                while(fAutoDialogTime <= dialog_Arr[i].m_fTextUpdateTime)
                {
                    fAutoDialogTime += Time.unscaledDeltaTime;
                    yield return null;
                }
            }
            else
            {
                float fNextDelayTime = 0.0f;
                // Each tap-driven line stays up for at least 0.3 unscaled seconds before a tap is
                // accepted.
                while(fNextDelayTime < 0.3f)
                {
                    fNextDelayTime += Time.unscaledDeltaTime;
                    yield return null;
                }                

                bool bMouseButtonDown = Input.GetMouseButtonDown(0);
                while(bMouseButtonDown == false)
                {
                    yield return null;
                    bMouseButtonDown = Input.GetMouseButtonDown(0);
                }
                

                float fEndDelayTime = 0.0f;
                while(fEndDelayTime < 0.2f)
                {
                    fEndDelayTime += Time.unscaledDeltaTime;
                    yield return null;
                }                
            }
        }       

        MonoSingleton<NPCDialog>.instance.DialogOff();
        MonoSingleton<DDGameManager>.instance.m_bInput = false;
        MonoSingleton<DragChangeChar>.instance.m_bDownDragUse = false;
        MonoSingleton<TutorialManager>.instance.m_DragTagUI.gameObject.SetActive(true);
        MonoSingleton<TutorialManager>.instance.StartCoroutine(MonoSingleton<TutorialManager>.instance.m_DragTagUI.animation.Play("DragSkill", false));
        // Goes two parents up from m_DragTagUI2 to reach the object holding the SkIcon and SkIcon2
        // children. This step shows SkIcon and hides SkIcon2, the reverse of the second swap step.
        GameObject ff = MonoSingleton<TutorialManager>.instance.m_DragTagUI2.transform.parent.transform.parent.gameObject;
        GameObject aSkIcon = TutorialManager.GetChild(ff, "SkIcon2");
        aSkIcon.active = false;
        GameObject aSkIcon2 = TutorialManager.GetChild(ff, "SkIcon");
        aSkIcon2.active = true;
        MonoSingleton<TutorialManager>.instance.StartCoroutine(MonoSingleton<TutorialManager>.instance.m_DragTagUI2.animation.Play("HandTouch", false));
        MonoSingleton<TutorialManager>.instance.m_bTagEnable = true;

        // Waits, with time frozen, until bChangingCharacter turns true.
        while(DDPartySystem.system.bChangingCharacter == false)
        {
            yield return null;
        }
        MonoSingleton<TutorialManager>.instance.m_DragTagUI.gameObject.SetActive(false);
        MonoSingleton<TutorialManager>.instance.m_bTagEnable = false;
        MonoSingleton<TutorialManager>.instance.ShadowOff();
        MonoSingleton<DragChangeChar>.instance.m_bDownDragUse = true;
        MonoSingleton<DDGameManager>.instance.m_bInput = true;
        Time.timeScale = 1.0f;
        TimeController.GetController().controlTimeScale = true;

        // Same test as above, so if bChangingCharacter is still true the loop is skipped at once.
        while(DDPartySystem.system.bChangingCharacter == false)
        {
            yield return null;
        }

        MonoSingleton<TutorialManager>.instance.NextSequence();
		BehaviorStatisticsManager.GetInstance().AddEvent ("新手关第一次换角色","新手关第一次换角色");
		BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
		
    }    
}
