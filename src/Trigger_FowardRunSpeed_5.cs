/*
 * Sets run speed to 5 on the forward state, or on the boss state when bBossView is set.
 */
using UnityEngine;
public class Trigger_FowardRunSpeed_5 : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl)
	{
		if(bBossView == false)
			DDPartySystem.system.m_State_Foward.m_fRunSpeed = 5.0f;
		else
			DDPartySystem.system.m_State_Boss.m_fRunSpeed = 5.0f;
	}

	public bool bBossView = false;
}
