/*
 * Tutorial step for the HELICAL_ view mode. Once that mode starts, it clears the target monster's
 * zombie flag, sets StageMonsterData[4] to 1 and rebuilds the monster's stats and HP. After five
 * seconds it freezes time under the shadow for the dialog lines, then unfreezes and waits for the
 * mode to end before advancing and recording statistics events.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_18_Helical : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {
        // 방탐 모드가 될 때까지 대기할 것.
        while(ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.HELICAL_)  yield return null;
        
        // Reuses the monster stored on TutorialManager by the side-jump step. The Lucia step left
        // it with the zombie flag on and entry 4 at 6.
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_bZombieMode = false;
        Singleton<DDGameDataParser>.instance.StageMonsterData[4] = 1;
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_MonsterInfo.ApplyStat();
        // HP is refilled from the Hp stat that ApplyStat recomputed just before.
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_iCurrentHp = (int)MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);

        // A scaled wait, so it must run before time is frozen on the next lines.
        yield return new WaitForSeconds(5.0f);
        TimeController.GetController().controlTimeScale= false;
        Time.timeScale = 0.0f;
        MonoSingleton<TutorialManager>.instance.ShadowOn();
        for(int i=0; i<dialog_Arr.Length; ++i)
        {
            MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText,dialog_Arr[i].m_iFontSize);
            MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

            if(dialog_Arr[i].m_bAutoDialog)
            {
                float fAutoDialogTime = 0.0f;
                // Unscaled, so the lines advance while timeScale is 0.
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
        // timeScale returns to 1 before TimeController regains control, the reverse of the freeze
        // order above.
        Time.timeScale = 1.0f;
        TimeController.GetController().controlTimeScale = true;
        MonoSingleton<TutorialManager>.instance.ShadowOff();
        // 방탐 모드가 끝날 때까지 대기할 것.
        while(ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)     yield return null;
        
        MonoSingleton<TutorialManager>.instance.NextSequence();
		BehaviorStatisticsManager.GetInstance().AddEvent ("新手关爬塔处对话","新手关爬塔处对话");
		BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
    }    
}
