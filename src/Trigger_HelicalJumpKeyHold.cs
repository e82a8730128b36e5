/*
 * Holds the helical jump key, turns off state-controlled animation and clears tagEnable.
 */
using UnityEngine;
public class Trigger_HelicalJumpKeyHold : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.system.m_State_Helical.SetJumpKeyHold(true);
		DDPartySystem.system.bIsStateControlAnimation = false;
		DDPartySystem.system.tagEnable = false;
	}
}
