/*
 * Plays the NPC's mix animation, then queues idle, but only when the result screen reports a
 * reward.
 */
using UnityEngine;

public class NPC_Mix : MonoBehaviour {

    public GameObject m_NPC;

    public void AniEvent_PlayMix()
    {
        if (MonoSingleton<UI_GameResult>.instance.getReward == true)
        {
            m_NPC.animation.Play("Npc_Mix");
            m_NPC.animation.PlayQueued("Npc_Idle");
        }
    }
}
