/*
 * Starts the current stage only when slot 0 holds a leader and every filled slot among the first
 * three has a weapon; otherwise it returns without starting.
 */
using UnityEngine;

public class InGameStartButton : MonoBehaviour
{
    public void GameStart()
    {
        if (MonoSingleton<CharacterRoot>.instance.m_CharacterList[0] == null)
        {
            CLogger.Speak("리더 캐릭터를 선택하지 않음");

            return;
        }

        // Empty slots 1 and 2 are allowed; a filled slot without a weapon stops the start without
        // any message.
        for (int i = 0; i < 3; i++)
        {
            if (MonoSingleton<CharacterRoot>.instance.m_CharacterList[i] == null)
            {
                continue;
            }

            if (MonoSingleton<CharacterRoot>.instance.m_CharacterList[i].m_EquipSystem.m_Weapon == null)
            {
                return;
            }
        }

        MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.STAGE_, MonoSingleton<DDGame>.instance.m_iStageID);
    }

}
