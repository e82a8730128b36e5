/*
 * Any collider entering this trigger sets the boss state's run speed to 5.
 */
using UnityEngine;
public class Trigger_BossRunSpeed_5 : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.system.m_State_Boss.m_fRunSpeed = 5.0f;
	}
}
