/*
 * Tutorial step that leads into the final boss. It plays up to four dialog lines, each with its
 * own speaker sprite, and waits for the BOSS_ view mode unless testDebug is set. It then sets
 * StageMonsterData entries 4 through 11 to 100000 and spawns a Boss_Spector. After setting the
 * last-boss flag, it waits until the boss reaches its IceBurst state or ten seconds pass, waits
 * one more second and ends without advancing the sequence.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TS_19_Boss : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {
        // Four sprite names, one per line, so dialog_Arr may hold at most four lines.
        string[] tkHead = new string[] {"banshen4", "banshen2", "banshen6", "banshen3"};

        for(int i=0; i<dialog_Arr.Length; ++i)
        {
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
                // Tap-driven lines close the balloon themselves, while auto lines stay up until
                // the next DialogOn.
                MonoSingleton<NPCDialog>.instance.DialogOff();              
            } 
        }

        MonoSingleton<NPCDialog>.instance.DialogOff();

        // With testDebug set, the wait is skipped and the boss spawns right after the dialog.
        if(MonoSingleton<TutorialManager>.instance.testDebug == false)
        {
            // 보스 모드가 될 때까지 대기할 것.
            while(ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.BOSS_)  yield return null;
        }
        Singleton<DDGameDataParser>.instance.StageMonsterData[4] = 100000;
        Singleton<DDGameDataParser>.instance.StageMonsterData[6] = 100000;
        Singleton<DDGameDataParser>.instance.StageMonsterData[8] = 100000;
        Singleton<DDGameDataParser>.instance.StageMonsterData[10] = 100000;

        Singleton<DDGameDataParser>.instance.StageMonsterData[5] = 100000;
        Singleton<DDGameDataParser>.instance.StageMonsterData[7] = 100000;
        Singleton<DDGameDataParser>.instance.StageMonsterData[9] = 100000;
        Singleton<DDGameDataParser>.instance.StageMonsterData[11] = 100000;

        Boss_Spector mon = MonoSingleton<DDGameManager>.instance.CallSpawnBoss(false) as Boss_Spector;

        MonoSingleton<TutorialManager>.instance.m_bTutorialLastBoss = true;        

        yield return new WaitForSeconds(1.5f);

        float fReadyTime = 0.0f;
        // currentState is checked for null first, so the flag is read only once the FSM has a
        // state. fReadyTime, in scaled seconds, caps the wait at 10.
        while((mon.FSM.currentState == null || mon.FSM.currentStateFlag != BOSSSPECTORSTATE_.IceBurst) && fReadyTime < 10.0f)
        {
            fReadyTime += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(1.0f);
    }                
}
