/*
 * Refreshes the HP bar to show the party's active character.
 */
using UnityEngine;

public class HPBar_RotatePivot : MonoBehaviour
{
    public HPBar_RotatePivot()
    {
    }
    void _AniEvent_UpdateHPBar()
    {
        PC_HPBar.instance.OnCharacterChange(DDPartySystem.system.activeCharacter);
    }
}
