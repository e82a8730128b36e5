/*
 * Passes a hammer animation event to the blacksmith's hammer effect.
 */
using UnityEngine;

public class NPC_Event : MonoBehaviour {

    public void AniEvent_Hammer()
    {
        MonoSingleton<Acting_BlackSmith>.instance.InputHammerEff();
    }
}
