/*
 * Tutorial step for the fight with the target monster stored by the side-jump step. After the
 * dialog lines, it lets that monster attack, clears its zombie flag, sets StageMonsterData[4] to
 * 1, rebuilds its stats and HP, and fills the active character's skill gauge. It then waits for
 * the monster to die, showing a short prompt every 30 seconds. Once the view leaves SIDE_, it sets
 * the entry to 6, rebuilds stats and HP again and restores the zombie flag before advancing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_17_Lucia : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {

        yield return new WaitForSeconds(2.0f);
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
                
                float fEndDelayTime = 0.0f;
                while(fEndDelayTime < 0.2f)
                {
                    fEndDelayTime += Time.unscaledDeltaTime;
                    yield return null;
                }                
            }
    
        }

        MonoSingleton<NPCDialog>.instance.DialogOff();

        (MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster as DarkMage).m_bNonAttack = false;
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_bZombieMode = false;
        // ApplyStat runs after the data change, and HP is then reset to the new Hp stat, so the
        // monster starts this fight at full health under the new values.
        Singleton<DDGameDataParser>.instance.StageMonsterData[4] = 1;
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_MonsterInfo.ApplyStat();
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_iCurrentHp = (int)MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
        CLogger.Log("TutorialManager.instance.m_TutorialTargetMonster.m_iCurrentHp====="+MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_iCurrentHp);

        DDPartySystem.system.activeCharacter.SkillGageFull();

        float fDTime = 0.0f;
        
        // fDTime counts unscaled seconds since the last prompt. Past 30 it resets to 0, shows the
        // fixed line for one scaled second, then closes it.
        while(MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.IsDead() == false)
        {
            fDTime += Time.unscaledDeltaTime;
            yield return null;
            if(fDTime > 30.0f)
            {
                fDTime = 0.0f;
                MonoSingleton<NPCDialog>.instance.BalloonText("振作起来!");
                MonoSingleton<NPCDialog>.instance.EmotionOn(NPCEmotionType.Request);
                // This wait uses scaled time, unlike the unscaled counter above.
                yield return new WaitForSeconds(1.0f);
                MonoSingleton<NPCDialog>.instance.DialogOff();
            }
        }
        
    
        // 시뮬 모드로 돌아올 때까지 대기할 것.
        while(ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.SIDE_)     yield return null;

        // Same order as above: change the entry, call ApplyStat, then refill HP from the new Hp
        // stat.
        Singleton<DDGameDataParser>.instance.StageMonsterData[4] = 6;
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_MonsterInfo.ApplyStat();
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_iCurrentHp = (int)MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);

        // The zombie flag goes back on, as it was when the side-jump step spawned the monster; the
        // helical step clears it again.
        MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_bZombieMode = true;

        MonoSingleton<TutorialManager>.instance.NextSequence();

    }    
}
