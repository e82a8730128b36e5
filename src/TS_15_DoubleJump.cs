/*
 * Tutorial step that teaches the double jump. After three seconds and a landing, it freezes time,
 * dims the screen, blocks game input and plays the dialog lines. It then asks for a tap and
 * performs the first jump itself, lets time run until the character starts falling, and freezes
 * again for a second tap and a second jump. With input restored, it waits for the landing before
 * advancing and recording statistics events.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_15_DoubleJump : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {

        // WaitForSeconds uses scaled time, so this delay has to come before the freeze below.
        yield return new WaitForSeconds(3.0f);
        
        // 도약 터리가 착지할 때까지 대기해줌.
        while(DDPartySystem.system.m_State_Side.IsGround() == false)    yield return null;

        TimeController.GetController().controlTimeScale= false;
        Time.timeScale = 0.0f;
        // Game input stays off through both jumps, and the jumps come from the TryJump calls in
        // this flow.
        MonoSingleton<DDGameManager>.instance.m_bInput = false;
        MonoSingleton<TutorialManager>.instance.ShadowOn();
        for(int i=0; i<dialog_Arr.Length; ++i)
        {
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
                
                // A short 0.2 second pause after the tap, before the next line or the steps that
                // follow.
                float fEndDelayTime = 0.0f;
                while(fEndDelayTime < 0.2f)
                {
                    fEndDelayTime += Time.unscaledDeltaTime;
                    yield return null;
                }                
            }
    
        }

        MonoSingleton<NPCDialog>.instance.DialogOff();

        MonoSingleton<UserInputGuide>.instance.m_TouchGuide.SetActive(true);
        MonoSingleton<TutorialManager>.instance.StartCoroutine(MonoSingleton<UserInputGuide>.instance.m_TouchGuide.animation.Play("HandTouch", false));
        while(Input.GetMouseButtonDown(0) == false)
        {
            yield return null;
        }        
        DDPartySystem.system.m_State_Side.TryJump();
        MonoSingleton<UserInputGuide>.instance.m_TouchGuide.SetActive(false);        
        TimeController.GetController().controlTimeScale= true;
        Time.timeScale = 1.0f;
        MonoSingleton<TutorialManager>.instance.ShadowOff();

        // ySpeed stays at or above zero while the character rises. The loop ends on the first
        // frame it goes negative, just past the peak of the first jump.
        while(DDPartySystem.system.m_State_Side.ySpeed >= 0)
        {
            yield return null;
        }   
        MonoSingleton<TutorialManager>.instance.ShadowOn();

        MonoSingleton<UserInputGuide>.instance.m_TouchGuide.SetActive(true);
        MonoSingleton<TutorialManager>.instance.StartCoroutine(MonoSingleton<UserInputGuide>.instance.m_TouchGuide.animation.Play("HandTouch", false));
        TimeController.GetController().controlTimeScale= false;
        // Time is frozen again as the fall begins, so the second tap comes while the character is
        // still in the air.
        Time.timeScale = 0.0f;
        while(Input.GetMouseButtonDown(0) == false)
        {
            yield return null;
        }
        // This second TryJump happens mid-air, which is the double jump being taught.
        DDPartySystem.system.m_State_Side.TryJump(); 
        MonoSingleton<UserInputGuide>.instance.m_TouchGuide.SetActive(false);
                       
        TimeController.GetController().controlTimeScale= true;
        Time.timeScale = 1.0f;
        MonoSingleton<TutorialManager>.instance.ShadowOff();

        MonoSingleton<DDGameManager>.instance.m_bInput = true;
        

        while(DDPartySystem.system.m_State_Side.IsGround() == false)    yield return null;
        
        MonoSingleton<TutorialManager>.instance.NextSequence();
		BehaviorStatisticsManager.GetInstance().AddEvent ("新手关二级跳","新手关二级跳");
		BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
    }    
}
