/*
 * Any collider entering this trigger fires the boss state's level-out event.
 */
using UnityEngine;
public class Trigger_BossOut : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.system.m_State_Boss.BossLevelOutEvent();
	}
}
