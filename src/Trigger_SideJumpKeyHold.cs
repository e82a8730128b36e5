/*
 * Any collider entering this trigger holds the jump key in the side state.
 */
using UnityEngine;
public class Trigger_SideJumpKeyHold : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.system.m_State_Side.SetJumpKeyHold(true);
	}
}
