/*
 * Any collider entering this trigger sets the helical view's animation stop flag.
 */
using UnityEngine;
public class Trigger_HelicalLevelAniStopFlag : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl) 
	{
		ViewModeManager.GetManager().m_State_Helical.m_bAniStopFlag = true;
	}
}
