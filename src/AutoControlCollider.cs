/*
 * Relays this sensor's trigger hits to AutoPartyController's handler for the view mode set in
 * m_ViewMode. Hits are dropped while the active character is in ultimate or the party is outside
 * its control-animation state, and modes other than forward, side and helical are ignored.
 */
#region

using UnityEngine;

#endregion

public class AutoControlCollider : MonoBehaviour
{
    public VIEWMODE__ m_ViewMode;

    private void OnTriggerEnter(Collider refColl)
    {
        if (DDPartySystem.system.activeCharacter.bUltimate)
        {
            return;
        }

        if (!DDPartySystem.system.bIsStateControlAnimation)
        {
            return;
        }

        switch (m_ViewMode)
        {
            case VIEWMODE__.FOWARD_:
                AutoPartyController.instance.OnForwardTriggerEnter(refColl);
                break;
            case VIEWMODE__.SIDE_:
                AutoPartyController.instance.OnSideTriggerEnter(refColl);
                break;
            case VIEWMODE__.HELICAL_:
                AutoPartyController.instance.OnHelicalTriggerEnter(refColl);
                break;
        }
    }
}
