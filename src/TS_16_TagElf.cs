/*
 * Tutorial step for the second character swap. It plays the dialog lines with one speaker sprite
 * per line, then disables down-drag swapping, plays the drag and hand hints with SkIcon2 shown,
 * and sets m_bTagEnable while waiting for DDPartySystem to report a change. If no change comes
 * within five seconds, it dims the screen and repeats the last dialog line as a reminder.
 * Afterwards it restores dragging and time, checks the change flag again, advances the sequence
 * and records statistics events.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_16_TagElf : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {

        yield return new WaitForSeconds(3.0f);

        MonoSingleton<NPCDialog>.instance.m_TalkSprite.spriteName = "banshen2";

        // There is one sprite name per dialog line, so dialog_Arr may hold at most two lines.
        string[] tkHead = new string[] {"banshen3", "banshen2"};

        for(int i=0; i<dialog_Arr.Length; ++i)
        {
            // The balloon is reopened before each line and then given that line's sprite.
            MonoSingleton<NPCDialog>.instance.DialogOn();
            MonoSingleton<NPCDialog>.instance.m_TalkSprite.spriteName = tkHead[i];

            MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText,dialog_Arr[i].m_iFontSize);
            MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

            if(dialog_Arr[i].m_bAutoDialog)
            {
                float fAutoDialogTime = 0.0f;
                while(fAutoDialogTime <= dialog_Arr[i].m_fTextUpdateTime)
                {
                    fAutoDialogTime += Time.unscaledDeltaTime;
                    yield return null;
                }

            }
            else
            {
                float fNextDelayTime = 0.0f;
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
        MonoSingleton<DragChangeChar>.instance.m_bDownDragUse = false;
        MonoSingleton<TutorialManager>.instance.m_DragTagUI.gameObject.SetActive(true);
        MonoSingleton<TutorialManager>.instance.StartCoroutine(MonoSingleton<TutorialManager>.instance.m_DragTagUI.animation.Play("DragSkill", false));
        GameObject ff = MonoSingleton<TutorialManager>.instance.m_DragTagUI2.transform.parent.transform.parent.gameObject;
        GameObject aSkIcon = TutorialManager.GetChild(ff, "SkIcon2");
        aSkIcon.active = true;
        GameObject aSkIcon2 = TutorialManager.GetChild(ff, "SkIcon");
        aSkIcon2.active = false;
        MonoSingleton<TutorialManager>.instance.StartCoroutine(MonoSingleton<TutorialManager>.instance.m_DragTagUI2.animation.Play("HandTouch", false));

        // Scaled seconds since the swap hints appeared; this timer drives the reminder below.
        float fDTime = 0.0f;

        MonoSingleton<TutorialManager>.instance.m_bTagEnable = true;
        while(DDPartySystem.system.bChangingCharacter == false)
        {
            yield return null;
            // Trace: the timer counts up while under 5. On the frame it reaches 5, the reminder
            // (the last dialog line under the shadow) is shown. Once the timer is past 5, each
            // later frame skips straight back to the loop test.
            if(fDTime > 5.0f)	continue;
            if(fDTime < 5.0f)	fDTime += Time.deltaTime;
            if(fDTime >= 5.0f)
            {
                // The reminder reuses the final entry of dialog_Arr, which the dialog loop above
                // has already shown once.
                int i = dialog_Arr.Length - 1;
                MonoSingleton<TutorialManager>.instance.ShadowOn();
                MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText,dialog_Arr[i].m_iFontSize);
                MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);
            }
        }

        // Clears the reminder and the shadow whether or not they were shown.
        MonoSingleton<NPCDialog>.instance.DialogOff();
        MonoSingleton<TutorialManager>.instance.ShadowOff();
        MonoSingleton<TutorialManager>.instance.m_DragTagUI.gameObject.SetActive(false);
        MonoSingleton<DragChangeChar>.instance.m_bDownDragUse = true;
        // Leaves timeScale at 1 and TimeController in control for the next step.
        Time.timeScale = 1.0f;
        TimeController.GetController().controlTimeScale = true;

        while(DDPartySystem.system.bChangingCharacter == false)
        {
            yield return null;
        }

        MonoSingleton<TutorialManager>.instance.NextSequence();
		BehaviorStatisticsManager.GetInstance().AddEvent ("新手关第二次换角色","新手关第二次换角色");
		BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
	
    }    
}
