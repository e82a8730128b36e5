/*
 * Tutorial step in side view. It waits for the SIDE_ view mode, spawns a boss cast to DarkMage
 * with m_bNonAttack and m_bZombieMode set, and stores it on TutorialManager as the target that
 * later steps reuse. It then plays the dialog lines and shows the touch guide until the player has
 * jumped four more times, before advancing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_13_SideJump : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {
        // 사이드 모드가 될 때까지 대기할 것.
        while (ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.SIDE_)  yield return null;
        
        // The cast result is used without a check, so the boss spawned here must be a DarkMage.
        DarkMage mon = MonoSingleton<DDGameManager>.instance.CallSpawnBoss(false) as DarkMage;
        mon.m_bNonAttack = true;
        mon.m_bZombieMode = true;
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster = mon;
        for(int i=0; i<dialog_Arr.Length; ++i)
        {
            MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText,dialog_Arr[i].m_iFontSize);
            MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

            if(dialog_Arr[i].m_bAutoDialog)
            {
                float fAutoDialogTime = 0.0f;
                // Counted in unscaled time so lines still advance when timeScale is 0. The <= test
                // holds each line for at least one frame, even when m_fTextUpdateTime is 0.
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

                // GetMouseButtonDown is true only in the frame of a press, so this waits for a new
                // tap made after the 0.3 second minimum.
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
        
        int iJumpCount = DDPartySystem.system.m_State_Side.m_iJumpCount;
        int iNowJump = iJumpCount;
        
        // Runs until the jump count is four above its starting value. Starting at 5, the loop ends
        // when the count reaches 9.
        while(iJumpCount+3 >= DDPartySystem.system.m_State_Side.m_iJumpCount)
        {
            MonoSingleton<UserInputGuide>.instance.m_TouchGuide.SetActive(true);
            // iNowJump holds the last count seen, so a change means a new jump. The guide then
            // stays up for 0.5 scaled seconds and is hidden, and the next loop pass shows it
            // again.
            if(iNowJump == DDPartySystem.system.m_State_Side.m_iJumpCount)  yield return null;
            else
            {
                CLogger.Log("Touch!");
                iNowJump = DDPartySystem.system.m_State_Side.m_iJumpCount;
                yield return new WaitForSeconds(0.5f);
                MonoSingleton<UserInputGuide>.instance.m_TouchGuide.SetActive(false);
            }
        }

        MonoSingleton<NPCDialog>.instance.DialogOff();
        
        MonoSingleton<TutorialManager>.instance.NextSequence();
    }                
}
