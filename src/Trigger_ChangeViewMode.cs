/*
 * Switches both the party state machine and the view manager to m_ChangeViewMode.
 */
using UnityEngine;
public class Trigger_ChangeViewMode : MonoBehaviour 
{
	public VIEWMODE__ m_ChangeViewMode;
	
	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.FSM.ChangeState( m_ChangeViewMode );
		
		ViewModeManager.GetManager().ChangeViewMode( m_ChangeViewMode );

		if(m_ChangeViewMode == VIEWMODE__.SIDE_)
		{
			// The side view takes this trigger's height as its ground height.
			DDPartySystem.system.m_State_Side.m_fGroundHeight = this.transform.position.y;
		}
	}
}
