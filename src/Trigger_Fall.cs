/*
 * Registers itself with DDObject while enabled. When the player's trigger collider enters, the
 * helical state falls, unless a character change is in progress.
 */
using UnityEngine;

public class Trigger_Fall : MonoBehaviour
{
	void OnEnable()
	{
		DDObject.AddBaricate_FallTrigger( this.gameObject );
	}
	
	void OnDisable()
	{
		DDObject.RemoveBaricate_FallTrigger( this.gameObject );
	}
	
	void OnTriggerEnter( Collider refColl )
	{
		if(refColl.CompareTag("PC_TRIGGER") == false)
			return;
		
		if(DDPartySystem.system.bChangingCharacter == false)
			DDPartySystem.system.m_State_Helical.Fall();
	}
}
